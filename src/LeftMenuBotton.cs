/*
 * Handlers on a left menu item for editing its label, attaching a web page and deleting it along
 * with its container and its page entry in the paginator.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeftMenuBotton : UIButton
{
    public void EditMenuItem()
    {
        AddMainButton buttonEditor = Constructor.instance.leftMenuItemWindow.GetComponent<AddMainButton>();
        // Listeners from a previously edited item are removed before the text is set; otherwise
        // setting the text would write into that item's label.
        buttonEditor.buttonName.onValueChanged.RemoveAllListeners();
        buttonEditor.buttonName.text = text.rescaleObject.GetComponent<Text>().text;
        buttonEditor.buttonName.onValueChanged.AddListener((string txt) =>
        {
            text.rescaleObject.GetComponent<Text>().text = txt;
        });

        EditContent.instance.UIMaskWindow.EnableMask(Constructor.instance.leftMenuItemWindow.transform);
    }

    public void AttachWebPage()
    {
        Constructor.instance.attachWebPageWindow.SetCurrentButton(this);
        EditContent.instance.UIMaskWindow.EnableMask(Constructor.instance.attachWebPageWindow.transform);
    }

    public void DeleteMenuItem()
    {
        PageLeftMenu leftPagePanel = transform.GetComponentInParent<PageLeftMenu>();
        // leftMenuItems and containers are used as parallel lists: the item's index selects the
        // container to destroy.
        int curIndex = leftPagePanel.leftMenuItems.IndexOf(this);
        leftPagePanel.leftMenuItems.Remove(this);
        Destroy(leftPagePanel.containers[curIndex].gameObject);
        leftPagePanel.containers.RemoveAt(curIndex);
        Page currentPage = leftPagePanel.transform.parent.GetComponent<Page>();
        Paginator paginator = EditContent.instance.pageMenu.GetComponent<Paginator>();
        var pageItemsOfPage = paginator.pageItems.FindAll((GameObject pageItem) =>
        {
            return pageItem.GetComponent<SwitchButton>().page == currentPage;
        });
        // For the first item no paginator entry is removed; for the others the same index picks
        // this page's entry, which is destroyed at once so Reposition runs without it.
        if (curIndex != 0)
        {
            paginator.pageItems.Remove(pageItemsOfPage[curIndex]);
            DestroyImmediate(pageItemsOfPage[curIndex]);
            paginator.Reposition();
        }
        Destroy(gameObject);
    }
}
