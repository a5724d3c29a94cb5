/*
 * A button element with optional page link, URLs and alternate text. It opens the shared attach
 * page for itself behind the mask window.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIButton : UIElement
{
    public GameObject pageLink;
    public string url;
    public string urlEng;
    public UIElement image;
    public UIElement text;
    public string engText;

    protected override void Awake()
    {
        base.Awake();
        if (image)
        {
            image.enabled = false;
        }
    }

    /// <summary>
    /// The button is registered with the attach page before the page is shown. Then the mask
    /// records the page's place so it can put the page back later.
    /// </summary>
    public void ShowAttachPage()
    {
        EditContent.instance.attachPage.SetCurrentButton(this);
        EditContent.instance.attachPage.gameObject.SetActive(true);
        EditContent.instance.UIMaskWindow.EnableMask(EditContent.instance.attachPage.transform);
    }
}
