// Stand-in for Unity's Resources: loads prefabs (JSON), text and placeholder images from the Resources folder.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine;

public static class Resources
{
    internal static readonly Dictionary<(string, Type), Object> cache = new();

    // UNITY_RESOURCES_PATH, else the Resources folder next to the program.
    static string Root => Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH") is string e && e != ""
        ? e : Path.Combine(AppContext.BaseDirectory, "Resources");

    // GameObject: X.json (a prefab); TextAsset: X.json or X.txt; Sprite/Texture2D: X.png.
    public static T Load<T>(string path) where T : Object
    {
        if (cache.TryGetValue((path, typeof(T)), out Object o) && o) return (T)o;
        string file = Path.Combine(Root, path), found = Array.Find(new[] { ".json", ".txt", ".png" }, x => File.Exists(file + x));
        if (found == null) return null;
        file += found;
        if (typeof(T) == typeof(GameObject)) o = Prefab.Load(File.ReadAllText(file));
        else if (typeof(T) == typeof(TextAsset)) o = new TextAsset(File.ReadAllText(file));
        else
        {
            var tex = new Texture2D(2, 2) { name = Path.GetFileName(path) };
            tex.LoadImage(File.ReadAllBytes(file));
            o = typeof(T) == typeof(Sprite) ? Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)) : tex;
        }
        return (T)(cache[(path, typeof(T))] = o);
    }

    // Loaded assets are dropped from the cache; the next Load reads the file again.
    public static void UnloadUnusedAssets() => cache.Clear();
}
