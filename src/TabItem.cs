/*
 * A header tab that shows its linked objects and recolors its button when selected. Selection goes
 * through the onSelect event, which the manager handles with the header tab group. A tab marked
 * IsStart raises the event once, in Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TabItem : MonoBehaviour
{
    public List<GameObject> refObjects;

    public delegate void TabHandler(TabItem sender, List<TabItem> tabGroup);
    public event TabHandler onSelect;

    public bool IsStart;
    public bool IsSelected;

    public Color colorSelected;
    public Color colorUnselected;

    private void Awake()
    {
        // The empty handler keeps onSelect from ever being null, so raising it needs no check.
        onSelect += (TabItem sender, List<TabItem> tabGroup) => { };
    }

    private void Start()
    {
        onSelect += MediaControlManager.Instance.OnTabSelect;
        if (this.IsStart)
        {
            this.onSelect(this, MediaControlManager.Instance.headerTabItems);
        }
    }

    public void OnSelect()
    {
        this.onSelect(this,MediaControlManager.Instance.headerTabItems);
    }

    public void Select(bool selected)
    {
        foreach (var item in refObjects)
        {
            item.SetActive(selected);
        }

        Button btn = GetComponent<Button>();
        // ColorBlock is a struct, so the changed copy must be assigned back to the button to take
        // effect.
        ColorBlock block = btn.colors;
        if (selected)
        {
            block.normalColor = colorSelected;
            btn.colors = block;
        }
        else
        {
            block.normalColor = colorUnselected;
            btn.colors = block;
        }

        this.IsSelected = selected;
    }
}
