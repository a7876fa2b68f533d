// Stand-in for Unity's Input: the headless player's `tap` presses the mouse for one frame.
namespace UnityEngine;

public static class Input
{
    internal static bool pressed;
    public static Vector3 mousePosition => new Vector3(Screen.width / 2, Screen.height / 2, 0);
    public static bool GetMouseButtonDown(int button) => button == 0 && pressed;
    public static bool GetMouseButtonUp(int button) => button == 0 && pressed;
}
