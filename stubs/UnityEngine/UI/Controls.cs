// Stand-in for Unity UI's controls: Selectable, Button, Toggle, InputField, Dropdown, ScrollRect.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI;

public class Selectable : UIBehaviour
{
    public bool interactable = true;
    public Graphic targetGraphic;
    public Image image => targetGraphic as Image;
}

public class Button : Selectable, IPointerClickHandler
{
    [Serializable] public class ButtonClickedEvent : UnityEvent { }
    public ButtonClickedEvent onClick = new ButtonClickedEvent();
    public void OnPointerClick(PointerEventData eventData) { if (isActiveAndEnabled && interactable) onClick.Invoke(); }
}

public class Toggle : Selectable, IPointerClickHandler
{
    [Serializable] public class ToggleEvent : UnityEvent<bool> { }
    public ToggleEvent onValueChanged = new ToggleEvent();
    public Graphic graphic;   // the check mark, shown while on
    [SerializeField] bool m_IsOn;
    public bool isOn
    {
        get => m_IsOn;
        set
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (graphic != null) graphic.enabled = value;
            onValueChanged.Invoke(value);
        }
    }
    public void OnPointerClick(PointerEventData eventData) { if (isActiveAndEnabled && interactable) isOn = !isOn; }
}

public class InputField : Selectable
{
    [Serializable] public class OnChangeEvent : UnityEvent<string> { }
    [Serializable] public class SubmitEvent : UnityEvent<string> { }
    public OnChangeEvent onValueChanged = new OnChangeEvent();
    public SubmitEvent onEndEdit = new SubmitEvent();
    public Text textComponent;
    public Graphic placeholder;
    string m_Text = "";
    // Setting the text shows it, hides the placeholder when not empty, and raises onValueChanged.
    public string text
    {
        get => m_Text;
        set
        {
            if (m_Text == (value ??= "")) return;
            m_Text = value;
            if (textComponent != null) textComponent.text = value;
            if (placeholder != null) placeholder.enabled = value.Length == 0;
            onValueChanged.Invoke(value);
        }
    }
}

public class Dropdown : Selectable
{
    [Serializable] public class DropdownEvent : UnityEvent<int> { }
    [Serializable]
    public class OptionData
    {
        public string text;
        public OptionData() { }
        public OptionData(string text) { this.text = text; }
    }
    public DropdownEvent onValueChanged = new DropdownEvent();
    public Text captionText;
    public List<OptionData> options = new List<OptionData>();
    [SerializeField] int m_Value;
    // Setting the value clamps it, shows the option and raises onValueChanged when it changed.
    public int value
    {
        get => m_Value;
        set
        {
            if (value == m_Value || options.Count == 0) return;
            m_Value = Mathf.Clamp(value, 0, options.Count - 1);
            RefreshShownValue();
            onValueChanged.Invoke(m_Value);
        }
    }
    void Start() => RefreshShownValue();
    public void RefreshShownValue() { if (captionText != null) captionText.text = options.Count > 0 ? options[Mathf.Clamp(m_Value, 0, options.Count - 1)].text : ""; }
    public void AddOptions(List<OptionData> list) { options.AddRange(list); RefreshShownValue(); }
    public void AddOptions(List<string> list) => AddOptions(list.Select(s => new OptionData(s)).ToList());
    public void ClearOptions() { options.Clear(); m_Value = 0; RefreshShownValue(); }
}

public class ScrollRect : UIBehaviour
{
    [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
    public ScrollRectEvent onValueChanged = new ScrollRectEvent();
    public RectTransform content, viewport;
    float Range => content.sizeDelta.y - (viewport != null ? viewport : (RectTransform)transform).sizeDelta.y;
    // 1 is the top (content at y = 0), 0 the bottom (content moved up by its overflow).
    public float verticalNormalizedPosition
    {
        get => Range <= 0 ? 1 : 1 - content.localPosition.y / Range;
        set => content.localPosition = new Vector3(content.localPosition.x, (1 - value) * Math.Max(0, Range), content.localPosition.z);
    }
    public Vector2 normalizedPosition => new Vector2(0, verticalNormalizedPosition);
    Vector3 prevPosition; int prevItems = -1;
    // Like Unity's LateUpdate: content moved, or its layout changed (items added or removed), raises onValueChanged.
    void Update()
    {
        if (content == null) return;
        int items = content.GetComponentsInChildren<Transform>().Length;
        if (content.localPosition == prevPosition && items == prevItems) return;
        prevPosition = content.localPosition; prevItems = items;
        onValueChanged.Invoke(normalizedPosition);
    }
}
