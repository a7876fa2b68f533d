// Stand-in for Unity's Time: a fixed step of 0.02 s per frame, so runs are repeatable.
namespace UnityEngine;

public static class Time
{
    internal static int frameCount;
    public static float time => frameCount * 0.02f;
}
