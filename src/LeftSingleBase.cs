using UnityEngine;

/// <summary>
/// A panel inside LeftMenuManger's prefab that takes the place of the product list (e.g. smart
/// design). LeftMenuManger calls Init once and opens one through OpenSinglePanel.
/// </summary>
public abstract class LeftSingleBase : MonoBehaviour
{
    public abstract void Init();

    public virtual void Open()
    {
        gameObject.SetActive(true);
    }

    public virtual void Close()
    {
        gameObject.SetActive(false);
    }
}
