// Stand-in for Unity UI's controls: Selectable, Button, Toggle, InputField, Dropdown, ScrollRect.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI;

public class Selectable : MonoBehaviour
{
    public bool interactable = true;
}

public class Button : Selectable, IPointerClickHandler
{
    public class ButtonClickedEvent : UnityEvent { }
    public ButtonClickedEvent onClick = new ButtonClickedEvent();
    public void OnPointerClick(PointerEventData eventData) { if (isActiveAndEnabled && interactable) onClick.Invoke(); }
}

public class Toggle : Selectable, IPointerClickHandler
{
    public bool isOn;
    public void OnPointerClick(PointerEventData eventData) { if (isActiveAndEnabled && interactable) isOn = !isOn; }
}

public class InputField : Selectable
{
    public Text textComponent;
    public Graphic placeholder;
    string m_Text = "";
    // Setting the text shows it and hides the placeholder when not empty.
    public string text
    {
        get => m_Text;
        set
        {
            m_Text = value ?? "";
            if (textComponent != null) textComponent.text = m_Text;
            if (placeholder != null) placeholder.enabled = m_Text.Length == 0;
        }
    }
}

public class Dropdown : Selectable
{
    public class DropdownEvent : UnityEvent<int> { }
    [Serializable]
    public class OptionData
    {
        public string text;
    }
    public DropdownEvent onValueChanged = new DropdownEvent();
    public Text captionText;
    public List<OptionData> options = new List<OptionData>();
    int m_Value;
    // Setting the value clamps it, shows the option and raises onValueChanged when it changed.
    public int value
    {
        set
        {
            if (value == m_Value || options.Count == 0) return;
            m_Value = Math.Clamp(value, 0, options.Count - 1);
            RefreshShownValue();
            onValueChanged.Invoke(m_Value);
        }
    }
    void Start() => RefreshShownValue();
    void RefreshShownValue() { if (captionText != null) captionText.text = options.Count > 0 ? options[Math.Clamp(m_Value, 0, options.Count - 1)].text : ""; }
    public void AddOptions(List<string> list) { options.AddRange(list.Select(s => new OptionData { text = s })); RefreshShownValue(); }
    public void ClearOptions() { options.Clear(); m_Value = 0; RefreshShownValue(); }
}

public class ScrollRect : MonoBehaviour
{
    public class ScrollRectEvent : UnityEvent<Vector2> { }
    public ScrollRectEvent onValueChanged = new ScrollRectEvent();
    public RectTransform content;
    Vector3 prevPosition; int prevItems = -1;
    // Like Unity's LateUpdate: content moved, or its layout changed (items added or removed), raises onValueChanged
    // with the normalized position: y is 1 at the top (content at y = 0), 0 at the bottom (content up by its overflow).
    void Update()
    {
        int items = content.GetComponentsInChildren<Transform>().Length;
        if (content.localPosition.Equals(prevPosition) && items == prevItems) return;
        prevPosition = content.localPosition; prevItems = items;
        float range = content.sizeDelta.y - ((RectTransform)transform).sizeDelta.y;
        onValueChanged.Invoke(new Vector2(0, range <= 0 ? 1 : 1 - content.localPosition.y / range));
    }
}
