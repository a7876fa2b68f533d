using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 界面对方案的操作：离开设计、保存、房间修改、截图、报价、云渲染与智能设计。
/// </summary>
public class CUserInterface : MonoBehaviour
{
    public static CUserInterface userInterface;

    private Coroutine aiRoomCoroutine;

    void Awake()
    {
        userInterface = this;
    }

    /// <summary>离开 3D 回到首页：告诉外部应用（带退出标记），删掉临时方案文件，载入个人场景。</summary>
    public void fnClickHomepageLeave3D()
    {
        UnityToPC.unityToPC.Send("ClickHomepageLeave3D", PCController.backExitDesign ? "1" : "0");
        UIBaseManger.GetWindow<LeftMenuManger>().LoadScene();
        SceneManager.LoadScene("Scene_Personal");
    }

    /// <summary>
    /// 保存：方案先写入本地临时文件；isShowSavePanel 为 1 时打开客户保存面板（在那里存到服务器）。
    /// </summary>
    public void fnModifySaveDataBase(string json)
    {
        SaveDataBaseDto order = JsonMapper.ToObject<SaveDataBaseDto>(json);
        string design = JsonMapper.ToJson(ShareMethods.currentProgramData);
        File.WriteAllText(PCController.pcController.pcTemporaryPath, design, Encoding.UTF8);
        if (order.isShowSavePanel == 1)
        {
            UIBaseManger.GetWindow<SaveClientSolutionPanel>().Open(design);
        }
    }

    /// <summary>房间修改（sure_ChangeRoom：名称、风格、功能、高度）或删除（delete_Room）。</summary>
    public void fnModify2DWall(string json)
    {
        ChangeType change = JsonMapper.ToObject<ChangeType>(json);
        RoomDto room = ShareMethods.GetRoomDtoDataByGUID(change.paramsAry.gUID);
        if (room == null)
        {
            return;
        }
        if (change.methodType == "sure_ChangeRoom")
        {
            room.RoomName = change.paramsAry.RoomName;
            room.roomStyleID = change.paramsAry.roomStyleID;
            room.romeTypeCode = change.paramsAry.romeTypeCode;
            room.RoomHeight = change.paramsAry.height;
        }
        else if (change.methodType == "delete_Room")
        {
            room.DeleteStatus = (int)EBoolean.True;
        }
    }

    /// <summary>3D 相机拍一张效果图，存到本地，加入方案的图片。</summary>
    public void fnProCaptureEffectPicture(string info)
    {
        Camera camera = GlobalObject.camera3D;
        RenderTexture target = camera.targetTexture;
        RenderTexture picture = new RenderTexture(Screen.width, Screen.height, 24);
        camera.targetTexture = picture;
        camera.Render();
        camera.targetTexture = target;
        Texture2D tex = new Texture2D(picture.width, picture.height);

        string guid = Guid.NewGuid().ToString();
        string path = Path.Combine(Application.persistentDataPath, "EffectPictures", guid + ".png");
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, tex.EncodeToPNG());
        string url = new Uri(path).AbsoluteUri;
        ShareMethods.currentProgramData.solutionTextures.Add(new SolutionTextureDto
        {
            gUID = guid, RoomGUID = ShareMethods.currentClickRoomGUID, ImageUrl = url, SmallImageUrl = url
        });
        PCController.pcController.showAlertMessage("效果图已保存到图库", 3f);
    }

    /// <summary>报价：方案中的产品按产品与价格合并，给出数量与价格，交给外部应用。</summary>
    public void fnGetPrintData()
    {
        List<PrintProductData> list = new List<PrintProductData>();
        foreach (RoomProductDto product in ShareMethods.currentProgramData.ProductList)
        {
            if (product == null || product.DeleteStatus == (int)EBoolean.True)
            {
                continue;
            }
            PrintProductData item = list.Find(p => p.ProductID == product.ProductID && p.PriceID == product.PriceID);
            if (item == null)
            {
                item = new PrintProductData { ProductID = product.ProductID, ProductName = product.ProductName, PriceID = product.PriceID, Price = product.Price };
                list.Add(item);
            }
            item.Count++;
            item.TotalPrice = item.Price * item.Count;
        }
        UnityToPC.unityToPC.Send("PrintData", JsonMapper.ToJson(list));
    }

    #region 云渲染
    /// <summary>"1" 进入云渲染准备，"0" 退出。</summary>
    public void fnSetCloudRenderStatus(string status)
    {
        CHouse3D.cHouse3D.SetCurCloudRenderStatus(status);
    }

    /// <summary>生成云渲染数据（户型优化为全屋），结果在 UnityToPC.RenderResultJson。</summary>
    public void fnGetCloudRenderJSON()
    {
        if (DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode)
        {
            CHouse3D.cHouse3D.showCeilingObject(true);
            CHouse3D.cHouse3D.CreateHomeModeCloudrenderResult();
        }
        else
        {
            CHouse3D.cHouse3D.CreateCloudRenderResult();
        }
    }

    /// <summary>渲染（AddScreenshotRelationship 的 JSON）加入方案的图片。</summary>
    public void fnAddCloudRenderToPhotoList(string json)
    {
        SolutionTextureDto picture = JsonMapper.ToObject<SolutionTextureDto>(json);
        if (string.IsNullOrEmpty(picture.RoomGUID))
        {
            picture.RoomGUID = ShareMethods.currentClickRoomGUID;
        }
        ShareMethods.currentProgramData.solutionTextures.Add(picture);
    }

    /// <summary>
    /// StartRenderPanel 的开始：生成请求、提交服务器，渲染加入图片并轮询进度。
    /// </summary>
    public void fnStartCloudRender()
    {
        StartRenderPanel panel = UIBaseManger.GetWindow<StartRenderPanel>();
        int imageType = panel.imageType;
        CHouse3D.cHouse3D.CreateCloudRenderResult();

        SubmitRenderRequestData data = new SubmitRenderRequestData();
        data.CustomerID = ZFTools.GetCustomerID();
        data.ExportImageType = imageType;
        data.InputJson = UnityToPC.unityToPC.RenderResultJson;
        data.RoomGUID = ShareMethods.currentClickRoomGUID;
        data.SolutionGUID = ShareMethods.currentProgramData.gUID;
        PCController.pcController.personSubmitRender(data, (state, result) =>
        {
            if (!result.IsOperationSuccess)
            {
                PCController.pcController.showAlertMessage(result.ErrorMessage, 3f);
                return;
            }
            AddScreenshotRelationship render = new AddScreenshotRelationship();
            render.gUID = Guid.NewGuid().ToString();
            render.Type = imageType;
            render.CloudRenderID = result.Result.RenderTaskID;
            fnAddCloudRenderToPhotoList(JsonMapper.ToJson(render));
            panel.tempGUID = render.gUID;
            panel.starGetRenderingStatus(render.CloudRenderID, render.CloudRenderProgress);
        });
        AlertGlobalTipPanel.Instance.ShowTipsMessgae("开始渲染...", 5);
    }
    #endregion

    #region 智能设计
    /// <summary>智能设计：每帧一个房间，填上所选风格与按房间名称得出的功能。</summary>
    public void fnStartAiRoom(string styleName)
    {
        fnCancelAiRoom();
        aiRoomCoroutine = StartCoroutine(AiRoom(RoomStyleAndType.Instance.FindRStyleCodeByName(styleName)));
    }

    private IEnumerator AiRoom(int styleID)
    {
        foreach (RoomDto room in ShareMethods.currentProgramData.RoomList)
        {
            if (room == null || room.DeleteStatus == (int)EBoolean.True)
            {
                continue;
            }
            room.roomStyleID = styleID;
            room.romeTypeCode = RoomStyleAndType.Instance.FindRTypeCodeByName(room.RoomName);
            yield return null;
        }
        aiRoomCoroutine = null;
        AiRoomCancelPanel.Instance.Close();
        PCController.pcController.showAlertMessage("智能设计完成", 3f);
    }

    /// <summary>停止正在进行的智能设计。</summary>
    public void fnCancelAiRoom()
    {
        if (aiRoomCoroutine != null)
        {
            StopCoroutine(aiRoomCoroutine);
            aiRoomCoroutine = null;
        }
    }
    #endregion
}

/// <summary>报价单的一行。</summary>
public class PrintProductData
{
    public int ProductID;
    public string ProductName;
    public int PriceID;
    public double Price;
    public int Count;
    public double TotalPrice;
}
