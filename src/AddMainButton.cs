// Stand-in for the project's missing AddMainButton: the main menu button editor dialog.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Dialog that adds or edits a main menu button (and, as the left menu item window, edits an item's
/// label live). viewType is the view of all main buttons: Button (icon and label) or Tile. icons are
/// the regular icons, exclusiveIcons the parent of extra ones; layouts name icons by sprite.
/// </summary>
public class AddMainButton : MonoBehaviour
{
    public MainButtonViewType viewType = MainButtonViewType.Button;
    public InputField buttonName;
    public InputField buttonEngName;
    public List<Image> icons = new List<Image>();
    public GameObject exclusiveIcons;

    private MainMenuBotton editedButton;
    private bool adding;
    private Image selectedIcon;

    public void AddButton()
    {
        Open(null, "", "", null);
        adding = true;
    }

    public void EditButton(MainMenuBotton button)
    {
        Open(button, button.buttonName.text, button.engText, button.iconImage);
    }

    /// <summary>
    /// Wired to each icon of the dialog.
    /// </summary>
    public void SelectIcon(Image icon)
    {
        selectedIcon = icon;
    }

    /// <summary>
    /// Applies the dialog to the edited button, or creates the new one in the current view, then
    /// closes the dialog with its mask. A new button needs a name.
    /// </summary>
    public void Save()
    {
        string engName = buttonEngName ? buttonEngName.text : "";
        if (editedButton)
        {
            editedButton.buttonName.text = buttonName.text;
            editedButton.engText = engName;
            // Tiles show no icon, but keep the choice for a switch back to the Button view.
            if (selectedIcon)
            {
                editedButton.iconImage = selectedIcon;
                if (viewType == MainButtonViewType.Button && editedButton.icon)
                {
                    editedButton.icon.texture = selectedIcon.sprite.texture;
                }
            }
        }
        else if (adding && !string.IsNullOrEmpty(buttonName.text))
        {
            GameObject item = viewType == MainButtonViewType.Button
                ? EditContent.instance.createMainMenuButton(selectedIcon, buttonName.text, engName)
                : EditContent.instance.createModernMainMenuButton(selectedIcon, buttonName.text, engName);
            item.GetComponent<MainMenuBotton>().iconImage = selectedIcon;
        }
        editedButton = null;
        adding = false;
        EditContent.instance.UIMaskWindow.DisableMask();
    }

    void Open(MainMenuBotton button, string name, string engName, Image icon)
    {
        editedButton = button;
        adding = false;
        selectedIcon = icon ? icon : (icons.Count > 0 ? icons[0] : null);
        // Live-edit listeners from a left menu item must not reach this button.
        buttonName.onValueChanged.RemoveAllListeners();
        buttonName.text = name;
        if (buttonEngName)
        {
            buttonEngName.text = engName;
        }
        EditContent.instance.UIMaskWindow.EnableMask(transform);
    }
}
