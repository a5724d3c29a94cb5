/*
 * Forwards each pointer click as the PointerDown event; the empty default delegate lets it fire
 * without subscribers.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class OnPointerDownSender : MonoBehaviour, IPointerClickHandler
{
    public event UnityAction<PointerEventData> PointerDown = delegate { };

    public void OnPointerClick(PointerEventData eventData)
    {
        PointerDown(eventData);
    }
}
