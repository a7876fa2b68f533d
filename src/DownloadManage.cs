/*
 * Fetches a panorama once, saves its bytes to a per-solution path and reads later requests for the
 * same URL from that file. Either way the texture is cached under its URL and handed to the
 * callback together with the caller's object. The work runs as a coroutine on the DownloadManage
 * singleton, so the callback comes in a later frame, and on an error it is never called.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Downloads panoramas to ShareMethods.ReturnPanoramaChoosePath, records them in the downloaded list
/// and the texture cache, then calls back.
/// </summary>
public class DownloadManage : MonoBehaviour
{
    public static DownloadManage downloadManage;

    void Awake()
    {
        downloadManage = this;
    }

    public void downloadPanoramaAsset(string url, Action<Texture2D, GameObject> callback, GameObject obj, string solutionID)
    {
        StartCoroutine(DownloadPanorama(url, callback, obj, solutionID));
    }

    IEnumerator DownloadPanorama(string url, Action<Texture2D, GameObject> callback, GameObject obj, string solutionID)
    {
        string path = ShareMethods.ReturnPanoramaChoosePath(url, solutionID);
        // 已下载过的从本地读取
        bool cached = ShareMethods.downloadedURL.Contains(url);
        WWW www = new WWW(cached ? "file://" + path : url);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            ShareMethods.shareMethods.AddLogStrMessage("downloadPanoramaAsset error = " + www.error + " " + url);
            yield break;
        }
        if (!cached)
        {
            // The directory is created first because WriteAllBytes does not create missing
            // folders.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, www.bytes);
            ShareMethods.downloadedURL.Add(url);
        }
        Texture2D tex = www.texture;
        ShareMethods.shareMethods.textureAssetDic[url] = tex;
        callback(tex, obj);
    }
}
