/*
 * Links the selected button element to a page and previews its image. OnEnable rebuilds the
 * dropdown with a "none" entry at index 0 followed by one entry per page item named by its
 * InputField text, so index i + 1 maps to pg.pageItems[i], and OnDDSelect writes that mapping back
 * to pageLink.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ButtonEditMenu : MonoBehaviour {
    public Dropdown dropDown;
    public Paginator pg;
    public RawImage image;

    public void OnDDSelect()
    {
        if (SelectRect.sChecker.type == ElementType.Button)
        {
            UIButton b = SelectRect.sChecker as UIButton;
            if (dropDown.value != 0)
                b.pageLink = pg.pageItems[dropDown.value - 1];
            else
                b.pageLink = null;
        }
    }

    void OnEnable()
    {
        dropDown.ClearOptions();
        List<string> options = new List<string>();
        options.Add("Нет");
        foreach (GameObject go in pg.pageItems)
            options.Add(go.GetComponentInChildren<InputField>().text);
        dropDown.AddOptions(options);
        if (SelectRect.sChecker.type == ElementType.Button)
        {
            UIButton b = SelectRect.sChecker as UIButton;
            if (b.pageLink == null)
                dropDown.value = 0;
            else
            {
                // If pageLink matches no page item, the value is not set here.
                for(int i = 0, l = pg.pageItems.Count; i < l; i++)
                    if (b.pageLink == pg.pageItems[i])
                    {
                        dropDown.value = i + 1;
                    }
            }

            // Runs only when the texture differs; it fits the image to 100 units on its longer
            // side, keeping aspect, so 400×200 becomes 100×50 and 200×400 becomes 50×100.
            if (image.texture != b.rescaleObject.GetComponent<RawImage>().texture)
            {
                image.texture = b.rescaleObject.GetComponent<RawImage>().texture;
                image.SetNativeSize();
                if (image.rectTransform.sizeDelta.x > image.rectTransform.sizeDelta.y)
                {
                    image.rectTransform.sizeDelta = new Vector2(100, 100 / image.rectTransform.sizeDelta.x * image.rectTransform.sizeDelta.y);
                }
                else
                {
                    image.rectTransform.sizeDelta = new Vector2(100 / image.rectTransform.sizeDelta.y * image.rectTransform.sizeDelta.x, 100);
                }
            }
        }
    }

    /// <summary>
    /// Moves the selection to the button's image element and hides this menu.
    /// </summary>
    public void imageEditClick()
    {
        if (SelectRect.sChecker.type == ElementType.Button)
        {
            SelectRect.select((SelectRect.sChecker as UIButton).image);
            Debug.Log("clicked");
            gameObject.SetActive(false);
        }
    }
}
