using UnityEngine;

/// <summary>
/// A product slot of the catalogue: the product's ID, whether it can be shown, and the GUID it got
/// in the design.
/// </summary>
public class DragProductItem : MonoBehaviour
{
    public int ID;
    public bool canShow;
    public string guid;
}
