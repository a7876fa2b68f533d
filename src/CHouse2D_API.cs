/// <summary>
/// 2D 户型的开关：打开或关闭 2D 画房间的脚本。
/// </summary>
public static class CHouse2D_API
{
    public static void open2DScript()
    {
        DrawRoomScript.drawRoomScript.enabled = true;
    }

    public static void close2DScript()
    {
        DrawRoomScript.drawRoomScript.enabled = false;
    }
}
