// Stand-in for the project's missing UIContainer: the element holding a page's elements.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scroll area of a page (or of one left menu section) that holds its elements. Elements are
/// anchored at the top left of container, full width, one under another with a gap of 5; y runs
/// negative downward and the content grows with them.
/// </summary>
public class UIContainer : UIElement
{
    public RectTransform container;

    private const float GAP = 5;
    private readonly List<UIElement> elements = new List<UIElement>();

    protected override void Awake()
    {
        base.Awake();
        type = ElementType.Container;
        selectable = false;
        if (rescaleObject == null)
        {
            rescaleObject = trans;
        }
        if (container == null)
        {
            container = GetComponent<ScrollRect>().content;
        }
        // Elements already under the content (a copied container) are registered as well.
        foreach (Transform child in container)
        {
            UIElement element = child.GetComponent<UIElement>();
            if (element)
            {
                addElement(element);
            }
        }
    }

    public void addElement(UIElement element)
    {
        if (element.transform.parent != container)
        {
            element.transform.SetParent(container, false);
        }
        if (!elements.Contains(element))
        {
            elements.Add(element);
        }
    }

    public void deleteElement(UIElement element)
    {
        elements.Remove(element);
        if (element.neighbour && element.neighbour.neighbour == element)
        {
            element.neighbour.neighbour = null;
        }
        element.neighbour = null;
    }

    /// <summary>
    /// The y where the next element goes: below the lowest registered element, or the top offset
    /// when there is none.
    /// </summary>
    public float GetOffset()
    {
        float offset = Page.INITIAL_TOP_OFFSET;
        bool any = false;
        foreach (UIElement element in Placed())
        {
            float bottom = element.trans.anchoredPosition.y - element.rescaleObject.sizeDelta.y - GAP;
            offset = any ? Mathf.Min(offset, bottom) : bottom;
            any = true;
        }
        return offset;
    }

    /// <summary>
    /// Growth is always applied; shrinking only while LeftShift is held, as on Page.
    /// </summary>
    public void GrowsContent(float h)
    {
        if (Input.GetKey(KeyCode.LeftShift) || h > 0)
        {
            container.sizeDelta += new Vector2(0, h);
        }
    }

    /// <summary>
    /// Same rule as Page.MoveBelow: the content follows the shift, and the elements below the
    /// resized one move with it only while LeftShift is held.
    /// </summary>
    public void MoveBelow(UIElement resized, float shift)
    {
        float from = resized.trans.anchoredPosition.y;
        GrowsContent(shift);
        if (!Input.GetKey(KeyCode.LeftShift))
        {
            return;
        }
        foreach (UIElement element in Placed())
        {
            if (element.selectable && element.trans.anchoredPosition.y < from)
            {
                element.trans.anchoredPosition -= new Vector2(0, shift);
            }
        }
    }

    /// <summary>
    /// Fits the content height to the elements, for a container filled from a saved layout.
    /// </summary>
    public void SetAutoSize()
    {
        container.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Max(0, -GetOffset()));
    }

    /// <summary>
    /// The scrollbar shows only when the content is taller than the view, and starts at the top.
    /// </summary>
    public void UpdateVerticalScrollbar()
    {
        // The page's own bar: elements in the content (a 3D model's sliders) have scrollbars too.
        Scrollbar bar = GetComponent<ScrollRect>().verticalScrollbar;
        if (bar == null)
        {
            return;
        }
        bar.gameObject.SetActive(container.rect.height > trans.rect.height);
        bar.value = 1;
    }

    /// <summary>
    /// Links elements that share a row (same y, placed side by side by SelectRect) as neighbours,
    /// which a saved layout does not keep.
    /// </summary>
    public void gatherNeighbour()
    {
        List<UIElement> placed = Placed();
        foreach (UIElement element in placed)
        {
            element.neighbour = null;
        }
        for (int i = 0; i < placed.Count; i++)
        {
            for (int j = i + 1; j < placed.Count; j++)
            {
                UIElement a = placed[i], b = placed[j];
                if (a.neighbour == null && b.neighbour == null
                    && Mathf.Abs(a.trans.anchoredPosition.y - b.trans.anchoredPosition.y) < 0.5f
                    && Mathf.Abs(a.trans.anchoredPosition.x - b.trans.anchoredPosition.x) >= 0.5f)
                {
                    a.neighbour = b;
                    b.neighbour = a;
                }
            }
        }
    }

    // Registered elements still alive, without the Special ones that take no place.
    List<UIElement> Placed()
    {
        elements.RemoveAll(e => e == null);
        return elements.FindAll(e => e.type != ElementType.Special && e.trans != null);
    }
}
