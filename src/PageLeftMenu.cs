/*
 * Switches which tab of a page's left menu is shown. showPage hides every container but the chosen
 * one, greys every menu label and colours the chosen one blue, then tells EditContent to activate
 * the parent Page. The id it stores in activeId picks the container for the offset, move-below and
 * element-list methods, so those act on whatever tab showPage last chose.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PageLeftMenu : MonoBehaviour
{
    public RectTransform menuButton;
    public RawImage logo;
    public List<UIContainer> containers;
    public List<UIButton> leftMenuItems;

    public int activeId;

    public void showPage(int id)
    {
        activeId = id;

        foreach(UIContainer c in containers) c.gameObject.SetActive(false);
        // The id must be a valid index into both containers and leftMenuItems, since both lists
        // are indexed with it.
        containers[id].gameObject.SetActive(true);

        Color clr;
        ColorUtility.TryParseHtmlString("#797878", out clr);

        foreach (UIButton lmi in leftMenuItems) lmi.text.rescaleObject.GetComponent<Text>().color = clr;
        leftMenuItems[id].text.rescaleObject.GetComponent<Text>().color= Color.blue;

        EditContent.instance.ActivatePage(transform.parent.GetComponent<Page>());
    }

    public float activeTopOffset()
    {
        return containers[activeId].GetOffset();
    }

    public void activeMoveBelow(UIElement resized, float shift)
    {
        containers[activeId].MoveBelow(resized, shift);
    }

    public List<UIElement> getActiveElements()
    {
        List<UIElement> elements = new List<UIElement>();
        foreach (Transform el in containers[activeId].container.transform)
        {
            // Children whose UIElement type is Special are left out of the list.
            if (el.GetComponent<UIElement>().type != ElementType.Special)
            {
                elements.Add(el.GetComponent<UIElement>());
            }
        }
        return elements;
    }
}
