/*
 * Shows a given texture at once, or fetches the image from its URL and shows it when the download
 * ends; a failed download shows a tip instead.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Full-size viewer for a solution image; the image is downloaded when no texture is given.
/// </summary>
public class LoadSolutionImagePanel : UIView
{
    public RawImage image;
    public Button closeBtn;

    public override void Init()
    {
        closeBtn.onClick.AddListener(Close);
    }

    public void ViewFullImage(string url, string roomGuid, string solutionGuid, string imageGuid, int imageType, Texture2D tex)
    {
        // Stopping earlier loads first keeps a slow older download from replacing the newly chosen
        // image.
        StopAllCoroutines();
        image.texture = tex;
        if (tex == null)
        {
            StartCoroutine(LoadImage(url));
        }
    }

    private IEnumerator LoadImage(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            image.texture = www.texture;
        }
        else
        {
            AlertGlobalTipPanel.Instance.ShowTipsMessgae("图片加载失败", 3);
        }
    }
}
