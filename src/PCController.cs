using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LitJson;
using UnityEngine;

/// <summary>
/// The link to the backend and the flags the panels share. Every person… call POSTs its request as
/// JSON to &lt;ServerUrl&gt;/&lt;method name&gt; and hands the parsed answer to its callback; state is false
/// (with the error in ErrorMessage) when the request did not get through.
/// </summary>
public class PCController : MonoBehaviour
{
    public static PCController pcController;

    public static Color textGreenColor = new Color(38 / 255f, 180 / 255f, 120 / 255f);
    /// <summary>Set by the back button before the design is left.</summary>
    public static bool backExitDesign;
    public static bool isDesignBtnClick;
    public static bool isNewBuildBtnClick;
    public static string effectName;
    /// <summary>1 when the save was asked for from the menu, 0 when it comes with leaving the design.</summary>
    public static int saveStatus;
    /// <summary>Index of the design's range type (the save panel hides that toggle).</summary>
    public static int CurrentRangeType;

    /// <summary>Working copy of the opened design; deleted when the scene is left.</summary>
    public string pcTemporaryPath;

    static SettingsData settings;

    /// <summary>Resources/settings.json; env SERVER_URL overrides ServerUrl.</summary>
    public static SettingsData Settings
    {
        get
        {
            if (settings == null)
            {
                settings = JsonMapper.ToObject<SettingsData>(Resources.Load<TextAsset>("settings").text);
                string url = Environment.GetEnvironmentVariable("SERVER_URL");
                if (!string.IsNullOrEmpty(url))
                {
                    settings.ServerUrl = url;
                }
            }
            return settings;
        }
    }

    public static AppMode appMode
    {
        get { return (AppMode)Enum.Parse(typeof(AppMode), Settings.AppMode); }
    }

    /// <summary>本地菜单缓存</summary>
    public static string clientMenuPath
    {
        get { return Path.Combine(Application.persistentDataPath, "ClientMenu.txt"); }
    }

    void Awake()
    {
        pcController = this;
        pcTemporaryPath = Path.Combine(Application.persistentDataPath, "Temporary.json");
    }

    public void showAlertMessage(string message, float time)
    {
        AlertGlobalTipPanel.Instance.ShowTipsMessgae(message, time);
    }

    #region 服务器请求
    void Post<T>(string method, object request, Action<bool, T> callback) where T : ResponseData, new()
    {
        StartCoroutine(PostRoutine(method, request, callback));
    }

    IEnumerator PostRoutine<T>(string method, object request, Action<bool, T> callback) where T : ResponseData, new()
    {
        byte[] body = Encoding.UTF8.GetBytes(JsonMapper.ToJson(request));
        Dictionary<string, string> headers = new Dictionary<string, string> { { "Content-Type", "application/json" } };
        WWW www = new WWW(Settings.ServerUrl.TrimEnd('/') + "/" + method, body, headers);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log(method + " error: " + www.error);
            callback(false, new T { IsOperationSuccess = false, ErrorMessage = "网络请求失败：" + www.error });
            yield break;
        }
        callback(true, JsonMapper.ToObject<T>(www.text));
    }

    public void personGetClientMenuMataData(int customerID, Action<bool, GetClientMeunMateResponseData> callback)
    {
        Post("personGetClientMenuMataData", new CustomerRequestData { CustomerID = customerID }, callback);
    }

    public void personGetProducts(GetProductsRequestData data, Action<bool, GetProductDetailsResponseData> callback)
    {
        Post("personGetProducts", data, callback);
    }

    public void personGetCustomerMiniProducts(GetCustomerMiniProductsRequestData data, Action<bool, GetProductDetailsResponseData> callback)
    {
        Post("personGetCustomerMiniProducts", data, callback);
    }

    public void personFavriouAllGroups(int pageIndex, Action<bool, GetFavoriteGroupsReponseResultData> callback)
    {
        Post("personFavriouAllGroups", new PageRequestData { CustomerID = Settings.CustomerID, PageIndex = pageIndex, PageSize = 10 }, callback);
    }

    public void personGroupsDetail(string guid, Action<bool, FavrioutGroupsDetailReponseData> callback)
    {
        Post("personGroupsDetail", new GroupDetailRequestData { CustomerID = Settings.CustomerID, GUID = guid }, callback);
    }

    public void personGetRenderCoin(int customerID, Action<bool, GetRenderCoinReponseData> callback)
    {
        Post("personGetRenderCoin", new CustomerRequestData { CustomerID = customerID }, callback);
    }

    public void personnGetRenderType(int customerID, Action<bool, GetRenderFeeReponseResultData> callback)
    {
        Post("personnGetRenderType", new CustomerRequestData { CustomerID = customerID }, callback);
    }

    public void personGetVipStatus(int customerID, Action<bool, GetVipReponseData> callback)
    {
        Post("personGetVipStatus", new CustomerRequestData { CustomerID = customerID }, callback);
    }

    public void personSubmitRender(SubmitRenderRequestData data, Action<bool, SubmitRenderReponseResultData> callback)
    {
        Post("personSubmitRender", data, callback);
    }

    public void personGetRenderingStatus(int renderTaskID, Action<bool, GetRenderStatusReponseResultData> callback)
    {
        Post("personGetRenderingStatus", new RenderStatusRequestData { CustomerID = Settings.CustomerID, RenderTaskID = renderTaskID }, callback);
    }

    public void personRenderHousePanorama(RenderHousePanoramaRequestData data, Action<bool, RenderHousePanoramaReponseData> callback)
    {
        Post("personRenderHousePanorama", data, callback);
    }

    public void personGetClients(int customerID, Action<bool, GetClientsReponseResultData> callback)
    {
        Post("personGetClients", new CustomerRequestData { CustomerID = customerID }, callback);
    }

    public void personCreateCustomer(int customerID, ClientData client, Action<bool, CreateCustomResponseData> callback)
    {
        Post("personCreateCustomer", new CreateCustomerRequestData { CustomerID = customerID, Client = client }, callback);
    }

    public void personGetSolutionDetail(int solutionID, Action<bool, GetHouseLayoutSolutionDetailReponseResultData> callback)
    {
        Post("personGetSolutionDetail", new SolutionDetailRequestData { CustomerID = Settings.CustomerID, SolutionID = solutionID }, callback);
    }

    public void personSetSolutionFavorite(string solutionGUID, bool isFavorite, Action<bool, ResponseData> callback)
    {
        Post("personSetSolutionFavorite", new SolutionFavoriteRequestData { CustomerID = Settings.CustomerID, SolutionGUID = solutionGUID, IsFavorite = isFavorite }, callback);
    }

    /// <summary>
    /// Saves the design with its client. The server keeps both and answers the design's ID and
    /// GUID, which the open design takes over.
    /// </summary>
    public void saveHouseLayoutSolution(HouseLayoutSolutionDto dto, ClientsResponseData client)
    {
        SaveHouseLayoutSolutionRequestData data = new SaveHouseLayoutSolutionRequestData { CustomerID = Settings.CustomerID, Solution = dto, Client = client };
        Post<SaveHouseLayoutSolutionReponseResultData>("saveHouseLayoutSolution", data, (state, result) =>
        {
            LoadingPanel.loadingPanel.closeLoading();
            if (result.IsOperationSuccess)
            {
                ShareMethods.currentProgramData.id = result.Result.ID;
                ShareMethods.currentProgramData.gUID = result.Result.GUID;
                UIBaseManger.GetWindow<SaveClientSolutionPanel>().Close();
                showAlertMessage("保存成功", 3f);
            }
            else
            {
                showAlertMessage(result.ErrorMessage, 3f);
            }
        });
    }
    #endregion

    /// <summary>
    /// Makes a solution from the server the open design. stateID 0 edits it, 1 saves it as a new
    /// design (no ID, a new GUID). An Accurate design is also put into the drawing engine.
    /// </summary>
    public void OpenExistingDesign(GetHouseLayoutSolutionDetailReponseData detail, int solutionID, int stateID)
    {
        string json = JsonMapper.ToJson(detail.Solution);
        HouseLayoutSolutionDto dto = JsonMapper.ToObject<HouseLayoutSolutionDto>(json);
        dto.id = solutionID;
        if (stateID == 1)
        {
            dto.id = 0;
            dto.gUID = Guid.NewGuid().ToString();
        }
        ShareMethods.currentProgramData = dto;
        CHouse3D.cHouse3D.Create3DHouse();
        File.WriteAllText(pcTemporaryPath, JsonMapper.ToJson(dto), Encoding.UTF8);
        if (dto.ProviderVersion == (int)ProviderVersion.Accurate)
        {
            AccurateDrawCreateGObj.current.FillDrawingEnginee(dto);
        }
        // The detail page is left for the design.
        ViewSolutionsDetailsPanel details = FindObjectOfType<ViewSolutionsDetailsPanel>();
        if (details != null)
        {
            details.Close();
        }
    }
}

/// <summary>Resources/settings.json. AppMode is "Normal" or "HomeMode".</summary>
public class SettingsData
{
    public string ServerUrl;
    public int CustomerID;
    public string AppMode;
}
