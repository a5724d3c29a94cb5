using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DragWindow : MonoBehaviour, IDragHandler, IBeginDragHandler
{
    public RectTransform dragObject;

    private Vector2 prevPos;

    public void OnBeginDrag(PointerEventData eventData)
    {
        prevPos = Input.mousePosition;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Moves by the pointer's screen-pixel delta since the last event, divided by the parent's
        // scale (the canvas scale) so the panel stays under the cursor.
        dragObject.anchoredPosition += ((Vector2)Input.mousePosition - prevPos) / dragObject.parent.lossyScale.x;
        prevPos = Input.mousePosition;
    }
}
