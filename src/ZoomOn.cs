/*
 * Sets a zoom flag while the pointer is over this UI element and clears it on exit. The flag is
 * stored on EditContent.instance, so every ZoomOn component shares it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ZoomOn : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    bool _zoomOn
    {
        get
        {
            return EditContent.instance.ZoomOn;
        }
        set
        {
            EditContent.instance.ZoomOn = value;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!_zoomOn)
        {
            _zoomOn = true;
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        _zoomOn = false;
    }
}
