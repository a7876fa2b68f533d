using System.Collections.Generic;
using System.IO;
using LitJson;
using Microsoft.Data.Sqlite;
using UnityEngine;

/// <summary>
/// 本地数据库（persistentDataPath/pcdatabase.db，SQLite）：产品、收藏套装及其产品、方案所在地。
/// </summary>
public class PCDatabase : MonoBehaviour
{
    public static PCDatabase pcDatabase;

    const string Schema = @"
CREATE TABLE IF NOT EXISTS Product (ID INTEGER PRIMARY KEY, Name TEXT, ButtonImageUrl TEXT, CompanyName TEXT,
    Material TEXT, Style TEXT, Price REAL, IsMiniVersion INTEGER, Json TEXT);
CREATE TABLE IF NOT EXISTS FavoriteGroup (GUID TEXT PRIMARY KEY, Name TEXT, ImageUrl TEXT);
CREATE TABLE IF NOT EXISTS FavoriteGroupProduct (GroupGUID TEXT, ProductID INTEGER, Name TEXT,
    X REAL, Y REAL, Z REAL, RotationY REAL);
CREATE TABLE IF NOT EXISTS Location (Province TEXT, City TEXT, County TEXT, CommunityName TEXT, HouseType TEXT,
    UNIQUE (Province, City, County, CommunityName, HouseType));";

    public string dbPath;

    void Awake()
    {
        pcDatabase = this;
        dbPath = Path.Combine(Application.persistentDataPath, "pcdatabase.db");
        Execute(Schema, null);
    }

    SqliteConnection Open()
    {
        SqliteConnection conn = new SqliteConnection("Data Source=" + dbPath);
        conn.Open();
        return conn;
    }

    void Execute(string sql, Dictionary<string, object> values)
    {
        using (SqliteConnection conn = Open())
        {
            Execute(conn, null, sql, values);
        }
    }

    static void Execute(SqliteConnection conn, SqliteTransaction tran, string sql, Dictionary<string, object> values)
    {
        using (SqliteCommand cmd = conn.CreateCommand())
        {
            cmd.Transaction = tran;
            cmd.CommandText = sql;
            if (values != null)
            {
                foreach (var kv in values)
                {
                    cmd.Parameters.AddWithValue(kv.Key, kv.Value ?? (object)System.DBNull.Value);
                }
            }
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>保存服务器返回的产品；isReplace 为 false 时已有的产品不覆盖。</summary>
    public void insertProductByServiceResponseDatas(List<ProductData> products, bool isReplace)
    {
        string sql = (isReplace ? "INSERT OR REPLACE" : "INSERT OR IGNORE") +
            " INTO Product VALUES ($id, $name, $url, $company, $material, $style, $price, $mini, $json)";
        using (SqliteConnection conn = Open())
        using (SqliteTransaction tran = conn.BeginTransaction())
        {
            foreach (ProductData p in products)
            {
                Execute(conn, tran, sql, new Dictionary<string, object> {
                    { "$id", p.ID }, { "$name", p.Name }, { "$url", p.ButtonImageUrl }, { "$company", p.CompanyName },
                    { "$material", p.Material }, { "$style", p.Style }, { "$price", p.Price },
                    { "$mini", p.IsMiniVersion ? 1 : 0 }, { "$json", JsonMapper.ToJson(p) } });
            }
            tran.Commit();
        }
    }

    /// <summary>保存收藏套装及其产品（替换旧的记录）。</summary>
    public void InsertFavrioutGroup(FavoriteGroupDetailData group)
    {
        using (SqliteConnection conn = Open())
        using (SqliteTransaction tran = conn.BeginTransaction())
        {
            Execute(conn, tran, "INSERT OR REPLACE INTO FavoriteGroup VALUES ($guid, $name, $url)", new Dictionary<string, object> {
                { "$guid", group.GUID }, { "$name", group.Name }, { "$url", group.ImageUrl } });
            Execute(conn, tran, "DELETE FROM FavoriteGroupProduct WHERE GroupGUID = $guid", new Dictionary<string, object> { { "$guid", group.GUID } });
            if (group.Products != null)
            {
                foreach (FavoriteGroupProductData p in group.Products)
                {
                    Execute(conn, tran, "INSERT INTO FavoriteGroupProduct VALUES ($guid, $id, $name, $x, $y, $z, $r)", new Dictionary<string, object> {
                        { "$guid", group.GUID }, { "$id", p.ProductID }, { "$name", p.Name },
                        { "$x", p.X }, { "$y", p.Y }, { "$z", p.Z }, { "$r", p.RotationY } });
                }
            }
            tran.Commit();
        }
    }

    /// <summary>保存方案所在地（相同的只存一次）。</summary>
    public void InsertLocation(HouseSolutionAreaDto area)
    {
        Execute("INSERT OR IGNORE INTO Location VALUES ($province, $city, $county, $community, $houseType)", new Dictionary<string, object> {
            { "$province", area.Province }, { "$city", area.City }, { "$county", area.County },
            { "$community", area.CommunityName }, { "$houseType", area.HouseType } });
    }
}
