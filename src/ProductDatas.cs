/*
 * Plain data classes for the requests and answers of the catalogue menu, the product search and
 * the favourite sets. Every answer type derives from ResponseData, so each Result travels with
 * IsOperationSuccess and ErrorMessage. GetCustomerMiniProductsRequestData and
 * GroupDetailRequestData inherit CustomerID, with paging for the former, while
 * GetProductsRequestData repeats CustomerID, PageIndex and PageSize itself. Menu items nest
 * through SubMenus, a product page pairs a RecordCount with one page of products, and a set's
 * detail extends its summary with the products it places.
 */
using System.Collections.Generic;

/// <summary>Fields every server answer carries.</summary>
public class ResponseData
{
    public bool IsOperationSuccess;
    public string ErrorMessage;
}

/// <summary>
/// Base of the requests that only need to name the customer; PageRequestData adds paging on top of
/// it.
/// </summary>
public class CustomerRequestData
{
    public int CustomerID;
}

public class PageRequestData : CustomerRequestData
{
    public int PageIndex;
    public int PageSize;
}

#region 菜单
/// <summary>
/// One catalogue menu item. Level is the column index (0..2); Scope 0 = 3D only, 1 = 2D only,
/// 2 = both, 3 = never shown; ProcessType 1 = has SubMenus; TitleDisplayType 1 = image title.
/// </summary>
public class ClientMeunData
{
    public int ID;
    public string Title;
    public int Level;
    public int Scope;
    public int ProcessType;
    public int TitleDisplayType;
    public string TitleImageUrl;
    public string TitleSelectedImageUrl;
    /// <summary>
    /// Each entry sits one Level deeper than this item, so the three columns form a tree of depth
    /// three.
    /// </summary>
    public List<ClientMeunData> SubMenus;
    public ClientMeunFilterData Filters;
}

public class ClientMeunFilterData
{
    public List<string> Materials;
    public List<string> Styles;
    public List<ClientMeunFilterProductExtraData> ProductExtraData;
}

public class ClientMeunFilterProductExtraData
{
    public int ConfID;
    public string ConfDescription;
    public string Value;
}

public class GetClientMeunMateResponseData : ResponseData
{
    public List<ClientMeunData> Result;
}
#endregion

#region 产品
/// <summary>Extra-value filter: products whose extra config ExtraConfID holds one of Values.</summary>
public class ExtraValue
{
    public int ExtraConfID;
    public string[] Values;
}

public class GetProductsRequestData
{
    public int CustomerID;
    public bool IsProductPortal;
    public int PurposeType;
    public double FromPrice;
    public double ToPrice;
    public string SearchKey;
    /// <summary>
    /// Spelled Meterial, while ProductData says Material; ProdutExtraValues and
    /// IsOlnyCustomerFavorite below are spelled as they are too. These spellings are the keys a
    /// serialized request carries, so leave them as written.
    /// </summary>
    public string Meterial;
    public string Style;
    /// <summary>
    /// Each entry narrows the search by one extra config, so a product must satisfy every entry in
    /// the list.
    /// </summary>
    public List<ExtraValue> ProdutExtraValues;
    public int PageIndex;
    public int PageSize;
    public int OrderByType;
    public bool isShowIn3D;
    public bool IsOlnyCustomerFavorite;
    /// <summary>
    /// Nullable so that a search can leave the menu unset, which is different from asking for menu
    /// 0.
    /// </summary>
    public int? ClientMenuID;
    public bool IsDescending;
}

/// <summary>
/// Adds nothing to PageRequestData; it exists so that this request has its own type.
/// </summary>
public class GetCustomerMiniProductsRequestData : PageRequestData
{
}

public class ProductData
{
    public int ID;
    public string Name;
    public string ButtonImageUrl;
    public string SmallImageURL;
    public int ProductCompanyID;
    public string CompanyName;
    public string Material;
    public string Style;
    public double Price;
    public bool IsMiniVersion;
    public bool CanShow;
}

public class ProductPageData
{
    public int RecordCount;
    public List<ProductData> Products;
}

public class GetProductDetailsResponseData : ResponseData
{
    public ProductPageData Result;
}
#endregion

#region 收藏套装
public class FavoriteGroupData
{
    public string GUID;
    public string Name;
    public string ImageUrl;
}

public class FavoriteGroupsPageData
{
    public int RecordCount;
    /// <summary>
    /// The key is spelled FavoriateGroups; keep the spelling so it matches the answer.
    /// </summary>
    public List<FavoriteGroupData> FavoriateGroups;
}

public class GetFavoriteGroupsReponseResultData : ResponseData
{
    public FavoriteGroupsPageData Result;
}

public class GroupDetailRequestData : CustomerRequestData
{
    public string GUID;
}

/// <summary>A product of a set, placed relative to the set's origin (millimetres, degrees).</summary>
public class FavoriteGroupProductData
{
    public int ProductID;
    public string Name;
    public double X;
    public double Y;
    public double Z;
    public double RotationY;
}

/// <summary>
/// Extends the summary type, so one detail answer also carries the set's GUID, Name and ImageUrl.
/// </summary>
public class FavoriteGroupDetailData : FavoriteGroupData
{
    public List<FavoriteGroupProductData> Products;
}

public class FavrioutGroupsDetailReponseData : ResponseData
{
    public FavoriteGroupDetailData Result;
}
#endregion
