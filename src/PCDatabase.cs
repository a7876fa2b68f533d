/*
 * Keeps a local SQLite file holding products, favourite sets and their products, and solution
 * places. Awake records the singleton, fixes the file path and creates any missing tables, so it
 * must run before any insert. Every public call opens its own connection, and the multi-row saves
 * run inside one transaction, so a set is written wholly or not at all. Values go in as $-named
 * parameters, with null sent as SQL NULL.
 */
using System.Collections.Generic;
using System.IO;
using LitJson;
using Microsoft.Data.Sqlite;
using UnityEngine;

/// <summary>
/// The local SQLite database (persistentDataPath/pcdatabase.db): products, favourite sets and their
/// products, and the places of solutions.
/// </summary>
public class PCDatabase : MonoBehaviour
{
    public static PCDatabase pcDatabase;

    const string Schema = @"
CREATE TABLE IF NOT EXISTS Product (ID INTEGER PRIMARY KEY, Name TEXT, Json TEXT);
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
        // CREATE TABLE IF NOT EXISTS makes this harmless on later starts; tables that already
        // exist are not altered.
        Execute(Schema, null);
    }

    SqliteConnection Open()
    {
        // SQLite creates the file on first open if it is missing.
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
            // The command must join the pending transaction, or the provider refuses to run it on
            // that connection.
            cmd.Transaction = tran;
            cmd.CommandText = sql;
            if (values != null)
            {
                foreach (var kv in values)
                {
                    // A null value becomes DBNull, because a parameter whose value is null is
                    // refused when the command runs.
                    cmd.Parameters.AddWithValue(kv.Key, kv.Value ?? System.DBNull.Value);
                }
            }
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>Saves the server's products; with isReplace false a product already saved is kept.</summary>
    public void insertProductByServiceResponseDatas(List<ProductData> products, bool isReplace)
    {
        // ID is the primary key, so REPLACE overwrites an existing row while IGNORE keeps the
        // stored one.
        string sql = (isReplace ? "INSERT OR REPLACE" : "INSERT OR IGNORE") +
            " INTO Product VALUES ($id, $name, $json)";
        using (SqliteConnection conn = Open())
        using (SqliteTransaction tran = conn.BeginTransaction())
        {
            foreach (ProductData p in products)
            {
                // The whole product is stored as JSON beside its ID and name.
                Execute(conn, tran, sql, new Dictionary<string, object> { { "$id", p.ID }, { "$name", p.Name }, { "$json", JsonMapper.ToJson(p) } });
            }
            // Commit is reached only when every row succeeded; an exception disposes the
            // transaction and rolls every row back.
            tran.Commit();
        }
    }

    /// <summary>Saves a favourite set and its products in place of the old record.</summary>
    public void InsertFavrioutGroup(FavoriteGroupDetailData group)
    {
        using (SqliteConnection conn = Open())
        using (SqliteTransaction tran = conn.BeginTransaction())
        {
            Execute(conn, tran, "INSERT OR REPLACE INTO FavoriteGroup VALUES ($guid, $name, $url)", new Dictionary<string, object> {
                { "$guid", group.GUID }, { "$name", group.Name }, { "$url", group.ImageUrl } });
            // The set's old products are deleted first, so the stored list matches group.Products
            // exactly; a null list leaves the set with no products.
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

    /// <summary>Saves a solution's place, once for each distinct place.</summary>
    public void InsertLocation(HouseSolutionAreaDto area)
    {
        // The UNIQUE constraint over all five columns makes IGNORE skip a place that is already
        // stored; a place with any null part never counts as a duplicate, because SQLite treats
        // NULLs as distinct in UNIQUE.
        Execute("INSERT OR IGNORE INTO Location VALUES ($province, $city, $county, $community, $houseType)", new Dictionary<string, object> {
            { "$province", area.Province }, { "$city", area.City }, { "$county", area.County },
            { "$community", area.CommunityName }, { "$houseType", area.HouseType } });
    }
}
