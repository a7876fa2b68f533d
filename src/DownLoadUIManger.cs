using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Downloads the pictures of the UI (menu icons, product thumbnails) onto their Images.
/// </summary>
public class DownLoadUIManger : MonoBehaviour
{
    public static DownLoadUIManger Instance;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Shows the picture at url on image. id is the product's ID (empty for a menu icon); a product's
    /// thumbnail is kept on disk and read from there next time.
    /// </summary>
    public void DownLoadTexture(string url, Image image, string id)
    {
        StartCoroutine(DownLoad(url, image, id));
    }

    IEnumerator DownLoad(string url, Image image, string id)
    {
        string path = Path.Combine(ZFTools.GeneralPath, "Thumbnails", id, Path.GetFileName(url));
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
