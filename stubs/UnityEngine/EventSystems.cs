// Stand-in for Unity's EventSystems: the current EventSystem, the click handler interface and its event data.
namespace UnityEngine.EventSystems;

public class EventSystem
{
    internal static bool pointerOverUI;
    // The scene has no EventSystem object: this one stands alone.
    public static EventSystem current { get; } = new EventSystem();
    // True while the player clicks UI; false for a `tap`, which lands on no UI.
    public bool IsPointerOverGameObject() => pointerOverUI;
}

public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }

public class PointerEventData { }
