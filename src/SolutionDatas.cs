using System.Collections.Generic;
using LitJson;

#region 方案（设计）
/// <summary>
/// A design. Plan coordinates are X and Y (Y is the plan's depth, Z in the 3D scene); every length
/// and height is in millimetres.
/// </summary>
public class HouseLayoutSolutionDto
{
    public int id;
    public string gUID;
    public string name;
    public int ProviderVersion;
    public HouseSolutionAreaDto houseSolutionArea;
    public List<RoomDto> RoomList;
    public List<RoomWallDto> WallList;
    public List<RoomProductDto> ProductList;
    public List<SolutionTextureDto> solutionTextures;
    public List<TextureChangeColorDto> textureChangeColors;
}

/// <summary>Where the house is; also the solution detail's SolutionArea.</summary>
public class HouseSolutionAreaDto
{
    public string Province;
    public string City;
    public string County;
    public string CommunityName;
    public string HouseType;
}

public class RoomPointDto
{
    public double X;
    public double Y;
}

public class RoomDto
{
    public string gUID;
    public string RoomName;
    public int roomStyleID;
    public int romeTypeCode;
    public double RoomHeight;
    public int DeleteStatus;
    /// <summary>Walls in the order they go round the room.</summary>
    public List<string> WallGUIDList;
    /// <summary>Floor outline, one point per corner, in the same order as the walls.</summary>
    public List<RoomPointDto> PointList;
    public int FloorTextureID;
    public int CeilTextureID;
    /// <summary>波打线 (floor border) product ID, "0" or empty for none, and its width.</summary>
    public string BoDaXianID;
    public double BoDaXianWidth;
    public List<RoomMarkDto> FloorMarkList;
}

/// <summary>A floor mark (platform, AC box, outlet ...): centre, size, type as CreateCADResult codes it.</summary>
public class RoomMarkDto
{
    public string gUID;
    public int MarkType;
    public double X;
    public double Y;
    public double Length;
    public double Width;
    public double Height;
}

public class RoomWallDto
{
    public string gUID;
    public int DeleteStatus;
    public double BeginX;
    public double BeginY;
    public double EndX;
    public double EndY;
    public double Height;
    public double Thickness;
    /// <summary>Rooms on the A face and the B face of the wall (empty when none). In an Accurate design
    /// each room lists its own face of a shared wall, so the B room is empty.</summary>
    public string WallMeshARoomGUID;
    public string WallMeshBRoomGUID;
    public int WallMeshATextureID;
    public int WallMeshBTextureID;
    public string WallMeshATiJiaoXianID;
    /// <summary>The faces' line heights are in render units (mm / exceptNum), as the request sends them.</summary>
    public double WallMeshATiJiaoXianHeight;
    public string WallMeshADingXianID;
    public double WallMeshADingXianHeight;
    public string WallMeshBTiJiaoXianID;
    public double WallMeshBTiJiaoXianHeight;
    public string WallMeshBDingXianID;
    public double WallMeshBDingXianHeight;
    public List<RoomWallHoleDto> WallHoleList;
}

/// <summary>A door or window in a wall; Offset is the distance along the wall from its begin point to the hole's near edge.</summary>
public class RoomWallHoleDto
{
    public string gUID;
    public int DeleteStatus;
    /// <summary>0 door, 1 window, 2 opening.</summary>
    public int HoleType;
    public int ProductID;
    public double Offset;
    public double Width;
    public double Height;
    public double GroundHeight;
}

/// <summary>A placed product. ProductType: 0 furniture, 1 light, 2 column (柱子, with its lines).</summary>
public class RoomProductDto
{
    public string gUID;
    public string RoomGUID;
    public int ProductID;
    public string ProductName;
    public int PriceID;
    public double Price;
    public int ProductType;
    public int DeleteStatus;
    public int TextureID;
    public double X;
    public double Y;
    public double Z;
    public double RotationY;
    public double Length;
    public double Width;
    public double Height;
    public List<SubTextureDto> SubTexList;
    public string zhuZiTiJiaoXianID;
    public double zhuZiTiJiaoXianHeight;
    public string zhuZiDingXianID;
    public double zhuZiDingXianHeight;
}

/// <summary>The texture put on one named part of a product.</summary>
public class SubTextureDto
{
    public string SubName;
    public int TextureID;
}

public class TextureChangeColorDto
{
    public int TextureID;
    public string Color;
}

/// <summary>A picture of the design (capture, render, panorama). Type as the render types: 3 is a panorama.</summary>
public class AddScreenshotRelationship
{
    public string gUID;
    public int Type;
    public int CloudRenderID;
    public int CloudRenderProgress;
    public string RoomGUID;
    public string ImageUrl;
    public string SmallImageUrl;
}

public class SolutionTextureDto : AddScreenshotRelationship
{
    public bool isMainPhoto;
}

/// <summary>Room edit message for fnModify2DWall: methodType "sure_ChangeRoom" or "delete_Room".</summary>
public class ChangeType
{
    public string methodType;
    public ChangeTypeParams paramsAry;
}

public class ChangeTypeParams
{
    public string gUID;
    public string RoomName;
    public int roomStyleID;
    public int romeTypeCode;
    public double RoomHeight;
    public double height;
}

/// <summary>Save order for fnModifySaveDataBase: save to the server, then show the client save panel.</summary>
public class SaveDataBaseDto
{
    public int isSaveServer;
    public int isShowSavePanel;

    public SaveDataBaseDto() { }

    public SaveDataBaseDto(int isSaveServer, int isShowSavePanel)
    {
        this.isSaveServer = isSaveServer;
        this.isShowSavePanel = isShowSavePanel;
    }

    public string toJsonStr()
    {
        return JsonMapper.ToJson(this);
    }
}
#endregion

#region 方案详情
public class BuildingImages
{
    public string GUID;
    public string RoomGUID;
    public int Type;
    public string ImageURL;
    public string SmallImageURL;
}

public class SolutionProductData
{
    public int ProductID;
    public int PriceID;
    public int Count;
    public ProductData Product;
}

public class SolutionSummaryItem
{
    public string SolutionGUID;
}

public class GetHouseLayoutSolutionDetailReponseData
{
    public int ID;
    public string GUID;
    public bool IsCustomerFavourite;
    public SolutionSummaryItem SummaryItem;
    public HouseSolutionAreaDto SolutionArea;
    public List<BuildingImages> Images;
    public List<SolutionProductData> Products;
    public HouseLayoutSolutionDto Solution;
}

public class SolutionDetailRequestData : CustomerRequestData
{
    public int SolutionID;
}

public class GetHouseLayoutSolutionDetailReponseResultData : ResponseData
{
    public GetHouseLayoutSolutionDetailReponseData Result;
}

public class SolutionFavoriteRequestData : CustomerRequestData
{
    public string SolutionGUID;
    public bool IsFavorite;
}
#endregion

#region 客户
public class ClientData
{
    public string GUID;
    public string Name;
    public string Category;
    public string PhoneNumber;
}

public class ClientsResponseData : ClientData
{
    public string ContactName;
    public string CreatedOn;
    public string UpdatedOn;
    public string HouseType;
    public string HouseAddress;
    public string ReminderTime;
    public string ReminderContent;
    public string Provience;
    public string City;
    public string Country;
}

public class GetClientsReponseResultData : ResponseData
{
    public List<ClientsResponseData> Result;
}

public class CreateCustomerRequestData : CustomerRequestData
{
    public ClientData Client;
}

public class CreateCustomResponseData : ResponseData
{
}

public class SaveHouseLayoutSolutionRequestData : CustomerRequestData
{
    public HouseLayoutSolutionDto Solution;
    public ClientsResponseData Client;
}

public class SavedSolutionData
{
    public int ID;
    public string GUID;
}

public class SaveHouseLayoutSolutionReponseResultData : ResponseData
{
    public SavedSolutionData Result;
}
#endregion
