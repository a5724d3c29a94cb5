/*
 * A hoverable menu entry that invokes event e when clicked. On enter, it clears SelectRect's
 * selection, tints the text, shows the background and moves the drop-down up into the grandparent.
 * On exit, it undoes all this and puts the drop-down back under the button, unless the pointer has
 * moved onto the drop-down. Hide does the same reset with no pointer check.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class SelectButton : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    public Color defaultColor;
    public Color overColor;
    public GameObject background;
    public GameObject dropDown;
    public Text text;
    public UnityEvent e;

    public void OnPointerClick(PointerEventData eventData)
    {
        e.Invoke();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        SelectRect.unselect();
        if (text != null)
        {
            text.color = overColor;
        }
        if (background != null)
        {
            background.SetActive(true);
        }
        if (dropDown != null)
        {
            dropDown.SetActive(true);
            // With worldPositionStays set to true, the drop-down keeps its on-screen place. The
            // sibling index places it where the button's parent sits in the grandparent.
            dropDown.transform.SetParent(transform.parent.parent, true);
            dropDown.transform.SetSiblingIndex(transform.parent.GetSiblingIndex());
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (dropDown != null)
        {
            RectTransform r = (RectTransform)dropDown.transform;

            // If the pointer lies inside the drop-down's rect, everything stays shown, so moving
            // from the button into its drop-down keeps the drop-down open.
            if(r.rect.Contains(r.InverseTransformPoint(Input.mousePosition)))
            {
                return;
            }
            dropDown.SetActive(false);
            dropDown.transform.SetParent(transform, true);
        }

        if (text != null)
        {
            text.color = defaultColor;
        }
        if (background != null)
        {
            background.SetActive(false);
        }
    }

    public void Hide()
    {
        if (dropDown != null)
        {
            dropDown.SetActive(false);
            dropDown.transform.SetParent(transform, true);
        }

        if (text != null)
        {
            text.color = defaultColor;
        }
        if (background != null)
        {
            background.SetActive(false);
        }
    }
}
