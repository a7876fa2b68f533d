using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// 共享方法：当前方案及其房间、墙体的查找，2D/3D 状态与切换，全景缓存，日志。
/// </summary>
public class ShareMethods : MonoBehaviour
{
    public static ShareMethods shareMethods;

    /// <summary>当前打开的方案。</summary>
    public static HouseLayoutSolutionDto currentProgramData;
    public static bool is3D;
    /// <summary>3D 中点选的房间 GUID（可含多个）；为空时所有房间都参与渲染。</summary>
    public static string currentClickRoomGUID = string.Empty;
    /// <summary>方案的毫米除以 exceptNum 为渲染高度单位（分米），再除以 10 为场景单位（米）。</summary>
    public static float exceptNum = 100f;
    /// <summary>已下载（缓存到本地）的全景 URL。</summary>
    public static List<string> downloadedURL = new List<string>();

    /// <summary>已下载的全景贴图，按 URL。</summary>
    public Dictionary<string, Texture2D> textureAssetDic = new Dictionary<string, Texture2D>();

    void Awake()
    {
        shareMethods = this;
    }

    void Start()
    {
        // VIP 状态以服务器的回答为准
        PCController.pcController.personGetVipStatus(ZFTools.GetCustomerID(), (state, data) =>
        {
            if (state && data.IsOperationSuccess)
            {
                ZFTools.IsVip = data.Result;
            }
        });
    }

    #region 方案数据查找
    public static RoomDto GetRoomDtoDataByGUID(string guid)
    {
        if (currentProgramData == null || currentProgramData.RoomList == null)
        {
            return null;
        }
        return currentProgramData.RoomList.Find(r => r != null && r.gUID == guid);
    }

    public static RoomWallDto GetWallDataByGUID(string guid)
    {
        if (currentProgramData == null || currentProgramData.WallList == null)
        {
            return null;
        }
        return currentProgramData.WallList.Find(w => w != null && w.gUID == guid);
    }

    /// <summary>场景中以墙 GUID 命名的墙体。</summary>
    public static GameObject getWallObjectByGUID(string guid)
    {
        return GameObject.Find(guid);
    }

    /// <summary>parent 之下（任意层级）名为 subName 的物体。</summary>
    public static GameObject GetSubGameObjectBySubName(GameObject parent, string subName)
    {
        if (parent == null)
        {
            return null;
        }
        foreach (Transform child in parent.transform)
        {
            if (child.name == subName)
            {
                return child.gameObject;
            }
            GameObject found = GetSubGameObjectBySubName(child.gameObject, subName);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>墙面（wallmesh_a / wallmesh_b）所在的房间。</summary>
    public static RoomDto GetWallMeshInRoom(RoomWallDto wall, GameObject wallMesh)
    {
        if (wall == null || wallMesh == null)
        {
            return null;
        }
        RoomDto roomA, roomB;
        Get2DWallMeshInRoom(wall, out roomA, out roomB);
        if (wallMesh.name == "wallmesh_a")
        {
            return roomA;
        }
        if (wallMesh.name == "wallmesh_b")
        {
            return roomB;
        }
        return null;
    }

    /// <summary>墙体 A 面与 B 面所在的房间（没有则为 null）。</summary>
    public static void Get2DWallMeshInRoom(RoomWallDto wall, out RoomDto roomA, out RoomDto roomB)
    {
        roomA = string.IsNullOrEmpty(wall.WallMeshARoomGUID) ? null : GetRoomDtoDataByGUID(wall.WallMeshARoomGUID);
        roomB = string.IsNullOrEmpty(wall.WallMeshBRoomGUID) ? null : GetRoomDtoDataByGUID(wall.WallMeshBRoomGUID);
    }

    /// <summary>房间高度（渲染单位）；没有房间时取方案中最高的房间。</summary>
    public static float returnRoomHeight(RoomDto room)
    {
        if (room == null)
        {
            double max = 0;
            foreach (RoomDto r in currentProgramData.RoomList)
            {
                if (r != null && r.DeleteStatus != (int)EBoolean.True && r.RoomHeight > max)
                {
                    max = r.RoomHeight;
                }
            }
            return (float)(max / exceptNum);
        }
        return (float)(room.RoomHeight / exceptNum);
    }

    /// <summary>方案的毫米换算为场景单位。</summary>
    public static float ToScene(double mm)
    {
        return (float)(mm / exceptNum / 10f);
    }

    public List<TextureChangeColorDto> GetCurTextureChangeColorsData()
    {
        return currentProgramData.textureChangeColors ?? new List<TextureChangeColorDto>();
    }
    #endregion

    #region 全景
    /// <summary>全景图在本地的缓存路径：persistentDataPath/Panorama/&lt;solutionID&gt;/&lt;文件名&gt;。</summary>
    public static string ReturnPanoramaChoosePath(string url, string solutionID)
    {
        string fileName = Path.GetFileName(url.Split('?')[0]);
        return Path.Combine(Application.persistentDataPath, "Panorama", solutionID, fileName);
    }
    #endregion

    #region 2D/3D
    public static void open3DScript()
    {
        CHouse3D.cHouse3D.enabled = true;
    }

    public static void close3DScript()
    {
        CHouse3D.cHouse3D.enabled = false;
    }

    public void set3DCameraTBOrbitEnabled(bool value)
    {
        GlobalObject.camera3D.GetComponent<TBOrbit>().enabled = value;
    }

    /// <summary>3D 目标点移到房间（null 时整套户型）的中心。</summary>
    public static void Goto3DSetHouseCenterPoint(RoomDto room)
    {
        if (currentProgramData == null)
        {
            return;
        }
        double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
        foreach (RoomDto r in currentProgramData.RoomList)
        {
            if (r == null || r.DeleteStatus == (int)EBoolean.True || (room != null && r != room) || r.PointList == null)
            {
                continue;
            }
            foreach (RoomPointDto p in r.PointList)
            {
                minX = Math.Min(minX, p.X);
                minY = Math.Min(minY, p.Y);
                maxX = Math.Max(maxX, p.X);
                maxY = Math.Max(maxY, p.Y);
            }
        }
        if (minX > maxX)
        {
            return;
        }
        Transform target = CHouse3D.cHouse3D._3DTarget.transform;
        target.position = new Vector3(ToScene((minX + maxX) / 2), target.position.y, ToScene((minY + maxY) / 2));
    }
    #endregion

    #region 日志
    /// <summary>诊断日志：逐条追加到 persistentDataPath/DiagnosisLog.txt。</summary>
    public void AddDiagnosisLogStrMessage(string message)
    {
        File.AppendAllText(Path.Combine(Application.persistentDataPath, "DiagnosisLog.txt"),
            ZFTools.GetNowTime() + " " + message + Environment.NewLine);
    }

    /// <summary>错误日志：输出并追加到 persistentDataPath/Log.txt。</summary>
    public void AddLogStrMessage(string message)
    {
        Debug.Log(message);
        File.AppendAllText(Path.Combine(Application.persistentDataPath, "Log.txt"),
            ZFTools.GetNowTime() + " " + message + Environment.NewLine);
    }
    #endregion
}
