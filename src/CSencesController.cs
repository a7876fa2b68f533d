using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// Scene control: the 2D/3D switch lock, the add-group mode, cloud panoramas and panorama renders,
/// and messages for the outer app.
/// </summary>
public class CSencesController : MonoBehaviour
{
    public static CSencesController Instance;

    /// <summary>Switching between 2D and 3D is locked while a panorama is open.</summary>
    public bool IsLock2Dand3D;
    /// <summary>The add-group mode: the products picked in it (GUIDs) become one group when it is confirmed.</summary>
    public bool isAddGroup;
    public List<string> addGroupProductGUIDs = new List<string>();
    /// <summary>The groups made: group GUID → product GUIDs.</summary>
    public Dictionary<string, List<string>> productGroups = new Dictionary<string, List<string>>();

    void Awake()
    {
        Instance = this;
    }

    /// <summary>"0" enters the add-group mode (opening CombinePanel), "1" leaves it; either drops the picks.</summary>
    public void fnOpenOrCloseAddGroup(string state)
    {
        isAddGroup = state == "0";
        addGroupProductGUIDs.Clear();
        if (isAddGroup)
        {
            UIBaseManger.GetWindow<CombinePanel>().Open(string.Empty);
        }
    }

    /// <summary>The outer app's pick of a product in the add-group mode.</summary>
    public void fnSelectGroupProduct(string productGUID)
    {
        if (isAddGroup && !addGroupProductGUIDs.Contains(productGUID))
        {
            addGroupProductGUIDs.Add(productGUID);
        }
    }

    /// <summary>Makes the picked products a new group, then leaves the add-group mode.</summary>
    public void fnAddGroupOK(string groupGUID)
    {
        if (addGroupProductGUIDs.Count > 0)
        {
            productGroups[System.Guid.NewGuid().ToString()] = new List<string>(addGroupProductGUIDs);
        }
        fnOpenOrCloseAddGroup("1");
    }

    /// <summary>"1_&lt;url&gt;_&lt;solution&gt;" opens a cloud panorama, "0_&lt;url&gt;_0" closes it.</summary>
    public void fnCheckCloudPanorama(string info)
    {
        CHouse3D.cHouse3D.checkCloudPanorama(info);
    }

    /// <summary>"1" readies a panorama render with the panorama camera on; "0" ends that.</summary>
    public void fnSetCurCloudPanorama(string status)
    {
        CHouse3D.cHouse3D.isSetQuanJingCamera = status == "1";
        GlobalObject.quanJingXiangJi.SetActive(status == "1");
        CHouse3D.cHouse3D.SetCurCloudRenderStatus(status);
    }

    /// <summary>Hands the finished cloud-render request to the outer app.</summary>
    public void fnCreateCloudRenderResultEndSendMessage(string json)
    {
        UnityToPC.unityToPC.RenderResultJson = json;
    }

    public void fnNewAlertCommonToast3DToIOS(string message, int type)
    {
        UnityToPC.unityToPC.Send("AlertCommonToast3DToIOS", JsonMapper.ToJson(new ToastMessage { message = message, type = type }));
    }

    /// <summary>Tells the outer app that the panorama shows on the sphere.</summary>
    public void panoImgDisplayEnd()
    {
        UnityToPC.unityToPC.Send("panoImgDisplayEnd", CHouse3D.cHouse3D.curPanoramaURL);
    }

    /// <summary>The texture the design gives a product (a moulding, say), or 0 when it places none.</summary>
    public int fnGetTextureIDByProductID(string productID)
    {
        RoomProductDto product = ShareMethods.currentProgramData.ProductList.Find(p => p != null && p.ProductID.ToString() == productID);
        return product != null ? product.TextureID : 0;
    }
}

/// <summary>A toast for the outer app.</summary>
public class ToastMessage
{
    public string message;
    public int type;
}
