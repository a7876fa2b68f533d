using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// 场景控制：2D/3D 切换锁，组合（成组）模式，云全景与全景渲染，交给外部应用的消息。
/// </summary>
public class CSencesController : MonoBehaviour
{
    public static CSencesController Instance;

    /// <summary>打开全景时锁住 2D/3D 切换。</summary>
    public bool IsLock2Dand3D;
    /// <summary>组合模式：选中的产品（GUID）在确定时成为一组。</summary>
    public bool isAddGroup;
    public List<string> addGroupProductGUIDs = new List<string>();
    /// <summary>已建的组：组 GUID → 产品 GUID。</summary>
    public Dictionary<string, List<string>> productGroups = new Dictionary<string, List<string>>();

    void Awake()
    {
        Instance = this;
    }

    /// <summary>"0" 进入组合模式（打开 CombinePanel），"1" 退出并清空所选。</summary>
    public void fnOpenOrCloseAddGroup(string state)
    {
        isAddGroup = state == "0";
        addGroupProductGUIDs.Clear();
        if (isAddGroup)
        {
            UIBaseManger.GetWindow<CombinePanel>().Open(string.Empty);
        }
    }

    /// <summary>组合模式中点选一个产品。</summary>
    public void fnSelectGroupProduct(string productGUID)
    {
        if (isAddGroup && !addGroupProductGUIDs.Contains(productGUID))
        {
            addGroupProductGUIDs.Add(productGUID);
        }
    }

    /// <summary>所选产品成组（groupGUID 为空时新建一组，否则加入该组），然后退出组合模式。</summary>
    public void fnAddGroupOK(string groupGUID)
    {
        if (addGroupProductGUIDs.Count > 0)
        {
            if (string.IsNullOrEmpty(groupGUID))
            {
                groupGUID = System.Guid.NewGuid().ToString();
            }
            if (!productGroups.ContainsKey(groupGUID))
            {
                productGroups[groupGUID] = new List<string>();
            }
            productGroups[groupGUID].AddRange(addGroupProductGUIDs);
        }
        fnOpenOrCloseAddGroup("1");
    }

    /// <summary>"1_&lt;url&gt;_&lt;方案&gt;" 打开云全景，"0_&lt;url&gt;_0" 关闭。</summary>
    public void fnCheckCloudPanorama(string info)
    {
        CHouse3D.cHouse3D.checkCloudPanorama(info);
    }

    /// <summary>"1" 全景渲染：打开全景相机并进入云渲染准备；"0" 退出。</summary>
    public void fnSetCurCloudPanorama(string status)
    {
        CHouse3D.cHouse3D.isSetQuanJingCamera = status == "1";
        GlobalObject.quanJingXiangJi.SetActive(status == "1");
        CHouse3D.cHouse3D.SetCurCloudRenderStatus(status);
    }

    /// <summary>云渲染数据生成完毕，交给外部应用。</summary>
    public void fnCreateCloudRenderResultEndSendMessage(string json)
    {
        UnityToPC.unityToPC.RenderResultJson = json;
    }

    public void fnNewAlertCommonToast3DToIOS(string message, int type)
    {
        UnityToPC.unityToPC.Send("AlertCommonToast3DToIOS", JsonMapper.ToJson(new ToastMessage { message = message, type = type }));
    }

    /// <summary>全景图已显示在球上。</summary>
    public void panoImgDisplayEnd()
    {
        UnityToPC.unityToPC.Send("panoImgDisplayEnd", CHouse3D.cHouse3D.curPanoramaURL);
    }

    /// <summary>线条等产品的贴图：方案中该产品所用的贴图，没有则为 0。</summary>
    public int fnGetTextureIDByProductID(string productID)
    {
        RoomProductDto product = ShareMethods.currentProgramData.ProductList.Find(p => p != null && p.ProductID.ToString() == productID);
        return product != null ? product.TextureID : 0;
    }
}

/// <summary>交给外部应用的提示。</summary>
public class ToastMessage
{
    public string message;
    public int type;
}
