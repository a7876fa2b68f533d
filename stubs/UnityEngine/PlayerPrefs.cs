// Stand-in for Unity's PlayerPrefs: a JSON file in the persistent data folder.
using System.Collections.Generic;
using System.Globalization;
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

    static void Set(string key, string value) { Data[key] = value; Save(); }
    public static void Save() => System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Data));
    public static bool HasKey(string key) => Data.ContainsKey(key);
    public static void DeleteKey(string key) { Data.Remove(key); Save(); }
    public static void DeleteAll() { Data.Clear(); Save(); }
    public static void SetString(string key, string value) => Set(key, value);
    public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
    public static void SetFloat(string key, float value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
    public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out string v) ? v : defaultValue;
    public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Any, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
    public static float GetFloat(string key, float defaultValue = 0) => Data.TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Any, CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
}
