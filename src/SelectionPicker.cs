/*
 * Switches the ScrollRect on a fixed ancestor off while the pointer is held down on this object
 * and back on when it is released, and records the held state in IsDrag.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SelectionPicker : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IPointerEnterHandler ,IPointerExitHandler
{
    public bool _isdrag;
    public bool IsDrag
    {
        get
        {
            return _isdrag;
        }
        set
        {
            _isdrag = value;
        }
    }

    void Start()
    {
    }
    void Update()
    {
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        IsDrag = false;
        // The ScrollRect is looked up five parents up, so this object must sit at that depth. A
        // missing ScrollRect throws on access.
        GameObject scrollPanel = transform.parent.parent.parent.parent.parent.gameObject;
        scrollPanel.GetComponent<UnityEngine.UI.ScrollRect>().enabled = true;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        IsDrag = true;
        GameObject scrollPanel = transform.parent.parent.parent.parent.parent.gameObject;
        scrollPanel.GetComponent<UnityEngine.UI.ScrollRect>().enabled = false;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
    }

    public void OnPointerExit(PointerEventData eventData)
    {
    }
}
