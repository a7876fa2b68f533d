using UnityEngine;

/// <summary>
/// A window under the Canvas, loaded once by UIBaseManger.GetWindow, which calls Init.
/// Open keeps its argument in JsonValue and shows the window; Close hides it.
/// </summary>
public abstract class UIBase : MonoBehaviour
{
    public string JsonValue;
    /// <summary>Popups are closed by UIBaseManger.ClosePopPanel.</summary>
    public bool IsPopup;

    public abstract void Init();

    public virtual void Open(string str)
    {
        JsonValue = str;
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
    }

    public virtual void Close()
    {
        gameObject.SetActive(false);
    }

    /// <summary>Called every frame; panels that poll override it.</summary>
    public virtual void Update()
    {
    }
}
