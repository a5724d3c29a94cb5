/*
 * A marker element holding a page link and URL. setParams places and sizes it.
 */
using UnityEngine;

public class UIMark : UIElement
{
    public GameObject pageLink;
    public string url;

    public void setParams(float x, float y, float w, float h, GameObject pageLink)
    {
        trans.anchoredPosition = new Vector2(x, y);
        trans.sizeDelta = new Vector2(w, h);
        this.pageLink = pageLink;
    }
}
