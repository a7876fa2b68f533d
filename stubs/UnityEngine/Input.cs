// Stand-in for Unity's Input: the headless player's `tap` presses the mouse for one frame.
namespace UnityEngine;

public static class Input
{
    internal static bool pressed;
    public static bool GetMouseButtonDown(int button) => button == 0 && pressed;
}
