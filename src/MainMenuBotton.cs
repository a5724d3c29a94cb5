/*
 * Main menu button that swaps label and icon positions when toggled, shows its action controls
 * while selected, and picks a label colour that contrasts with its background.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuBotton : UIButton
{
    public Image iconImage;
    public string NameBackgroundImage;
    public RawImage icon;
    public Text buttonName;
    public RawImage background;
    public Color backgroundButton;
    public Color selectedColor;
    public GameObject actions;
    public Color originalColor = Color.clear;

    /// <summary>
    /// SwitchBackgroundColor may replace the black set here with white before the label takes
    /// originalColor.
    /// </summary>
    public void Start()
    {
        originalColor = Color.black;
        backgroundButton = Color.white;
        SwitchBackgroundColor();
        buttonName.color = originalColor;
    }

    /// <summary>
    /// Every call swaps the icon and label positions, so they stay right only while on and off
    /// calls alternate. originalColor is read from the label only while it is still Color.clear,
    /// which holds only before Start has run.
    /// </summary>
    public void SwitchMenuButton(bool isOn)
    {
        if (icon)
        {
            Vector2 tmpPos = icon.GetComponentInParent<UIElement>().trans.anchoredPosition;
            icon.GetComponentInParent<UIElement>().trans.anchoredPosition = buttonName.GetComponentInParent<UIElement>().trans.anchoredPosition;
            buttonName.GetComponentInParent<UIElement>().trans.anchoredPosition = tmpPos;
            icon.gameObject.SetActive(!isOn);
        }
        actions.SetActive(isOn);

        if (isOn)
        {
            if (originalColor == Color.clear)
            {
                originalColor = buttonName.color;
            }
            buttonName.color = selectedColor;
        }
        else
        {
            buttonName.color = originalColor;
        }
    }

    public void DeleteMainMenuButton()
    {
        EditContent.instance.DeleteMainMenuButton(this);
    }

    public void EditMainMenuButton()
    {
        Constructor.instance.addButtonWindow.GetComponent<AddMainButton>().EditButton(this);
    }

    /// <summary>
    /// Any RawImage channel at 0.5 or above gives black text, otherwise white: (0.2, 0.6, 0.1)
    /// gives black and (0.3, 0.3, 0.3) gives white. Alpha is ignored, and without a RawImage
    /// nothing changes.
    /// </summary>
    public void SwitchBackgroundColor()
    {
        if (gameObject.GetComponent<RawImage>())
        {
            if (gameObject.GetComponent<RawImage>().color.r >= 0.5f)
            {
                originalColor = Color.black;
            }
            else if (gameObject.GetComponent<RawImage>().color.g >= 0.5f)
            {
                originalColor = Color.black;
            }
            else if (gameObject.GetComponent<RawImage>().color.b >= 0.5f)
            {
                originalColor = Color.black;
            }
            else
            {
                originalColor = Color.white;
            }
        }
    }
}
