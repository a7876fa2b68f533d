/*
 * Builds a minimal 3D house from the open design and fills a cloud-render request for one room
 * from both the design and that scene. Create3DHouse names each wall, room, light and column
 * object by its GUID, and the request steps later look these up with GameObject.Find. Without that
 * house, the lookups find nothing: lights fall back to intensity 1 and columns get no extra lines.
 * Each SetCloudRenderResult step appends to a CloudRenderResult the caller has created. Points,
 * Walls, Products and CustomizedLights are used without a null check, while SubTexs, FloorMarks
 * and WallMarks are created on first use. addedLightGUID is shared across calls, so each light
 * enters a request once, and closeSetLight switches those lights off again.
 */
using UnityEngine;
using System.Collections.Generic;
using GaiaDrawingEnginee;

/// <summary>
/// The 3D view's scene objects and state, and the steps of the cloud-render request: each reads the
/// open design (millimetres) and writes scene units (ShareMethods.ToScene) into the request.
/// </summary>
public partial class CHouse3D : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it points at the last CHouse3D whose Awake ran.
    /// </summary>
    public static CHouse3D cHouse3D;

    public GameObject _3DCamera;
    /// <summary>
    /// Its world position becomes Camera.Target in the render request.
    /// </summary>
    public GameObject _3DTarget;
    /// <summary>The panorama: while quanJingObj shows, the sphere quanJingQiuObj carries the image.</summary>
    public GameObject quanJingObj;
    public GameObject quanJingQiuObj;

    public string curPanoramaURL;
    public string curPanoramSolutionID;
    public bool isCheckQuanJingIn2D;
    /// <summary>A panorama render turned the panorama camera on.</summary>
    public bool isSetQuanJingCamera;
    /// <summary>0 walls at full height, 1 walls lowered, 2 wall faces hidden (doors and windows stay).</summary>
    public int homeModeWallStatus;
    /// <summary>Product GUIDs of the lights already in the request.</summary>
    public List<string> addedLightGUID;

    void Awake()
    {
        cHouse3D = this;
    }

    /// <summary>
    /// Copies a Unity vector as it is, with no unit conversion, so it is used only for values
    /// already in scene units, such as transform positions.
    /// </summary>
    static CloudRenderPointDto Point(Vector3 v)
    {
        return new CloudRenderPointDto { X = v.x, Y = v.y, Z = v.z };
    }

    /// <summary>A product's place in the scene: plan X/Y and height Z become scene X/Z and Y.</summary>
    static CloudRenderPointDto ProductPoint(RoomProductDto product)
    {
        // Example: a product at design X 1000, Y 2000, Z 500 gives the point (ToScene(1000),
        // ToScene(500), ToScene(2000)).
        return new CloudRenderPointDto { X = ShareMethods.ToScene(product.X), Y = ShareMethods.ToScene(product.Z), Z = ShareMethods.ToScene(product.Y) };
    }

    static List<RoomProductDto> RoomProducts(RoomDto room)
    {
        // Skips null entries, products of other rooms and products whose DeleteStatus equals
        // EBoolean.True; every product step below iterates this filtered list.
        return ShareMethods.currentProgramData.ProductList.FindAll(p => p != null && p.RoomGUID == room.gUID && p.DeleteStatus != (int)EBoolean.True);
    }

    void SetCloudRenderResultCameraData(CloudRenderResult cloudRender, GameObject camera)
    {
        // The object passed in must carry a Camera component, otherwise cam is null and the
        // field-of-view read throws.
        Camera cam = camera.GetComponent<Camera>();
        cloudRender.Camera = new CloudRenderCameraDto();
        // The position and the target are both world positions, so they are already in scene units
        // and skip ToScene.
        cloudRender.Camera.Position = Point(camera.transform.position);
        cloudRender.Camera.Target = Point(_3DTarget.transform.position);
        cloudRender.Camera.FieldOfView = cam.fieldOfView;
        cloudRender.Camera.NearClipPlane = cam.nearClipPlane;
    }

    // 房间里灯具的灯光（场景中以产品 GUID 命名的物体）开或关
    void SetLightGObj(RoomDto room, bool isOpen)
    {
        foreach (RoomProductDto product in RoomProducts(room))
        {
            // ProductType 1 marks a light; SetCloudRenderResultLight and Create3DHouse use the
            // same test.
            if (product.ProductType == 1)
            {
                SwitchLight(product.gUID, isOpen);
            }
        }
    }

    // 渲染数据发出后关掉为渲染打开的灯
    void closeSetLight()
    {
        // Only switches the lights off; addedLightGUID keeps its entries, so a later
        // SetCloudRenderResultLight still skips these GUIDs.
        foreach (string guid in addedLightGUID)
        {
            SwitchLight(guid, false);
        }
    }

    static void SwitchLight(string guid, bool isOpen)
    {
        // A GUID with no object is ignored; GameObject.Find sees only active objects, so a light
        // under an inactive parent is skipped as well.
        GameObject lightObj = GameObject.Find(guid);
        if (lightObj == null)
        {
            return;
        }
        foreach (Light light in lightObj.GetComponentsInChildren<Light>())
        {
            light.enabled = isOpen;
        }
    }

    // 地面轮廓：房间的角点
    void SetCloudRenderResultPointData(CloudRenderResult cloudRender, RoomDto _room)
    {
        foreach (RoomPointDto p in _room.PointList)
        {
            // Only X and Y are set and Z stays 0: the outline is in plan coordinates, with one
            // point per stored corner in list order.
            cloudRender.Points.Add(new CloudRenderPointDto { X = ShareMethods.ToScene(p.X), Y = ShareMethods.ToScene(p.Y) });
        }
    }

    // 精度版：地面轮廓取绘图引擎中房间各墙的起点
    void SetCloudRenderResultPointData_Accurate(CloudRenderResult cloudRender, RoomDto _room)
    {
        GaiaRoom room = AccurateDrawCreateGObj.current.drawingEnginee.Result.DataContext.GetRooms().Find(r => r.GUID == _room.gUID);
        // If the drawing engine has no room with this GUID, the outline is left empty.
        if (room == null)
        {
            return;
        }
        foreach (GaiaWall wall in room.GetWalls())
        {
            // Unlike the design outline, no ToScene is applied here, and the engine's Z goes into
            // the outline's Y.
            cloudRender.Points.Add(new CloudRenderPointDto { X = wall.StartingPoint.X, Y = wall.StartingPoint.Z });
        }
    }

    void SetCloudRenderResultProductData(CloudRenderResult cloudRender, RoomDto _room)
    {
        foreach (RoomProductDto product in RoomProducts(_room))
        {
            CloudRenderProductDto item = new CloudRenderProductDto();
            item.GUID = product.gUID;
            item.ProductID = product.ProductID;
            item.TextureID = product.TextureID;
            item.Position = ProductPoint(product);
            item.RotationY = product.RotationY;
            item.Length = ShareMethods.ToScene(product.Length);
            item.Width = ShareMethods.ToScene(product.Width);
            item.Height = ShareMethods.ToScene(product.Height);
            cloudRender.Products.Add(item);
            // 柱子另给贴脚线和顶角线，取自它在场景中的四个面
            GameObject productObj = GameObject.Find(product.gUID);
            // Only columns (ProductType 2) that have a scene object get the extra lines; a column
            // without one still goes into Products.
            if (product.ProductType == 2 && productObj != null)
            {
                SetCloudRenderResultTiJiaoXianAndDingXianByRoomProduct(cloudRender, product, productObj);
            }
        }
    }

    void SetCloudRenderResultSubTex(CloudRenderResult cloudRender, RoomDto _room)
    {
        // Created only on first use, so running this step for several rooms on one request keeps
        // adding to the same list.
        if (cloudRender.SubTexs == null)
        {
            cloudRender.SubTexs = new List<CloudRenderSubTexDto>();
        }
        foreach (RoomProductDto product in RoomProducts(_room))
        {
            // A product without sub-textures adds nothing; each of its entries becomes one row
            // tagged with the product's GUID.
            if (product.SubTexList == null)
            {
                continue;
            }
            foreach (SubTextureDto sub in product.SubTexList)
            {
                cloudRender.SubTexs.Add(new CloudRenderSubTexDto { ProductGUID = product.gUID, SubName = sub.SubName, TextureID = sub.TextureID });
            }
        }
    }

    // 地面标记（地台、空调箱……）与墙面标记（门窗，中心在墙上）
    void SetCloudRenderResultFloorMarkAndWallMarkData(CloudRenderResult cloudRender, RoomDto _room)
    {
        if (cloudRender.FloorMarks == null)
        {
            // Both lists are created together when FloorMarks is null, so the two are expected to
            // be both null or both set.
            cloudRender.FloorMarks = new List<CloudRenderMarkDto>();
            cloudRender.WallMarks = new List<CloudRenderMarkDto>();
        }
        foreach (RoomMarkDto mark in _room.FloorMarkList)
        {
            cloudRender.FloorMarks.Add(Mark(mark.gUID, mark.MarkType, mark.X, mark.Y, mark.Length, mark.Width, mark.Height));
        }
        foreach (string wallGUID in _room.WallGUIDList)
        {
            RoomWallDto wall = ShareMethods.GetWallDataByGUID(wallGUID);
            if (wall == null || wall.DeleteStatus == (int)EBoolean.True)
            {
                continue;
            }
            // The wall ends stay in design units here; the centre is converted only inside Mark.
            Vector3 begin = new Vector3((float)wall.BeginX, 0, (float)wall.BeginY);
            Vector3 end = new Vector3((float)wall.EndX, 0, (float)wall.EndY);
            foreach (RoomWallHoleDto hole in wall.WallHoleList)
            {
                if (hole == null || hole.DeleteStatus == (int)EBoolean.True)
                {
                    continue;
                }
                // The centre lies Offset plus half the Width along the wall from its begin point.
                // Example: a wall from (0,0) to (4000,0) with a hole at Offset 1000 and Width 800
                // gives (1400,0). MoveTowards stops at the end point, so a centre past the end is
                // clamped there.
                Vector3 centre = Vector3.MoveTowards(begin, end, (float)(hole.Offset + hole.Width / 2));
                // Length is the hole's width along the wall, and Width is the wall's thickness.
                cloudRender.WallMarks.Add(Mark(hole.gUID, hole.HoleType, centre.x, centre.z, hole.Width, wall.Thickness, hole.Height));
            }
        }
    }

    static CloudRenderMarkDto Mark(string guid, int type, double x, double y, double length, double width, double height)
    {
        // The centre and every size pass through ToScene; the mark type is copied unchanged.
        return new CloudRenderMarkDto
        {
            GUID = guid, MarkType = type, CenterX = ShareMethods.ToScene(x), CenterY = ShareMethods.ToScene(y),
            Length = ShareMethods.ToScene(length), Width = ShareMethods.ToScene(width), Height = ShareMethods.ToScene(height)
        };
    }

    // 房间的墙，按房间的角点顺序；与角点方向相反的墙调头
    void SetCloudRenderResultWallData(CloudRenderResult cloudRender, RoomDto _room)
    {
        for (int i = 0; i < _room.WallGUIDList.Count; i++)
        {
            // Wall i is paired with corner i by list position; deleted walls are skipped but i
            // still advances, so that pairing holds.
            RoomWallDto wall = ShareMethods.GetWallDataByGUID(_room.WallGUIDList[i]);
            if (wall == null || wall.DeleteStatus == (int)EBoolean.True)
            {
                continue;
            }
            // 房间里独立的墙没有对应的角点，不调头
            RoomPointDto corner = i < _room.PointList.Count ? _room.PointList[i] : null;
            // The wall is turned when its end is nearer corner i than its begin. Example: corner
            // (0,0) and a wall from (3000,0) to (0,0) give distances 0 for the end and 3000 for
            // the begin, so the wall is sent as (0,0) to (3000,0).
            bool turn = corner != null && Dist(wall.EndX, wall.EndY, corner) < Dist(wall.BeginX, wall.BeginY, corner);
            // Measured from the stored ends, so the length is the same whether or not the wall is
            // turned.
            double length = Vector2.Distance(new Vector2((float)wall.BeginX, (float)wall.BeginY), new Vector2((float)wall.EndX, (float)wall.EndY));
            CloudRenderWallDto item = new CloudRenderWallDto();
            item.wallGUID = wall.gUID;
            item.BeginX = ShareMethods.ToScene(turn ? wall.EndX : wall.BeginX);
            item.BeginY = ShareMethods.ToScene(turn ? wall.EndY : wall.BeginY);
            item.EndX = ShareMethods.ToScene(turn ? wall.BeginX : wall.EndX);
            item.EndY = ShareMethods.ToScene(turn ? wall.BeginY : wall.EndY);
            item.WallLength = ShareMethods.ToScene(length);
            item.Height = ShareMethods.ToScene(wall.Height);
            item.Thickness = ShareMethods.ToScene(wall.Thickness);
            // A wall has two faces: the face whose room GUID is this room gives the texture, and
            // any other room gets face B's texture.
            item.TextureID = wall.WallMeshARoomGUID == _room.gUID ? wall.WallMeshATextureID : wall.WallMeshBTextureID;
            item.Holes = new List<CloudRenderHoleDto>();
            foreach (RoomWallHoleDto hole in wall.WallHoleList)
            {
                if (hole == null || hole.DeleteStatus == (int)EBoolean.True)
                {
                    continue;
                }
                CloudRenderHoleDto h = new CloudRenderHoleDto();
                h.GUID = hole.gUID;
                h.HoleType = hole.HoleType;
                h.ProductID = hole.ProductID;
                // On a turned wall the offset is measured from the other end, so the hole keeps
                // its place. Example: a 4000 wall with a hole at Offset 1000 and Width 800 gives
                // 4000 - 1000 - 800 = 2200.
                h.Offset = ShareMethods.ToScene(turn ? length - hole.Offset - hole.Width : hole.Offset);
                h.Width = ShareMethods.ToScene(hole.Width);
                h.Height = ShareMethods.ToScene(hole.Height);
                h.GroundHeight = ShareMethods.ToScene(hole.GroundHeight);
                item.Holes.Add(h);
            }
            cloudRender.Walls.Add(item);
        }
    }

    static double Dist(double x, double y, RoomPointDto p)
    {
        // The sum of the absolute X and Y differences, in design units; it is only compared, never
        // sent.
        return System.Math.Abs(x - p.X) + System.Math.Abs(y - p.Y);
    }

    void SetCloudRenderResultCeilAndFloorData(CloudRenderResult cloudRender, RoomDto _room)
    {
        cloudRender.FloorTextureID = _room.FloorTextureID;
        cloudRender.CeilTextureID = _room.CeilTextureID;
    }

    // 波打线：产品 ID 为空或 "0" 时没有
    void SetCloudRenderResultBoDaXianData(CloudRenderResult cloudRender, RoomDto _room)
    {
        if (string.IsNullOrEmpty(_room.BoDaXianID) || _room.BoDaXianID == "0")
        {
            // Leaves BoDaXianTextureID and BoDaXianWidth at whatever values the request already
            // holds.
            return;
        }
        cloudRender.BoDaXianTextureID = CSencesController.Instance.fnGetTextureIDByProductID(_room.BoDaXianID);
        // The width is divided by ShareMethods.exceptNum rather than passed through ToScene.
        cloudRender.BoDaXianWidth = _room.BoDaXianWidth / ShareMethods.exceptNum;
    }

    // 房间的灯具，每盏只加一次
    void SetCloudRenderResultLight(CloudRenderResult cloudRender, RoomDto _room)
    {
        foreach (RoomProductDto product in RoomProducts(_room))
        {
            // Lights already listed, in this call or an earlier one, are skipped, so a light
            // reached from several rooms on one request appears once.
            if (product.ProductType != 1 || addedLightGUID.Contains(product.gUID))
            {
                continue;
            }
            GameObject lightObj = GameObject.Find(product.gUID);
            Light light = lightObj != null ? lightObj.GetComponentInChildren<Light>() : null;
            CloudRenderLightDto item = new CloudRenderLightDto();
            item.GUID = product.gUID;
            item.ProductID = product.ProductID;
            item.Position = ProductPoint(product);
            // Taken from the first Light below the object; with no object or no Light the value
            // falls back to 1.
            item.Intensity = light != null ? light.intensity : 1;
            cloudRender.CustomizedLights.Add(item);
            addedLightGUID.Add(product.gUID);
        }
    }

    // 太阳在中心沿 X 一个半径之外，房间高度处
    void SetCloudRenderResultSun(CloudRenderResult cloudRender, RoomDto _room)
    {
        // CenterX, CenterY and Radius must be filled, and Sun must exist, before this step runs.
        // Example: CenterX 2, CenterY 3 and Radius 5 put the sun at X 7 and Z 3, at height
        // ToScene(RoomHeight).
        cloudRender.Sun.Position = new CloudRenderPointDto { X = cloudRender.CenterX + cloudRender.Radius, Y = ShareMethods.ToScene(_room.RoomHeight), Z = cloudRender.CenterY };
        // IsOpen only chooses between intensity 1 and 0.
        cloudRender.Sun.Intensity = cloudRender.Sun.IsOpen ? 1 : 0;
    }

    /// <summary>"1" readies the scene for a cloud render (the ceilings show), "0" ends that.</summary>
    public void SetCurCloudRenderStatus(string status)
    {
        // Any status other than "1" hides the ceilings.
        showCeilingObject(status == "1");
    }

    /// <summary>Shows or hides each room's ceiling (Ceiling below the object named by the room's GUID).</summary>
    public void showCeilingObject(bool isShow)
    {
        foreach (RoomDto room in ShareMethods.currentProgramData.RoomList)
        {
            // Null rooms, and rooms whose object has no Ceiling child, are skipped.
            GameObject ceiling = room == null ? null : ShareMethods.GetSubGameObjectBySubName(GameObject.Find(room.gUID), "Ceiling");
            if (ceiling != null)
            {
                ceiling.SetActive(isShow);
            }
        }
    }

    /// <summary>HomeMode wall height: "full", "low" (three tenths) or "hide" (wall faces hidden).</summary>
    public void HomeModeWallHeight(string height)
    {
        // Any word other than "low" or "hide" counts as full height, status 0.
        homeModeWallStatus = height == "low" ? 1 : height == "hide" ? 2 : 0;
        foreach (RoomWallDto wall in ShareMethods.currentProgramData.WallList)
        {
            GameObject wallObj = wall == null ? null : ShareMethods.getWallObjectByGUID(wall.gUID);
            if (wallObj == null)
            {
                continue;
            }
            Vector3 scale = wallObj.transform.localScale;
            // Only the Y scale changes, to 0.3 for low and 1 otherwise, so hidden walls keep their
            // full height while their faces go inactive.
            wallObj.transform.localScale = new Vector3(scale.x, homeModeWallStatus == 1 ? 0.3f : 1f, scale.z);
            foreach (string face in new[] { "wallmesh_a", "wallmesh_b" })
            {
                GameObject mesh = ShareMethods.GetSubGameObjectBySubName(wallObj, face);
                if (mesh != null)
                {
                    // The faces show again as soon as the status is no longer 2.
                    mesh.SetActive(homeModeWallStatus != 2);
                }
            }
        }
    }

    /// <summary>Turns the 3D drag gestures back on.</summary>
    public void CancelDragEnabled_True()
    {
        // Only the drag recognizers on this object are enabled; those on houseAnchor are not
        // touched.
        foreach (DragRecognizer drag in GetComponents<DragRecognizer>())
        {
            drag.enabled = true;
        }
    }

    /// <summary>
    /// The root of the house built last; each Create3DHouse call replaces it.
    /// </summary>
    private GameObject house3D;

    /// <summary>
    /// Builds the objects, named by GUID, that the render request reads from the scene: walls (their
    /// ConsolidationMesh is the wall's top, wallmesh_a and wallmesh_b its faces), rooms (a Ceiling,
    /// hidden until a render shows it), lights (a Light) and columns (Furniture01..04 at the
    /// corners, vertex 0 on the floor and 1 at the top).
    /// </summary>
    public void Create3DHouse()
    {
        if (house3D != null)
        {
            // Destroy takes effect only at the end of the frame, and deactivating first keeps
            // GameObject.Find from returning the old GUID-named objects in the meantime.
            house3D.SetActive(false);
            Destroy(house3D);
        }
        house3D = new GameObject("House3D");
        HouseLayoutSolutionDto design = ShareMethods.currentProgramData;
        foreach (RoomWallDto wall in design.WallList)
        {
            if (wall == null || wall.DeleteStatus == (int)EBoolean.True)
            {
                continue;
            }
            GameObject wallObj = Part(wall.gUID, house3D);
            // Both ends sit at the wall's height, so the ConsolidationMesh quad lies on top of the
            // wall.
            Vector3 b = new Vector3(ShareMethods.ToScene(wall.BeginX), ShareMethods.ToScene(wall.Height), ShareMethods.ToScene(wall.BeginY));
            Vector3 e = new Vector3(ShareMethods.ToScene(wall.EndX), b.y, ShareMethods.ToScene(wall.EndY));
            Vector3 d = e - b;
            // n is the plan direction turned a quarter turn and scaled to half the thickness, so
            // the quad spans the wall's width. Example: d = (4,0,0) with thickness 0.2 gives n =
            // (0,0,0.1).
            Vector3 n = new Vector3(-d.z, 0, d.x) * (ShareMethods.ToScene(wall.Thickness) / 2 / d.magnitude);
            Mesh mesh = Part("ConsolidationMesh", wallObj).AddComponent<MeshFilter>().mesh;
            mesh.vertices = new[] { b + n, e + n, e - n, b - n };
            // The two triangles 0-1-2 and 0-2-3 cover the quad.
            mesh.triangles = new[] { 0, 1, 2, 0, 2, 3 };
            Part("wallmesh_a", wallObj);
            Part("wallmesh_b", wallObj);
        }
        foreach (RoomDto room in design.RoomList)
        {
            if (room != null && room.DeleteStatus != (int)EBoolean.True)
            {
                // Each room object holds only a Ceiling, inactive until showCeilingObject turns it
                // on.
                Part("Ceiling", Part(room.gUID, house3D)).SetActive(false);
            }
        }
        foreach (RoomProductDto product in design.ProductList)
        {
            // ProductType 0 gets no object; a light gets only a disabled Light child and keeps its
            // object at the parent's origin.
            if (product == null || product.DeleteStatus == (int)EBoolean.True || product.ProductType == 0)
            {
                continue;
            }
            GameObject obj = Part(product.gUID, house3D);
            if (product.ProductType == 1)
            {
                Part("Light", obj).AddComponent<Light>().enabled = false;
                continue;
            }
            // Design X and Y become scene X and Z, and design Z becomes the height.
            obj.transform.position = new Vector3(ShareMethods.ToScene(product.X), ShareMethods.ToScene(product.Z), ShareMethods.ToScene(product.Y));
            obj.transform.eulerAngles = new Vector3(0, (float)product.RotationY, 0);
            // 角的顺序 1、3、2、4 绕柱一周
            for (int i = 0; i < 4; i++)
            {
                // The x sign is negative for i 0 and 3 and the z sign for i 0 and 2, giving (-,-),
                // (+,+), (+,-), (-,+) for Furniture01 to Furniture04. Each mesh holds the corner
                // at the floor and the same corner raised by the height.
                Vector3 corner = new Vector3((i == 0 || i == 3 ? -1 : 1) * ShareMethods.ToScene(product.Length) / 2, 0, (i == 0 || i == 2 ? -1 : 1) * ShareMethods.ToScene(product.Width) / 2);
                Part("Furniture0" + (i + 1), obj).AddComponent<MeshFilter>().mesh.vertices = new[] { corner, corner + new Vector3(0, ShareMethods.ToScene(product.Height), 0) };
            }
        }
    }

    static GameObject Part(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        // Passing false keeps the local transform, so each new child starts at its parent's
        // origin.
        go.transform.SetParent(parent.transform, false);
        return go;
    }
}
