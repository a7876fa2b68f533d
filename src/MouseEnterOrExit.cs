using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// On a product slot's "Tip": while the pointer is over it, ShowObject (the bigger preview) shows
/// the slot's thumbnail.
/// </summary>
public class MouseEnterOrExit : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public GameObject ShowObject;

    public void OnPointerEnter(PointerEventData eventData)
    {
        ShowObject.SetActive(true);
        ShowObject.GetComponent<Image>().sprite = transform.parent.Find("Image").GetComponent<Image>().sprite;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        ShowObject.SetActive(false);
    }
}
