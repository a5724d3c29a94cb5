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
        // Moves by the pointer's screen-pixel delta since the last event, so a scaled canvas makes
        // the panel lag or lead the cursor.
        dragObject.anchoredPosition += (Vector2)Input.mousePosition - prevPos;
        prevPos = Input.mousePosition;
    }
}
