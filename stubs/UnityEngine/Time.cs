// Stand-in for Unity's Time: a fixed step per frame, so runs are repeatable.
namespace UnityEngine;

public static class Time
{
    public static int frameCount { get; internal set; }
    public static float deltaTime => 0.02f;
    public static float time => frameCount * deltaTime;
}
