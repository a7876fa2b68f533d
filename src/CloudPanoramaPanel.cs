/*
 * Shows a cloud panorama with close and share actions. InitializeUrl must run before sharing,
 * because share does nothing while the stored request is null or has no image URL. Closing hands
 * the panorama key back to the scene controller and brings back the picture library and camera
 * scale windows.
 */
using UnityEngine;
using UnityEngine.UI;

public class CloudPanoramaPanel : UIBase
{
    public Button closeBtn;
    public Button shareBtn;
    RenderHousePanoramaRequestData data;
    public override void Init()
    {
        closeBtn.onClick.AddListener(() =>
        {
            // The key is built as 0_{id}_0 from PictureLibraryPanel.CloudPanorama; a value of 12
            // gives 0_12_0.
            CSencesController.Instance.fnCheckCloudPanorama(string.Format("0_{0}_0", UIBaseManger.GetWindow<PictureLibraryPanel>().CloudPanorama));
            Close();
            UIBaseManger.GetWindow<PictureLibraryPanel>().gameObject.SetActive(true);
            UIBaseManger.GetWindow<SetCameraScalePanel>().gameObject.SetActive(true);
            UIBaseManger.Instance.Open();
        });

        shareBtn.onClick.AddListener(() =>
        {
            if (data != null && !string.IsNullOrEmpty(data.ImageURL))
            {
                ZFTools.OpenLoadingPanel("正在生成二维码，请稍候...");
                PCController.pcController.personRenderHousePanorama(data, (n, tempData) =>
                {
                    ZFTools.CloseLoadingPanel();
                    // Success needs both the transport flag and the server's own flag. The result
                    // then goes to QrCodeManger.InitializeQC; otherwise the server's error message
                    // is shown as a toast.
                    if (n && tempData.IsOperationSuccess)
                    {
                        QrCodeManger.Instance.InitializeQC(tempData.Result);
                    }
                    else
                    {
                        CSencesController.Instance.fnNewAlertCommonToast3DToIOS(tempData.ErrorMessage, 0);
                    }

                });
            }
        });
        
    }

    public void InitializeUrl(string imageUrl,string roomGuid,string solutionGuid,string imageGuid)
    {
        data = new RenderHousePanoramaRequestData()
        {
            ImageURL = imageUrl,
            RoomGUID = roomGuid,
            SolutionGUID = solutionGuid,
            ImageGUID = imageGuid,
        };
    }
}
