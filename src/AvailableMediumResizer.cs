/*
 * Resizes the parent AvailableMedium when this handle is dragged and shows a resize cursor over
 * it; both do nothing while the medium is in free position.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AvailableMediumResizer : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler, IDragHandler
{
	public void OnDrag(PointerEventData eventData)
	{
		// Dividing by the editor's scale turns screen pixels into local units. Subtracting delta.x
		// makes a leftward drag widen the medium.
		Vector2 delta = eventData.delta / EditContent.instance.trans.lossyScale.x;
		RectTransform rectTransform = base.transform.parent as RectTransform;
		if (!base.transform.parent.GetComponent<AvailableMedium>().freePosition)
		{
			base.transform.parent.GetComponent<AvailableMedium>().SetWidth(rectTransform.sizeDelta.x - delta.x);
		}
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		if (!base.transform.parent.GetComponent<AvailableMedium>().freePosition)
		{
			Cursor.SetCursor(SelectRect.instance.left, new Vector2(16f, 16f), CursorMode.Auto);
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		// The cursor stays in place during a drag even when the pointer leaves the handle.
		if (!eventData.dragging)
		{
			Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
		}
	}
}
