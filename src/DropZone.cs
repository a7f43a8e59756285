/*
 * Marks a UI object as a slot that a dragged box can be placed in, used only in the no-offset
 * control mode. Hovering over the zone moves the drag's placeholder here, and dropping sets where
 * the box will be parented. A zone that already contains a Draggable ignores all three events.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DropZone : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (GameManager.hasOffset)
        {
            return;
        }
        if (!canUse(eventData))
        {
            return;
        }
        if (eventData.pointerDrag == null)
            return;

        Draggable d = eventData.pointerDrag.GetComponent<Draggable>();
        if (d != null)
        {
            d.placeHolderParent = this.transform;
        }
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        if (GameManager.hasOffset)
        {
            return;
        }
        if (!canUse(eventData))
        {
            return;
        }
        if (eventData.pointerDrag == null)
            return;

        Draggable d = eventData.pointerDrag.GetComponent<Draggable>();
        // The handler reverts only if the placeholder still points here, so leaving an older zone
        // after entering a new one keeps the new target.
        if (d != null && d.placeHolderParent == this.transform)
        {
            d.placeHolderParent = d.parentToReturnTo;
        }
    }

    public void OnDrop(PointerEventData eventData)
    {
        if (GameManager.hasOffset)
        {
            return;
        }
        if (!canUse(eventData))
        {
            return;
        }
        Draggable d = eventData.pointerDrag.GetComponent<Draggable>();
        if (d != null)
        {
            // The EventSystem delivers the drop before the dragged object's end-drag, so OnEndDrag
            // then parents the box to this zone.
            d.parentToReturnTo = this.transform;
        }
    }

    public bool canUse(PointerEventData eventData)
    {
        //A zone that already holds a box cannot be filled.
        if (GetComponentInChildren<Draggable>())
        {
            return false;
        }
        return true;
    }
}
