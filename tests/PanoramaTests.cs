/*
 * Sends CHouse3D the messages checkCloudPanorama and SetCurCloudPerspective as
 * underscore-separated strings, then checks the 3D house, the view flags, the camera and the
 * download cache. As these tests use it, "1_url_id" opens a panorama sphere and a leading "0"
 * closes it. It also covers opening a panorama from the picture library and sharing one as a QR
 * code, which is decoded with ZXing to read back the link.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PanoramaTests
{
    /// <summary>
    /// Builds a URL under the server's images folder; a name with no image behind it gives the
    /// failure case.
    /// </summary>
    static string Pano(string name = "pano-living-2048x1024.png")
    {
        return PCController.Settings.ServerUrl + "/images/" + name;
    }

    [Fact]
    public void OpenIn2DSwitchesTo3DAndCloseReturnsTo2DAndDropsTheCache()
    {
        Scene scene = new Scene();
        string url = Pano();
        // Opening from 2D switches to 3D, locks the 2D/3D toggle and stores the download at the
        // path ReturnPanoramaChoosePath gives for the URL and id 501.
        string log = scene.Do("send CHouse3D checkCloudPanorama 1_" + url + "_501");
        Assert.Contains("panoImgDisplayEnd: " + url, log);
        Assert.Contains("QuanJingQiu [texture 2048x1024]", scene.Do("show CHouse3D"));
        Assert.True(ShareMethods.is3D);
        Assert.True(CSencesController.Instance.IsLock2Dand3D);
        Assert.Contains(url, ShareMethods.downloadedURL);
        Assert.True(System.IO.File.Exists(ShareMethods.ReturnPanoramaChoosePath(url, "501")));
        scene.Do("click Canvas/RightBottomPanel/menuBtn");
        Assert.Contains("menu3dPanel", scene.Do("show Canvas/RightBottomPanel"));

        // The message carries "x" instead of a URL, yet the opened URL leaves the cache, so
        // closing acts on the panorama that was opened.
        scene.Do("send CHouse3D checkCloudPanorama 0_x");
        string house = scene.Do("show CHouse3D");
        Assert.DoesNotContain("QuanJing", house);
        Assert.DoesNotContain("Camera3D", house);
        Assert.False(ShareMethods.is3D);
        Assert.False(CSencesController.Instance.IsLock2Dand3D);
        Assert.DoesNotContain(url, ShareMethods.downloadedURL);
        Assert.False(ShareMethods.shareMethods.textureAssetDic.ContainsKey(url));
        // Closing also restores the 2D camera and the pinch gesture, and turns off tapping on
        // CHouse3D.
        Assert.True(GlobalObject.camera2D.enabled);
        Assert.True(GlobalObject.houseAnchor.GetComponent<PinchRecognizer>().enabled);
        Assert.False(GameObject.Find("CHouse3D").GetComponent<TapRecognizer>().enabled);
    }

    [Fact]
    public void OpenAndCloseIn3DStays3DAndAMissingUrlChangesNothing()
    {
        Scene scene = new Scene();
        // Opened from 3D, isCheckQuanJingIn2D stays false, so closing keeps the 3D view and brings
        // Camera3D back.
        ShareMethods.is3D = true;
        scene.Do("send CHouse3D checkCloudPanorama 1_" + Pano() + "_501");
        Assert.Contains("QuanJingQiu [texture 2048x1024]", scene.Do("show CHouse3D"));
        Assert.False(CHouse3D.cHouse3D.isCheckQuanJingIn2D);
        scene.Do("send CHouse3D checkCloudPanorama 0_" + Pano() + "_0");
        Assert.True(ShareMethods.is3D);
        Assert.Contains("Camera3D", scene.Do("show CHouse3D"));

        ShareMethods.is3D = false;
        // When the download fails, only an error is logged: no sphere is built and the view stays
        // 2D.
        string log = scene.Do("send CHouse3D checkCloudPanorama 1_" + Pano("nothing.png") + "_501");
        Assert.Contains("downloadPanoramaAsset error", log);
        Assert.DoesNotContain("QuanJing", scene.Do("show CHouse3D"));
        Assert.False(ShareMethods.is3D);
    }

    [Fact]
    public void LibraryOpensThePanoramaAndItsCloseBringsTheLibraryBack()
    {
        Scene scene = new Scene().OpenDesign();
        ShareMethods.is3D = true;
        scene.Do("click Canvas/RightBottomPanel/menuBtn");
        scene.Do("click Canvas/RightBottomPanel/menu3dPanel/libraryBtn");
        string library = scene.Do("show Canvas/PictureLibraryPanel");
        Assert.Contains("\"全景图\"", library);
        // Library rows are named by picture GUID; this one opens the panorama and hides the
        // library and SetCameraScalePanel until closeBtn brings them back.
        scene.Do("click Canvas/PictureLibraryPanel/list/9c2e7d40-51a8-4b3f-8d6e-000000000503");
        string canvas = scene.Do("show Canvas");
        Assert.Contains("CloudPanoramaPanel", canvas);
        Assert.DoesNotContain("PictureLibraryPanel", canvas);
        Assert.DoesNotContain("SetCameraScalePanel", canvas);
        Assert.Contains("QuanJingQiu [texture 2048x1024]", scene.Do("show CHouse3D"));
        Assert.Equal(Pano(), UIBaseManger.GetWindow<PictureLibraryPanel>().CloudPanorama);

        scene.Do("click Canvas/CloudPanoramaPanel/closeBtn");
        canvas = scene.Do("show Canvas");
        Assert.DoesNotContain("CloudPanoramaPanel", canvas);
        Assert.Contains("PictureLibraryPanel", canvas);
        Assert.Contains("SetCameraScalePanel", canvas);
        Assert.DoesNotContain("QuanJing", scene.Do("show CHouse3D"));
        Assert.DoesNotContain(Pano(), ShareMethods.downloadedURL);
    }

    [Fact]
    public void ShareShowsAQrCodeOfTheServersLinkAndAFailureAToast()
    {
        Scene scene = new Scene();
        CloudPanoramaPanel panel = UIBaseManger.GetWindow<CloudPanoramaPanel>();
        // Argument order as used here: image URL, then the three GUIDs.
        panel.InitializeUrl(Pano(), "3f6b2a10-7c1d-4e55-9a61-0b1c2d3e4f01", "6e8d1f20-3b4c-4d5e-8f70-a1b2c3d4e5f6", "9c2e7d40-51a8-4b3f-8d6e-000000000503");
        panel.Open(string.Empty);
        scene.Do("click Canvas/CloudPanoramaPanel/shareBtn");
        Assert.Contains("QrCodeManger [texture 256x256]", scene.Do("show Canvas"));
        Texture2D qr = (Texture2D)QrCodeManger.Instance.GetComponent<UnityEngine.UI.RawImage>().texture;
        // Flattens the Color32 pixels into RGBA bytes in the layout RGBLuminanceSource expects for
        // RGBA32.
        byte[] rgba = qr.GetPixels32().SelectMany(c => new[] { c.r, c.g, c.b, c.a }).ToArray();
        var shown = new ZXing.BarcodeReaderGeneric().Decode(new ZXing.RGBLuminanceSource(rgba, qr.width, qr.height, ZXing.RGBLuminanceSource.BitmapFormat.RGBA32));
        Assert.StartsWith(PCController.Settings.ServerUrl + "/share/6e8d1f20", shown.Text);
        Assert.DoesNotContain("LoadingPanel", scene.Do("show Canvas"));

        // A URL that is not on the server is refused with a toast sent to the outer app as JSON.
        panel.InitializeUrl("http://elsewhere/pano.png", "r", "s", "i");
        scene.Do("click Canvas/CloudPanoramaPanel/shareBtn");
        Assert.Equal("全景图不存在，无法分享", LitJson.JsonMapper.ToObject<ToastMessage>(UnityToPC.unityToPC.Last("AlertCommonToast3DToIOS")).message);
        Assert.DoesNotContain("LoadingPanel", scene.Do("show Canvas"));

        // No image URL: nothing to share, and no loading panel left blocking the screen.
        panel.InitializeUrl(string.Empty, "r", "s", "i");
        scene.Do("click Canvas/CloudPanoramaPanel/shareBtn");
        Assert.DoesNotContain("LoadingPanel", scene.Do("show Canvas"));
    }

    [Fact]
    public void PerspectiveSetsFovNearPlaneTargetHeightOrResets()
    {
        Scene scene = new Scene();
        Camera camera = CHouse3D.cHouse3D._3DCamera.GetComponent<Camera>();
        Transform target = CHouse3D.cHouse3D._3DTarget.transform;
        // The message is "field_value": 0 sets field of view, 1 the near plane, 2 the target
        // height, an unknown field such as 9 changes nothing, and 3 restores 60, 0.3 and 1.4.
        scene.Do("send CHouse3D SetCurCloudPerspective 0_75");
        scene.Do("send CHouse3D SetCurCloudPerspective 1_0.1");
        scene.Do("send CHouse3D SetCurCloudPerspective 2_1.6");
        Assert.Equal(75f, camera.fieldOfView);
        Assert.Equal(0.1f, camera.nearClipPlane);
        Assert.Equal(1.6f, target.localPosition.y);
        scene.Do("send CHouse3D SetCurCloudPerspective 9_5");
        Assert.Equal(75f, camera.fieldOfView);
        Assert.Equal(0.1f, camera.nearClipPlane);
        Assert.Equal(1.6f, target.localPosition.y);
        scene.Do("send CHouse3D SetCurCloudPerspective 3_0");
        Assert.Equal(60f, camera.fieldOfView);
        Assert.Equal(0.3f, camera.nearClipPlane);
        Assert.Equal(1.4f, target.localPosition.y);
    }
}
