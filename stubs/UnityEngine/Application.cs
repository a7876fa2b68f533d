// Stand-in for Unity's Application and Screen: data folder from the environment, a 1920x1080 screen.
using System;
using System.IO;

namespace UnityEngine;

public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

public static class Application
{
    static string persistent;
    // UNITY_PERSISTENT_DATA_PATH, else a folder in the temp folder.
    public static string persistentDataPath
    {
        get
        {
            if (persistent != null) return persistent;
            persistent = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
            if (string.IsNullOrEmpty(persistent)) persistent = Path.Combine(Path.GetTempPath(), "unity-persistent");
            Directory.CreateDirectory(persistent);
            return persistent;
        }
    }
    public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
}

public static class Screen
{
    public static int width => 1920;
    public static int height => 1080;
}
