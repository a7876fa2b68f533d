// Stand-in for Unity's Debug: messages go to the headless player's output as "log: ...".
namespace UnityEngine;

public static class Debug
{
    public static void Log(object message) => Engine.Out.WriteLine("log: " + message);
    public static void LogError(object message) => Engine.Out.WriteLine("log error: " + message);
}
