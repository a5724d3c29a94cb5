/*
 * Builds the sidebar of page items, which act as radio buttons. Each CreateNewPage overload clones
 * the prefab into pageSidebar and switches the add-page item off. It then wires the new
 * SwitchButton to every existing item so that pressing either one switches the other off.
 * Reposition stacks the sidebar's children 175 units apart, keeps the add-page item last and sizes
 * the sidebar to fit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class Paginator : MonoBehaviour
{

    public GameObject pageSidebar;
    public GameObject pageItemPrefab;
    public GameObject addPageItem;
    public List<GameObject> pageItems = new List<GameObject>();

    /// <summary>
    /// Returns the new item's index in pageItems. The item starts switched off, and the caller's
    /// action runs on press. It stands right after the page's other items, in pageItems and in
    /// the sidebar, as saving and loading read a page's items in that order.
    /// </summary>
    public int CreateNewPage(Page page, UnityAction call)
    {
        addPageItem.GetComponent<SwitchButton>().diableSwitch();
        // The new item goes one past the page's last item: if that page's items sit at indices 2
        // to 4, at is 5.
        int at = pageItems.FindLastIndex(item => item.GetComponent<SwitchButton>().page == page) + 1;

        GameObject pg = Instantiate(pageItemPrefab);
        pg.SetActive(true);
        pg.transform.SetParent(pageSidebar.transform, false);
        // Puts the new object right after that item among the sidebar's children, so the sidebar
        // order follows pageItems.
        pg.transform.SetSiblingIndex(pageItems[at - 1].transform.GetSiblingIndex() + 1);
        
        Reposition();

        SwitchButton switchButton = pg.GetComponent<SwitchButton>();
        switchButton.diableSwitch();
        switchButton.OnPress.AddListener(call);
        switchButton.page = page;
        switchButton.parentPage = null;

        if (pageItems.Count != 0)
        {
            SwitchButton sbtn;
            foreach (GameObject item in pageItems)
            {
                sbtn = item.GetComponent<SwitchButton>();
                // Listeners are added in both directions and never removed here, so each press of
                // an old item switches the new one off and each press of the new one switches
                // every old one off.
                sbtn.OnPress.AddListener(switchButton.diableSwitch);
                switchButton.OnPress.AddListener(sbtn.diableSwitch);
                // After this loop no item is switched on, and this overload leaves the new one off
                // as well.
                sbtn.diableSwitch();
            }
        }

        pageItems.Insert(at, pg);

        return at;
    }
    
    /// <summary>
    /// Appends the item at the end, and a press on it goes to EditContent.ActivatePageItem. Unlike
    /// the other overload, it switches the new item on last, so that item ends up selected.
    /// </summary>
    public int CreateNewPage(Page page)
    {
        addPageItem.GetComponent<SwitchButton>().diableSwitch();

        GameObject pg = Instantiate(pageItemPrefab);
        pg.SetActive(true);
        pg.transform.SetParent(pageSidebar.transform, false);
        
        Reposition();

        SwitchButton switchButton = pg.GetComponent<SwitchButton>();
        switchButton.diableSwitch();
        switchButton.OnPress.AddListener(delegate { EditContent.instance.ActivatePageItem(switchButton); });
        switchButton.page = page;
        switchButton.parentPage = null;

        if (pageItems.Count != 0)
        {
            SwitchButton sbtn;
            foreach (GameObject item in pageItems)
            {
                sbtn = item.GetComponent<SwitchButton>();
                sbtn.OnPress.AddListener(switchButton.diableSwitch);
                switchButton.OnPress.AddListener(sbtn.diableSwitch);
                sbtn.diableSwitch();
            }
        }

        pageItems.Add(pg);

        pg.GetComponent<SwitchButton>().Switch();

        return pageItems.Count - 1;
    }

    public void Reposition()
    {
        addPageItem.transform.SetAsLastSibling();
        // Each child sits at -175 times its sibling index; the third child is at y = -350. The
        // sidebar then gets a height of childCount × 175, for example 700 for four children.
        foreach (RectTransform page in pageSidebar.transform)
        {
            page.anchoredPosition = new Vector2(0f, -175 * page.GetSiblingIndex());
        }
        (pageSidebar.transform as RectTransform).sizeDelta = new Vector2((pageSidebar.transform as RectTransform).sizeDelta.x, pageSidebar.transform.childCount * 175);
    }
}   
