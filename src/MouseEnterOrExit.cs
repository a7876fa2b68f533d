using UnityEngine;

/// <summary>
/// On a product slot's "Tip": LeftMenuManger hands it the bigger preview (ShowObject).
/// </summary>
public class MouseEnterOrExit : MonoBehaviour
{
    public GameObject ShowObject;
}
