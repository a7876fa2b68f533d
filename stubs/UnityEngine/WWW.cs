// Stand-in for Unity's WWW: real HTTP GET/POST and file:// reads, done at the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine;

public class WWW
{
    static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
    readonly Task<(byte[], string)> task;
    readonly string url;

    public bool isDone { get; private set; }
    public byte[] bytes { get; private set; } = new byte[0];
    public string text => Encoding.UTF8.GetString(bytes);
    public string error { get; private set; }

    public WWW(string url) : this(url, null, new Dictionary<string, string>()) { }
    public WWW(string url, byte[] postData, Dictionary<string, string> headers)
    {
        this.url = url;
        task = Fetch(url, postData, headers);
        Engine.downloads.Add(this);
    }

    static async Task<(byte[], string)> Fetch(string url, byte[] post, Dictionary<string, string> headers)
    {
        try
        {
            if (url.StartsWith("file://"))
            {
                string path = Uri.UnescapeDataString(url.Substring(7));
                return File.Exists(path) ? (await File.ReadAllBytesAsync(path), null) : (new byte[0], "Couldn't open file " + path);
            }
            var req = new HttpRequestMessage(post == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (post != null) req.Content = new ByteArrayContent(post);
            foreach (var h in headers)
                if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value)) req.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
            using HttpResponseMessage res = await http.SendAsync(req);
            byte[] body = await res.Content.ReadAsByteArrayAsync();
            return (body, res.IsSuccessStatusCode ? null : (int)res.StatusCode + " " + res.ReasonPhrase);
        }
        catch (Exception e) { return (new byte[0], e.InnerException?.Message ?? e.Message); }
    }

    // At the start of each frame every started request is waited for, so runs are repeatable.
    internal static void FinishAll()
    {
        foreach (WWW w in Engine.downloads.ToArray())
        {
            (w.bytes, w.error) = w.task.Result;
            w.isDone = true;
            Engine.downloads.Remove(w);
        }
    }

    // A new Texture2D sized from the downloaded PNG/JPEG header (8x8 when it is not an image).
    public Texture2D texture
    {
        get
        {
            var t = new Texture2D(8, 8) { name = Path.GetFileNameWithoutExtension(url) };
            t.LoadImage(bytes);
            return t;
        }
    }
}
