/// <summary>
/// Switches the 2D room-drawing script on or off.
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
