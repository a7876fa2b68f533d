// Stand-in for Unity's Quaternion (Euler angles in Unity's Z, X, Y order).
using System;

namespace UnityEngine;

public struct Quaternion
{
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    public static Quaternion identity => new(0, 0, 0, 1);

    static Quaternion Axis(float deg, int axis)
    {
        float h = deg * Mathf.Deg2Rad / 2, s = (float)Math.Sin(h);
        return new(axis == 0 ? s : 0, axis == 1 ? s : 0, axis == 2 ? s : 0, (float)Math.Cos(h));
    }
    public static Quaternion Euler(float x, float y, float z) => Axis(y, 1) * Axis(x, 0) * Axis(z, 2);
    public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);
    public static Quaternion Inverse(Quaternion q) => new(-q.x, -q.y, -q.z, q.w);

    public Vector3 eulerAngles
    {
        get
        {
            float m12 = 2 * (y * z - w * x), m02 = 2 * (x * z + w * y), m22 = 1 - 2 * (x * x + y * y);
            float m10 = 2 * (x * y + w * z), m11 = 1 - 2 * (x * x + z * z), m00 = 1 - 2 * (y * y + z * z), m20 = 2 * (x * z - w * y);
            bool gimbal = Math.Abs(m12) > 0.9999f;
            return new(Wrap(Math.Asin(Mathf.Clamp(-m12, -1, 1))), Wrap(gimbal ? Math.Atan2(-m20, m00) : Math.Atan2(m02, m22)), gimbal ? 0 : Wrap(Math.Atan2(m10, m11)));
        }
    }
    static float Wrap(double rad) { float d = (float)(rad * Mathf.Rad2Deg % 360); return d < 0 ? d + 360 : d; }

    public static Quaternion operator *(Quaternion a, Quaternion b) => new(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        Vector3 u = new(q.x, q.y, q.z), t = 2 * Vector3.Cross(u, v);
        return v + q.w * t + Vector3.Cross(u, t);
    }
}
