using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 2D 画房间的脚本：应用模式（settings.json 的 AppMode）与共用的平面数学。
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

/// <summary>平面数学。</summary>
public class ShareMathD
{
    /// <summary>多边形顶点是否按顺时针排列（x 向右、y 向上，按有向面积判断）。</summary>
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

    /// <summary>从 start 指向 end 的线与 x 轴的夹角，0 到 360 度。</summary>
    public float anglefromLine(Vector2 start, Vector2 end)
    {
        float angle = (float)(System.Math.Atan2(end.y - start.y, end.x - start.x) * 180 / System.Math.PI);
        return angle < 0 ? angle + 360 : angle;
    }
}
