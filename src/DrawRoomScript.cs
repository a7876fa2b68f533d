using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The 2D room-drawing script: the app mode (AppMode in settings.json) and the shared plane maths.
/// </summary>
public class DrawRoomScript : MonoBehaviour
{
    public static DrawRoomScript drawRoomScript;

    public AppMode AppCurrentMode;
    public ShareMathD shareMathD = new ShareMathD();

    void Awake()
    {
        drawRoomScript = this;
        AppCurrentMode = PCController.appMode;
    }
}

/// <summary>Plane maths.</summary>
public class ShareMathD
{
    /// <summary>Whether the polygon runs clockwise (x right, y up), from its signed area.</summary>
    public bool JudgeClockwise(List<Vector2> points)
    {
        float area = 0;
        for (int i = 0; i < points.Count; i++)
        {
            Vector2 a = points[i];
            Vector2 b = points[(i + 1) % points.Count];
            area += a.x * b.y - b.x * a.y;
        }
        return area < 0;
    }

    /// <summary>Angle of the line from start to end against the x axis, 0 to 360 degrees.</summary>
    public float anglefromLine(Vector2 start, Vector2 end)
    {
        float angle = (float)(System.Math.Atan2(end.y - start.y, end.x - start.x) * 180 / System.Math.PI);
        return angle < 0 ? angle + 360 : angle;
    }
}
