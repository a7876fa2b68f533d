/*
 * Rebuilds a list with one item per picture of ShareMethods.currentProgramData each time it opens,
 * and opens and closes SetCameraScalePanel together with itself. A picture with an empty ImageUrl
 * shows its CloudRenderProgress and gets no thumbnail and no click handler. A finished one loads
 * its SmallImageUrl thumbnail, and only a finished Type 3 picture is clickable. A click hides both
 * panels, keeps the URL in CloudPanorama and hands the picture to CloudPanoramaPanel.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists the open design's pictures (captures, renders, panoramas) beside SetCameraScalePanel.
/// A panorama opens in CloudPanoramaPanel.
/// </summary>
public class PictureLibraryPanel : UIBase
{
    public Button closeBtn;
    public GameObject itemPrefab;
    public Transform parent;
    /// <summary>URL of the panorama being shown; CloudPanoramaPanel closes it with this.</summary>
    public string CloudPanorama;

    public override void Init()
    {
        closeBtn.onClick.AddListener(Close);
    }

    public override void Open(string str)
    {
        base.Open(str);
        UIBaseManger.GetWindow<SetCameraScalePanel>().Open(string.Empty);
        // Destroy only takes effect at the end of the frame, so childCount stays fixed during this
        // loop and every old item is removed exactly once.
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            Destroy(parent.GetChild(i).gameObject);
        }
        foreach (SolutionTextureDto picture in ShareMethods.currentProgramData.solutionTextures)
        {
            GameObject item = Instantiate(itemPrefab, parent);
            item.name = picture.gUID;
            string kind = picture.Type == 3 ? "全景图" : "效果图";
            bool rendering = string.IsNullOrEmpty(picture.ImageUrl);
            item.transform.Find("Text").GetComponent<Text>().text =
                rendering ? string.Format("{0} 渲染中 {1}%", kind, picture.CloudRenderProgress) : kind;
            if (rendering)
            {
                continue;
            }
            DownLoadUIManger.Instance.DownLoadTexture(picture.SmallImageUrl, item.transform.Find("Image").GetComponent<Image>(), string.Empty);
            if (picture.Type == 3)
            {
                // Each foreach iteration has its own picture variable, so every item's listener
                // opens its own picture and not the last one in the list.
                item.GetComponent<Button>().onClick.AddListener(() => OpenPanorama(picture));
            }
        }
    }

    private void OpenPanorama(SolutionTextureDto picture)
    {
        HouseLayoutSolutionDto design = ShareMethods.currentProgramData;
        CloudPanorama = picture.ImageUrl;
        // For an ImageUrl of a.jpg and a design id of 42, the argument is 1_a.jpg_42.
        CSencesController.Instance.fnCheckCloudPanorama(string.Format("1_{0}_{1}", picture.ImageUrl, design.id));
        gameObject.SetActive(false);
        UIBaseManger.GetWindow<SetCameraScalePanel>().gameObject.SetActive(false);
        CloudPanoramaPanel panel = UIBaseManger.GetWindow<CloudPanoramaPanel>();
        panel.InitializeUrl(picture.ImageUrl, picture.RoomGUID, design.gUID, picture.gUID);
        panel.Open(string.Empty);
    }

    public override void Close()
    {
        base.Close();
        UIBaseManger.GetWindow<SetCameraScalePanel>().Close();
    }
}
