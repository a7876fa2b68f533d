using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Shared state and look-ups: the open design and its rooms and walls, the 2D/3D state and switch,
/// the panorama cache, the logs.
/// </summary>
public class ShareMethods : MonoBehaviour
{
    public static ShareMethods shareMethods;

    public static HouseLayoutSolutionDto currentProgramData;
    public static bool is3D;
    /// <summary>GUIDs of the rooms picked in 3D (one or more); empty means every room is rendered.</summary>
    public static string currentClickRoomGUID = string.Empty;
    /// <summary>Design millimetres divided by exceptNum give render heights (dm); divided again by 10, scene units (m).</summary>
    public static float exceptNum = 100f;
    /// <summary>Panorama URLs downloaded and kept on disk.</summary>
    public static List<string> downloadedURL = new List<string>();

    /// <summary>Downloaded panorama textures by URL.</summary>
    public Dictionary<string, Texture2D> textureAssetDic = new Dictionary<string, Texture2D>();

    void Awake()
    {
        shareMethods = this;
    }

    void Start()
    {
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
        return currentProgramData.RoomList.Find(r => r != null && r.gUID == guid);
    }

    public static RoomWallDto GetWallDataByGUID(string guid)
    {
        return currentProgramData.WallList.Find(w => w != null && w.gUID == guid);
    }

    /// <summary>The wall object in the scene, named by the wall's GUID.</summary>
    public static GameObject getWallObjectByGUID(string guid)
    {
        return GameObject.Find(guid);
    }

    /// <summary>The object named subName anywhere below parent.</summary>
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

    /// <summary>The room a wall face (wallmesh_a or wallmesh_b) looks into; null without the face.</summary>
    public static RoomDto GetWallMeshInRoom(RoomWallDto wall, GameObject wallMesh)
    {
        if (wallMesh == null)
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

    /// <summary>The rooms that the wall's A and B faces look into (null for none).</summary>
    public static void Get2DWallMeshInRoom(RoomWallDto wall, out RoomDto roomA, out RoomDto roomB)
    {
        roomA = GetRoomDtoDataByGUID(wall.WallMeshARoomGUID);
        roomB = GetRoomDtoDataByGUID(wall.WallMeshBRoomGUID);
    }

    /// <summary>Room height in render units; with no room, the design's tallest room.</summary>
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

    /// <summary>Design millimetres in scene units.</summary>
    public static float ToScene(double mm)
    {
        return (float)(mm / exceptNum / 10f);
    }

    public List<TextureChangeColorDto> GetCurTextureChangeColorsData()
    {
        return currentProgramData.textureChangeColors;
    }
    #endregion

    #region 全景
    /// <summary>Where a panorama is kept on disk: persistentDataPath/Panorama/&lt;solutionID&gt;/&lt;file name&gt;.</summary>
    public static string ReturnPanoramaChoosePath(string url, string solutionID)
    {
        return Path.Combine(Application.persistentDataPath, "Panorama", solutionID, Path.GetFileName(url));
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

    /// <summary>Moves the 3D target to the centre of the room, or of the whole house when room is null.</summary>
    public static void Goto3DSetHouseCenterPoint(RoomDto room)
    {
        if (currentProgramData == null)
        {
            return;
        }
        double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
        foreach (RoomDto r in currentProgramData.RoomList)
        {
            if (r == null || r.DeleteStatus == (int)EBoolean.True || (room != null && r != room))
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
    /// <summary>Diagnosis log: each message is appended to persistentDataPath/DiagnosisLog.txt.</summary>
    public void AddDiagnosisLogStrMessage(string message)
    {
        File.AppendAllText(Path.Combine(Application.persistentDataPath, "DiagnosisLog.txt"),
            ZFTools.GetNowTime() + " " + message + Environment.NewLine);
    }

    /// <summary>Error log: printed and appended to persistentDataPath/Log.txt.</summary>
    public void AddLogStrMessage(string message)
    {
        Debug.Log(message);
        File.AppendAllText(Path.Combine(Application.persistentDataPath, "Log.txt"),
            ZFTools.GetNowTime() + " " + message + Environment.NewLine);
    }
    #endregion
}
