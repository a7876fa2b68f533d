using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 下载界面上的图片（菜单图标、产品缩略图）并显示在 Image 上。
/// </summary>
public class DownLoadUIManger : MonoBehaviour
{
    public static DownLoadUIManger Instance;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>下载 url 的图片显示到 image；id 为产品 ID（菜单图标为空），有 ID 的缩略图缓存在本地。</summary>
    public void DownLoadTexture(string url, Image image, string id)
    {
        StartCoroutine(DownLoad(url, image, id));
    }

    IEnumerator DownLoad(string url, Image image, string id)
    {
        string path = Path.Combine(ZFTools.GeneralPath, "Thumbnails", id, Path.GetFileName(url.Split('?')[0]));
        bool cached = !string.IsNullOrEmpty(id) && File.Exists(path);
        WWW www = new WWW(cached ? "file://" + path : url);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            yield break;
        }
        if (!cached && !string.IsNullOrEmpty(id))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, www.bytes);
        }
        if (image)
        {
            Texture2D tex = www.texture;
            image.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        }
    }
}
