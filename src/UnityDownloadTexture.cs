/*
 * Caches downloaded textures by URL. A cached URL answers the callback at once, within the same
 * call, while an uncached one starts a coroutine on this component that answers when WWW finishes.
 * Only successful downloads are cached, so a failed URL is fetched again the next time it is asked
 * for, and two requests for the same URL made before the first finishes each download it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Downloads textures by URL and keeps them; a URL is downloaded once until clearTextureByURL drops it.
/// </summary>
public class UnityDownloadTexture : MonoBehaviour
{
    public static UnityDownloadTexture unityDownloadTexture;

    Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();

    void Awake()
    {
        unityDownloadTexture = this;
    }

    /// <summary>callback(url, isError, texture, obj).</summary>
    public void DownloadTextureByURL(string url, GameObject obj, Action<string, bool, Texture2D, GameObject> callback)
    {
        Texture2D tex;
        if (textures.TryGetValue(url, out tex))
        {
            callback(url, false, tex, obj);
            return;
        }
        StartCoroutine(Download(url, obj, callback));
    }

    IEnumerator Download(string url, GameObject obj, Action<string, bool, Texture2D, GameObject> callback)
    {
        WWW www = new WWW(url);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            callback(url, true, null, obj);
            yield break;
        }
        textures[url] = www.texture;
        callback(url, false, www.texture, obj);
    }

    public void clearTextureByURL(string url)
    {
        Texture2D tex;
        if (textures.TryGetValue(url, out tex))
        {
            textures.Remove(url);
            // Destroy frees the texture itself, so anything still showing it loses its image.
            Destroy(tex);
        }
    }
}
