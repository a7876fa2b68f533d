// Stand-in for Unity's Mathf and Rect.
using System;

namespace UnityEngine;

public static class Mathf
{
    public static int CeilToInt(float f) => (int)Math.Ceiling(f);
    public static float Max(float a, float b) => Math.Max(a, b);
    public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
}

public struct Rect
{
    public float x, y, width, height;
    public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    public Vector2 size => new(width, height);
}
