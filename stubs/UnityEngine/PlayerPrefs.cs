// Stand-in for Unity's PlayerPrefs: a JSON file in the persistent data folder.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine;

public static class PlayerPrefs
{
    static Dictionary<string, string> data;
    static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
    static Dictionary<string, string> Data => data ??= System.IO.File.Exists(File)
        ? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File)) : new Dictionary<string, string>();
    internal static void Reload() => data = null;

    public static void Save() => System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Data));
    /// <summary>
    /// Values reach disk only through Save, while Unity also saves them when the application quits.
    /// </summary>
    public static void SetString(string key, string value) => Data[key] = value;
    public static string GetString(string key, string defaultValue) => Data.TryGetValue(key, out string v) ? v : defaultValue;
}
