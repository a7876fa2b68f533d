using UnityEngine;

/// <summary>
/// Global scene objects, found by path on first use (the first part is a root object; the object
/// below it may be inactive).
/// </summary>
public static class GlobalObject
{
    static Camera _camera2D, _camera3D;
    static GameObject _cameraRoam, _mapPanelObj2D, _houseAnchor, _quanJingXiangJi;
    static RenderTexture _newRenderTexture2D;

    public static Camera camera2D
    {
        get { if (!_camera2D) _camera2D = FindComponent<Camera>("Camera2D"); return _camera2D; }
    }

    public static Camera camera3D
    {
        get { if (!_camera3D) _camera3D = FindComponent<Camera>("CHouse3D/Camera3D"); return _camera3D; }
    }

    public static GameObject cameraRoam
    {
        get { if (!_cameraRoam) _cameraRoam = Find("CHouse3D/CameraRoam"); return _cameraRoam; }
    }

    /// <summary>The 2D map panel; the scene may have none.</summary>
    public static GameObject mapPanelObj2D
    {
        get { if (!_mapPanelObj2D) _mapPanelObj2D = Find("Canvas/MapPanel2D"); return _mapPanelObj2D; }
    }

    public static GameObject houseAnchor
    {
        get { if (!_houseAnchor) _houseAnchor = Find("houseAnchor"); return _houseAnchor; }
    }

    /// <summary>The panorama camera.</summary>
    public static GameObject quanJingXiangJi
    {
        get { if (!_quanJingXiangJi) _quanJingXiangJi = Find("CHouse3D/QuanJingXiangJi"); return _quanJingXiangJi; }
    }

    /// <summary>What the 2D camera renders into while the view is 3D.</summary>
    public static RenderTexture newRenderTexture2D
    {
        get
        {
            if (!_newRenderTexture2D) _newRenderTexture2D = new RenderTexture(Screen.width, Screen.height, 24) { name = "newRenderTexture2D" };
            return _newRenderTexture2D;
        }
    }

    static GameObject Find(string path)
    {
        int i = path.IndexOf('/');
        if (i < 0)
        {
            return GameObject.Find("/" + path);
        }
        GameObject root = GameObject.Find("/" + path.Substring(0, i));
        if (root == null)
        {
            return null;
        }
        Transform t = root.transform.Find(path.Substring(i + 1));
        return t != null ? t.gameObject : null;
    }

    static T FindComponent<T>(string path) where T : Component
    {
        GameObject go = Find(path);
        return go != null ? go.GetComponent<T>() : null;
    }
}
