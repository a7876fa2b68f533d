/*
 * Data shapes exchanged with the render service: the coin, fee, VIP, submit, status and
 * panorama-share messages, and the CloudRenderResult request that CHouse3D fills. Each response
 * type derives from ResponseData and carries its payload in Result. The request types hold only
 * sizes, positions, GUIDs and texture IDs, all already converted to scene units by the CHouse3D
 * steps.
 */
using System.Collections.Generic;

#region 渲染请求
public class GetRenderCoinReponseData : ResponseData
{
    public double Result;
}

/// <summary>ImageType 1 800*600, 2 2048*1536, 3 4096*2048 panorama, 4 4000*3000; Price in render coins.</summary>
public class GetRenderFeeImageTypeData
{
    public int ImageType;
    public int Price;
}

public class GetRenderFeeReponseResultData : ResponseData
{
    public List<GetRenderFeeImageTypeData> Result;
}

public class GetVipReponseData : ResponseData
{
    public bool Result;
}

public class SubmitRenderRequestData
{
    public int CustomerID;
    public int ExportImageType;
    public string InputJson;
    public string RoomGUID;
    public string SolutionGUID;
}

public class SubmitRenderResult
{
    /// <summary>
    /// The task number that RenderStatusRequestData carries when the render's progress is polled.
    /// </summary>
    public int RenderTaskID;
}

public class SubmitRenderReponseResultData : ResponseData
{
    public SubmitRenderResult Result;
}

public class RenderStatusRequestData : CustomerRequestData
{
    public int RenderTaskID;
}

/// <summary>Progress 0..100; ImageURL is set once the render is done.</summary>
public class RenderStatusData
{
    public int Progress;
    public bool IsFinished;
    public string ImageURL;
    public string SmallImageURL;
}

public class GetRenderStatusReponseResultData : ResponseData
{
    public RenderStatusData Result;
}

public class RenderHousePanoramaRequestData
{
    public string ImageURL;
    public string RoomGUID;
    public string SolutionGUID;
    public string ImageGUID;
}

/// <summary>Result is the link to the shared panorama.</summary>
public class RenderHousePanoramaReponseData : ResponseData
{
    public string Result;
}
#endregion

#region 云渲染数据（CHouse3D 生成）
/// <summary>
/// The cloud-render request for one room, in scene units (metres). Points and wall ends use Y for
/// the plan's depth; 3D points (products, camera, lights, outlines) use Y for height. The base
/// fields are the room's own skirting and top lines.
/// </summary>
public class CloudRenderResult : CloudRenderTiJiaoXianAndDingXianDto
{
    public int ID;
    public string GUID;
    public string RoomGUID;
    public int isHomeMode;
    public double RoomHeight;
    public int ExportImageType;
    public string SendMessage;
    public CloudRenderCameraDto Camera;
    public List<CloudRenderPointDto> Points;
    public List<CloudRenderWallDto> Walls;
    public List<CloudRenderProductDto> Products;
    public List<CloudRenderSubTexDto> SubTexs;
    public List<CloudRenderMarkDto> FloorMarks;
    public List<CloudRenderMarkDto> WallMarks;
    public List<CloudRenderLightDto> CustomizedLights;
    public CloudRenderSunDto Sun;
    public int FloorTextureID;
    public int CeilTextureID;
    public int BoDaXianTextureID;
    public double BoDaXianWidth;
    public List<CloudRenderTiJiaoXianAndDingXianDto> zhuZiTiJiaoXianAndDingXians;
    public List<CloudRenderWallBorderDto> wallBorders;
    public List<CloudRenderResult> holeRelationRoom;
    public double FloorLength;
    public double FloorHeight;
    /// <summary>
    /// CenterX, CenterY and Radius must be set before the sun step, which places the sun Radius
    /// along X from this centre.
    /// </summary>
    public double CenterX;
    public double CenterY;
    public double Radius;
    public List<TextureChangeColorDto> texturechangecolors;
}

/// <summary>
/// Floor outline points fill only X and Y, leaving Z at 0; product, camera, light and sun points
/// fill all three, with Y as the height.
/// </summary>
public class CloudRenderPointDto
{
    public double X;
    public double Y;
    public double Z;
}

public class CloudRenderCameraDto
{
    public CloudRenderPointDto Position;
    public CloudRenderPointDto Target;
    public double FieldOfView;
    public double NearClipPlane;
}

public class CloudRenderWallDto
{
    public string wallGUID;
    /// <summary>
    /// Begin and End are plan X/Y in scene units, already swapped where needed so the wall follows
    /// the room's corners.
    /// </summary>
    public double BeginX;
    public double BeginY;
    public double EndX;
    public double EndY;
    /// <summary>
    /// Measured before any swap, so it matches the stored wall.
    /// </summary>
    public double WallLength;
    public double Height;
    public double Thickness;
    public int TextureID;
    public bool isArcWall;
    public List<CloudRenderPointDto> arcPointList;
    public List<CloudRenderHoleDto> Holes;
}

public class CloudRenderHoleDto
{
    public string GUID;
    public int HoleType;
    public int ProductID;
    /// <summary>
    /// Measured from BeginX/BeginY of this record, that is, after any swap.
    /// </summary>
    public double Offset;
    public double Width;
    public double Height;
    public double GroundHeight;
}

public class CloudRenderProductDto
{
    public string GUID;
    public int ProductID;
    public int TextureID;
    public CloudRenderPointDto Position;
    public double RotationY;
    public double Length;
    public double Width;
    public double Height;
}

public class CloudRenderSubTexDto
{
    public string ProductGUID;
    public string SubName;
    public int TextureID;
}

public class CloudRenderMarkDto
{
    public string GUID;
    public int MarkType;
    /// <summary>
    /// The centre on the plan; for wall marks it lies on the wall's centre line, and Width holds
    /// the wall's thickness.
    /// </summary>
    public double CenterX;
    public double CenterY;
    public double Length;
    public double Width;
    public double Height;
}

public class CloudRenderLightDto
{
    public string GUID;
    public int ProductID;
    public CloudRenderPointDto Position;
    /// <summary>
    /// Taken from the scene's Light, or 1 when none is found.
    /// </summary>
    public double Intensity;
}

public class CloudRenderSunDto
{
    /// <summary>
    /// Decides whether Intensity is sent as 1 or 0.
    /// </summary>
    public bool IsOpen;
    public CloudRenderPointDto Position;
    public double Intensity;
}

public class CloudRenderWallBorderDto
{
    public string wallGUID;
    public int isCreated;
    public List<CloudRenderPointDto> points;
}

/// <summary>
/// The same six fields describe the room itself through CloudRenderResult and each column through
/// zhuZiTiJiaoXianAndDingXians.
/// </summary>
public class CloudRenderTiJiaoXianAndDingXianDto
{
    public int TiJiaoXianTextureID;
    public double TiJiaoXianHeight;
    public List<CloudRenderPointDto> TiJiaoXianPoints;
    public int DingXianTextureID;
    public double DingXianHeight;
    public List<CloudRenderPointDto> DingXianPoints;
}
#endregion
