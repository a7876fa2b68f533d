using UnityEngine;

/// <summary>
/// A view under the Canvas, loaded once by UIManger.OpenPanel, which calls Init.
/// </summary>
public abstract class UIView : MonoBehaviour
{
    public abstract void Init();

    public virtual void Open()
    {
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
    }

    public virtual void Close()
    {
        gameObject.SetActive(false);
    }
}
