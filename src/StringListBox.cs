using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list of text rows with one selected row.
/// Rows are children made from itemPrefab (a StringListBoxItem); the height grows by itemHeight per
/// row, as MediaListBox does. Rows leave the list as soon as they are removed, so Items and
/// StringItems are right in the same frame.
/// </summary>
public class StringListBox : MonoBehaviour
{
    public GameObject itemPrefab;
    public int itemHeight = 28;
    public Color selectedItemColor = Color.white;
    public Color unselectedItemColor = Color.black;

    public StringListBoxItem SelectedItem { get; private set; }

    public List<StringListBoxItem> Items
    {
        get
        {
            List<StringListBoxItem> result = new List<StringListBoxItem>();
            for (int i = 0; i < transform.childCount; i++)
            {
                StringListBoxItem item = transform.GetChild(i).GetComponent<StringListBoxItem>();
                if (item != null)
                {
                    result.Add(item);
                }
            }
            return result;
        }
    }

    /// <summary>
    /// A new list each time, so whoever keeps it is not changed by later edits of the box.
    /// </summary>
    public List<string> StringItems
    {
        get { return Items.ConvertAll(item => item.text.text); }
    }

    public void Add(string value)
    {
        StringListBoxItem item = Instantiate(itemPrefab, transform, false).GetComponent<StringListBoxItem>();
        item.text.text = value;
        item.text.color = unselectedItemColor;
        UpdateHeight();
    }

    public void Clear()
    {
        foreach (StringListBoxItem item in Items)
        {
            RemoveItem(item);
        }
        SelectedItem = null;
        UpdateHeight();
    }

    public void Select(StringListBoxItem selected)
    {
        SelectedItem = selected;
        foreach (StringListBoxItem item in Items)
        {
            item.text.color = item == selected ? selectedItemColor : unselectedItemColor;
        }
    }

    public void MoveUpSelected()
    {
        if (SelectedItem == null) return;
        int index = SelectedItem.transform.GetSiblingIndex();
        if (index > 0)
        {
            SelectedItem.transform.SetSiblingIndex(index - 1);
        }
    }

    public void MoveDownSelected()
    {
        if (SelectedItem == null) return;
        int index = SelectedItem.transform.GetSiblingIndex();
        if (index < transform.childCount - 1)
        {
            SelectedItem.transform.SetSiblingIndex(index + 1);
        }
    }

    public void RemoveSelected()
    {
        if (SelectedItem == null) return;
        RemoveItem(SelectedItem);
        SelectedItem = null;
        UpdateHeight();
    }

    void RemoveItem(StringListBoxItem item)
    {
        item.transform.SetParent(null, false);
        Destroy(item.gameObject);
    }

    void UpdateHeight()
    {
        RectTransform rect = GetComponent<RectTransform>();
        if (rect != null)
        {
            rect.sizeDelta = new Vector2(rect.sizeDelta.x, transform.childCount * itemHeight);
        }
    }
}
