using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// What the UI does to the open design: leaving it, saving, room changes, captures, the quotation,
/// cloud rendering and smart design.
/// </summary>
public class CUserInterface : MonoBehaviour
{
    public static CUserInterface userInterface;

    private Coroutine aiRoomCoroutine;

    void Awake()
    {
        userInterface = this;
    }

    /// <summary>
    /// Leaves the design for the home page: tells the outer app (with the exit flag), deletes the
    /// temporary design file and loads the personal scene.
    /// </summary>
    public void fnClickHomepageLeave3D()
    {
        UnityToPC.unityToPC.Send("ClickHomepageLeave3D", PCController.backExitDesign ? "1" : "0");
        UIBaseManger.GetWindow<LeftMenuManger>().LoadScene();
        SceneManager.LoadScene("Scene_Personal");
    }

    /// <summary>
    /// Saves the design to the temporary file first; isShowSavePanel 1 opens the client save panel,
    /// which saves it to the server.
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

    /// <summary>Changes a room (sure_ChangeRoom: name, style, function, height) or deletes it (delete_Room).</summary>
    public void fnModify2DWall(string json)
    {
        ChangeType change = JsonMapper.ToObject<ChangeType>(json);
        RoomDto room = ShareMethods.GetRoomDtoDataByGUID(change.paramsAry.gUID);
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

    /// <summary>Takes an effect picture with the 3D camera, saves it and adds it to the design's pictures.</summary>
    public void fnProCaptureEffectPicture(string info)
    {
        Camera camera = GlobalObject.camera3D;
        RenderTexture target = camera.targetTexture;
        RenderTexture picture = new RenderTexture(Screen.width, Screen.height, 24);
        camera.targetTexture = picture;
        camera.Render();
        camera.targetTexture = target;
        Texture2D tex = new Texture2D(picture.width, picture.height);
        RenderTexture.active = picture;
        tex.ReadPixels(new Rect(0, 0, picture.width, picture.height), 0, 0);
        tex.Apply();
        RenderTexture.active = null;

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

    /// <summary>
    /// The quotation: the design's products, one row per product and price with count and total,
    /// handed to the outer app.
    /// </summary>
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
    /// <summary>"1" gets the scene ready for a cloud render, "0" ends that.</summary>
    public void fnSetCloudRenderStatus(string status)
    {
        CHouse3D.cHouse3D.SetCurCloudRenderStatus(status);
    }

    /// <summary>Builds the cloud-render request (the whole home in HomeMode) into UnityToPC.RenderResultJson.</summary>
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

    /// <summary>Adds a render (AddScreenshotRelationship JSON) of the picked rooms to the design's pictures.</summary>
    public void fnAddCloudRenderToPhotoList(string json)
    {
        SolutionTextureDto picture = JsonMapper.ToObject<SolutionTextureDto>(json);
        picture.RoomGUID = ShareMethods.currentClickRoomGUID;
        ShareMethods.currentProgramData.solutionTextures.Add(picture);
    }

    /// <summary>
    /// StartRenderPanel's start: builds the request and submits it; the render joins the pictures
    /// and its progress is polled.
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
    /// <summary>
    /// Smart design: one room a frame gets the chosen style and the function its name gives.
    /// </summary>
    public void fnStartAiRoom(string styleName)
    {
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
        AiRoomCancelPanel.Instance.Close();
        PCController.pcController.showAlertMessage("智能设计完成", 3f);
    }

    public void fnCancelAiRoom()
    {
        StopCoroutine(aiRoomCoroutine);
    }
    #endregion
}

/// <summary>A row of the quotation.</summary>
public class PrintProductData
{
    public int ProductID;
    public string ProductName;
    public int PriceID;
    public double Price;
    public int Count;
    public double TotalPrice;
}
