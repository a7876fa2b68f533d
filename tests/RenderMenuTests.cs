/*
 * Covers the bottom-right 3D menu: which menu opens for the current view, cloud rendering, the
 * panorama link, capture and the quotation. Open3D opens a design, sets the shared is3D flag and
 * opens the menu. Request parses the last render JSON that UnityToPC holds, and LastPicture reads
 * the newest texture of the current design, so both are read only after a render or a capture.
 * Some tests edit currentProgramData directly and call fnGetCloudRenderJSON to check how
 * neighbouring rooms are found.
 */
using System;
using LitJson;
using UnityEngine;
using Xunit;

public class RenderMenuTests
{
    /// <summary>
    /// Two rooms that share a wall; each is used as the other's expected neighbour.
    /// </summary>
    const string Living = "3f6b2a10-7c1d-4e55-9a61-0b1c2d3e4f01", Bedroom = "3f6b2a10-7c1d-4e55-9a61-0b1c2d3e4f02";
    const string Menu = "Canvas/RightBottomPanel/";

    static Scene Open3D()
    {
        Scene scene = new Scene().OpenDesign();
        ShareMethods.is3D = true;
        scene.Do("click " + Menu + "menuBtn");
        return scene;
    }

    static CloudRenderResult Request()
    {
        return JsonMapper.ToObject<CloudRenderResult>(UnityToPC.unityToPC.RenderResultJson);
    }

    static SolutionTextureDto LastPicture()
    {
        var pictures = ShareMethods.currentProgramData.solutionTextures;
        // Throws if the design has no pictures.
        return pictures[pictures.Count - 1];
    }

    [Fact]
    public void MenuButtonShowsTheMenuOfTheViewAndATapHidesThe3DMenu()
    {
        Scene scene = new Scene();
        scene.Do("click " + Menu + "menuBtn");
        string menu = scene.Do("show Canvas/RightBottomPanel");
        Assert.Contains("menu2dPanel", menu);
        Assert.DoesNotContain("menu3dPanel", menu);
        ShareMethods.is3D = true;
        scene.Do("click " + Menu + "menuBtn");
        menu = scene.Do("show Canvas/RightBottomPanel");
        Assert.Contains("renderBtn", menu);
        Assert.DoesNotContain("menu2dPanel", menu);
        // A tap anywhere closes the 3D menu.
        scene.Do("tap");
        Assert.DoesNotContain("menu3dPanel", scene.Do("show Canvas/RightBottomPanel"));
    }

    [Fact]
    public void RenderBehindVipListsTypesRefusesCoinsAndSubmitsTheClickedRoom()
    {
        Scene scene = Open3D();
        // The clicked room decides which room the render request is for.
        ShareMethods.currentClickRoomGUID = Living;
        scene.Do("click " + Menu + "menu3dPanel/renderBtn");
        Assert.Contains("VIP", scene.Do("show Canvas/VipPanel"));
        ZFTools.IsVip = true;
        scene.Do("click " + Menu + "menu3dPanel/renderBtn");
        string types = scene.Do("show Canvas/RenderImageTypePanel");
        Assert.Contains("type \"800*600\"", types);
        Assert.Contains("coin \"免费\"", types);
        Assert.Contains("type \"2048*1536\"", types);
        Assert.Contains("coin \"20渲染币\"", types);
        scene.Do("click Canvas/RenderImageTypePanel/types/2");
        // Type 2 costs more coins than the account has and is refused; the free type 1 closes the
        // type panel and opens StartRenderPanel.
        Assert.Contains("渲染币不足，重新选择", scene.Do("show Canvas/AlertGlobalTipPanel"));
        scene.Do("click Canvas/RenderImageTypePanel/types/1");
        Assert.Contains("效果图渲染", scene.Do("show Canvas/StartRenderPanel"));
        Assert.Contains("is not active", scene.Do("show Canvas/RenderImageTypePanel"));
        scene.Do("click Canvas/StartRenderPanel/startBtn");

        CloudRenderResult request = Request();
        Assert.Equal(Living, request.RoomGUID);
        Assert.Equal(1, request.ExportImageType);
        Assert.Equal(4, request.Points.Count);
        Assert.Equal(5.0, request.Points[1].X, 3);
        Assert.Equal(5, request.Walls.Count);
        Assert.Equal(2, request.wallBorders.Count);
        Assert.All(request.wallBorders, b => Assert.EndsWith("000000000109", b.wallGUID));
        Assert.Equal(2.8, request.wallBorders[0].points[0].Y, 3);
        Assert.Equal(6, request.Products.Count);
        Assert.Equal(6, request.TiJiaoXianPoints.Count);
        Assert.Equal(0.1, request.zhuZiTiJiaoXianAndDingXians[0].TiJiaoXianPoints[0].Y, 3);
        Assert.Equal(Bedroom, Assert.Single(request.holeRelationRoom).GUID);
        Assert.Equal(2.5, request.CenterX, 3);
        Assert.Equal(2.0, request.CenterY, 3);
        // The centre (2.5, 2.0) and a corner at X = 5 fit a 5 by 4 room, so the radius is half its
        // diagonal: sqrt(25 + 16) / 2 = sqrt(41) / 2, about 3.20.
        Assert.Equal(Math.Sqrt(41) / 2, request.Radius, 3);

        SolutionTextureDto render = LastPicture();
        // When the render finishes the picture has a render id, progress 100 and an 800x600 image,
        // and IsRender is false again.
        Assert.True(render.CloudRenderID > 0);
        Assert.Equal(100, render.CloudRenderProgress);
        Assert.EndsWith("-800x600.png", render.ImageUrl);
        Assert.False(RoomStyleAndType.Instance.IsRender);
    }

    [Fact]
    public void HomeModeWantsATypeThenSubmitsThePickThroughRenderBtn()
    {
        Scene scene = Open3D();
        // HomeMode does not offer 4096*2048, and RenderBtn submits only after a type has been
        // picked.
        DrawRoomScript.drawRoomScript.AppCurrentMode = AppMode.HomeMode;
        ZFTools.IsVip = true;
        int pictures = ShareMethods.currentProgramData.solutionTextures.Count;
        scene.Do("click " + Menu + "menu3dPanel/renderBtn");
        string types = scene.Do("show Canvas/RenderImageTypePanel");
        Assert.DoesNotContain("4096*2048", types);
        scene.Do("click Canvas/RenderImageTypePanel/RenderBtn");
        Assert.Contains("请先选择渲染类型", scene.Do("show Canvas/AlertGlobalTipPanel"));
        Assert.Equal(pictures, ShareMethods.currentProgramData.solutionTextures.Count);

        scene.Do("click Canvas/RenderImageTypePanel/types/1");
        scene.Do("click Canvas/RenderImageTypePanel/RenderBtn");
        CloudRenderResult request = Request();
        Assert.Equal(1, request.isHomeMode);
        Assert.Equal(Bedroom, Assert.Single(request.holeRelationRoom).GUID);
        // The home-mode request lists 18 wall borders and a floor length of 8.5, unlike the
        // single-room request above.
        Assert.Equal(18, request.wallBorders.Count);
        Assert.Equal(8.5, request.FloorLength, 3);
        Assert.Equal(pictures + 1, ShareMethods.currentProgramData.solutionTextures.Count);
        Assert.Equal(1, LastPicture().Type);
        Assert.EndsWith("-800x600.png", LastPicture().ImageUrl);

        // Reopened, the panel wants a new pick: the last one is not submitted again.
        scene.Do("click " + Menu + "menuBtn");
        scene.Do("click " + Menu + "menu3dPanel/renderBtn");
        scene.Do("click Canvas/RenderImageTypePanel/RenderBtn");
        Assert.Contains("请先选择渲染类型", scene.Do("show Canvas/AlertGlobalTipPanel"));
        Assert.Equal(pictures + 1, ShareMethods.currentProgramData.solutionTextures.Count);
    }

    [Fact]
    public void RenderButtonRefusesOfflineOrWhileRenderingAndNeighboursFollowTheProvider()
    {
        Scene scene = Open3D();
        ZFTools.IsVip = true;
        // Offline or while a render is running, the button shows an alert and never opens the type
        // panel.
        Application.internetReachability = NetworkReachability.NotReachable;
        scene.Do("click " + Menu + "menu3dPanel/renderBtn");
        Assert.Contains("没有检查到网络", scene.Do("show Canvas/AlertGlobalTipPanel"));
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        RoomStyleAndType.Instance.IsRender = true;
        scene.Do("click " + Menu + "menu3dPanel/renderBtn");
        Assert.Contains("正在渲染请稍后重试", scene.Do("show Canvas/AlertGlobalTipPanel"));
        Assert.DoesNotContain("RenderImageTypePanel", scene.Do("show Canvas"));

        // Accurate design: each room has its own face of the shared wall; the engine links them.
        ShareMethods.currentClickRoomGUID = Bedroom;
        CUserInterface.userInterface.fnGetCloudRenderJSON();
        Assert.Equal(Living, Assert.Single(Request().holeRelationRoom).GUID);
        // Normal design: the rooms list the same wall.
        HouseLayoutSolutionDto design = ShareMethods.currentProgramData;
        design.ProviderVersion = (int)ProviderVersion.Normal;
        // Setting the bedroom's wall 3 to the living room's wall GUID makes both rooms list the
        // same wall, as a Normal design does.
        design.RoomList[1].WallGUIDList[3] = "9c2e7d40-51a8-4b3f-8d6e-000000000102";
        ShareMethods.currentClickRoomGUID = Living;
        CUserInterface.userInterface.fnGetCloudRenderJSON();
        Assert.Equal(Bedroom, Assert.Single(Request().holeRelationRoom).GUID);
        // No neighbour through a wall whose hole is deleted.
        ShareMethods.GetWallDataByGUID("9c2e7d40-51a8-4b3f-8d6e-000000000102").WallHoleList[0].DeleteStatus = 1;
        CUserInterface.userInterface.fnGetCloudRenderJSON();
        Assert.Empty(Request().holeRelationRoom);
    }

    [Fact]
    public void PanoramaLinkListsTheDesignsPanoramas()
    {
        Scene scene = Open3D();
        scene.Do("click " + Menu + "menu3dPanel/GeneratePanoBtn");
        Assert.Contains("/krpano/tour.html?solution=6e8d1f20-3b4c-4d5e-8f70-a1b2c3d4e5f6&scenes=9c2e7d40-51a8-4b3f-8d6e-000000000503",
            scene.Do("show Canvas/GenerateKrPanoNavUrlPanel"));
        // Removing the Type 3 pictures, which the link lists, leaves the panel with its
        // no-panorama message.
        ShareMethods.currentProgramData.solutionTextures.RemoveAll(p => p.Type == 3);
        scene.Do("click " + Menu + "menu3dPanel/GeneratePanoBtn");
        Assert.Contains("当前方案暂无全景图", scene.Do("show Canvas/GenerateKrPanoNavUrlPanel"));
    }

    [Fact]
    public void CaptureAddsAPictureThatTheLibraryLists()
    {
        Scene scene = Open3D();
        scene.Do("click " + Menu + "menu3dPanel/captureBtn");
        SolutionTextureDto capture = LastPicture();
        // The capture is saved as a local file whose file URL becomes the picture's ImageUrl.
        Assert.True(System.IO.File.Exists(new Uri(capture.ImageUrl).LocalPath));
        scene.Do("click " + Menu + "menu3dPanel/libraryBtn");
        string library = scene.Do("show Canvas/PictureLibraryPanel");
        Assert.Contains(capture.gUID, library);
        Assert.Contains("Text \"全景图\"", library);
        Assert.DoesNotContain("menu3dPanel", scene.Do("show Canvas/RightBottomPanel"));
    }

    [Fact]
    public void QuotationHandsTheProductsWithCountsAndPricesToTheOuterApp()
    {
        Scene scene = Open3D();
        scene.Do("click " + Menu + "menu3dPanel/quotaionBtn");
        // PrintData is a JSON array of rows; row 1 is product 1004 with a count of 2 and a total
        // of 3798.
        JsonData rows = JsonMapper.ToObject(UnityToPC.unityToPC.Last("PrintData"));
        Assert.Equal(8, rows.Count);
        Assert.Equal(1004, (int)rows[1]["ProductID"]);
        Assert.Equal(2, (int)rows[1]["Count"]);
        Assert.Equal(3798.0, (double)rows[1]["TotalPrice"]);
    }
}
