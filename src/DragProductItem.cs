using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A product slot of the catalogue that can be dragged into the scene. Dropped over no UI, the
/// product joins the open design (in the clicked room) and guid holds its new GUID.
/// </summary>
public class DragProductItem : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    public int ID;
    public bool canShow;
    public string guid;

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!canShow)
        {
            AlertGlobalTipPanel.Instance.ShowTipsMessgae("该产品暂不支持展示", 3);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!canShow || EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }
        guid = Guid.NewGuid().ToString();
        ShareMethods.currentProgramData.ProductList.Add(new RoomProductDto
        {
            gUID = guid,
            ProductID = ID,
            RoomGUID = ShareMethods.currentClickRoomGUID
        });
    }
}
