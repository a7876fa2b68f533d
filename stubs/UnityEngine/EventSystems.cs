// Stand-in for Unity's EventSystems: the pointer handler interfaces and event data.
namespace UnityEngine.EventSystems;

public class UIBehaviour : MonoBehaviour { }

public class EventSystem : UIBehaviour
{
    static EventSystem _current;
    internal static bool pointerOverUI;
    // The scene's EventSystem, or one standing alone when the scene has none.
    public static EventSystem current { get => _current ??= new EventSystem(); set => _current = value; }
    void Awake() => _current = this;
    // True while the player clicks UI; false for a `tap`, which lands on no UI.
    public bool IsPointerOverGameObject() => pointerOverUI;
}

public interface IEventSystemHandler { }
public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

public class BaseEventData
{
    public BaseEventData(EventSystem eventSystem) { }
}

public class PointerEventData : BaseEventData
{
    public enum InputButton { Left, Right, Middle }
    public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    public InputButton button { get; set; }
    public Vector2 position { get; set; }
    public GameObject pointerPress { get; set; }
}
