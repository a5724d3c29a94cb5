/*
 * Shows the manager's media list as child rows built from a prefab, and grows its own height by
 * itemHeight for each row. Enabling subscribes to the manager and requests a download;
 * MediaListLoaded then rebuilds every row, and disabling clears the rows and unsubscribes. Checked
 * rows are collected in selectedItems, with the select-all toggle kept in step. Rows alternate
 * background colours by position, and the pressed row is highlighted as selectedItem.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MediaListBox : MonoBehaviour
{
    /// <summary>
    /// Pixels added to the height for each added row and removed for each removed row; Clear sets
    /// the height to 0.
    /// </summary>
    public int itemHeight = 28;
    public RectTransform rect
    {
        get { return GetComponent<RectTransform>(); }
    }

    public Color even;
    public Color uneven;
    public Color selectedItemColor;
    public Color unselectedItemColor;

    public Toggle chk_SelectAll;

    #region Списки элементов и выбранных
    /// <summary>
    /// Rebuilt from the current children on each access, in sibling order, skipping children
    /// without a MediaListBoxItem.
    /// </summary>
    public List<MediaListBoxItem> Items
    {
        get { return GetItems(); }
    }

    public List<MediaListBoxItem> selectedItems;

    public MediaListBoxItem selectedItem;
    #endregion

    /// <summary>
    /// True when no row is unchecked, so an empty list also counts as all selected.
    /// </summary>
    public bool IsAllSelected
    {
        get { return _isAllSelected(); }
    }

    public Text txtStatus;

    public event ListBoxItemHandler SelectionChanged;

    private void Awake()
    {
        chk_SelectAll.onValueChanged.AddListener(On_CheckSelectAll_ValueChanged);

        // An empty handler so OnItemSelected can raise the event with no subscribers.
        SelectionChanged += delegate { };
    }
    private void Start()
    {
        foreach (MediaListBoxItem item in Items)
        {
            // Rows that Add has already subscribed (a list loaded before Start) keep one handler each.
            item.Checked -= OnItemChecked;
            item.Checked += OnItemChecked;
            item.Unchecked -= OnItemUnchecked;
            item.Unchecked += OnItemUnchecked;
        }
        RefreshItemColors();
    }

    /// <summary>
    /// Each activation subscribes and requests a fresh download, and the rows are built once
    /// MediaListLoaded arrives. OnDisable undoes the subscriptions, so handlers are not doubled
    /// across enable cycles.
    /// </summary>
    private void OnEnable()
    {
        Debug.Log(gameObject.name + ": OnEnable()");
        txtStatus.text = "ЗАГРУЗКА...";
        Singleton<MediaControlManager>.Instance.NetDone += OnNetDone;
        Singleton<MediaControlManager>.Instance.MediaListLoaded += OnMediaListLoaded;
        Singleton<MediaControlManager>.Instance.StartLoadMediaList();
    }

    private void OnDisable()
    {
        Debug.Log(gameObject.name + ": OnDisable()");
        txtStatus.text = "";
        Clear();
        
        Singleton<MediaControlManager>.Instance.NetDone -= OnNetDone;
        Singleton<MediaControlManager>.Instance.MediaListLoaded -= OnMediaListLoaded;
    }

    /// <summary>
    /// Subscribes the row and grows the height; the caller sets the row's data after this.
    /// </summary>
    public void Add(MediaListBoxItem item)
    {
        item.transform.parent = transform;
        item.Checked += OnItemChecked;
        item.Unchecked += OnItemUnchecked;
        item.Select += OnItemSelected;
        rect.sizeDelta = new Vector2(rect.sizeDelta.x, rect.sizeDelta.y + itemHeight);
        RefreshItemColors();
    }

    public void Remove(List<MediaListBoxItem> items)
    {
        foreach (MediaListBoxItem item in items)
        {
            item.Checked -= OnItemChecked;
            item.Unchecked -= OnItemUnchecked;
            item.Select -= OnItemSelected;
            // Destroy is deferred to the end of the frame, so the row leaves the list first and the
            // colours below are counted without it.
            item.transform.SetParent(null);
            Destroy(item.gameObject);
            rect.sizeDelta = new Vector2(rect.sizeDelta.x, rect.sizeDelta.y - itemHeight);
        }
        RefreshItemColors();
    }

    public void Clear()
    {
        int c = transform.childCount;
        for(int i = c - 1; i >= 0; i--)
        {
            // Destroy is deferred to the end of the frame, so a list in use lets each row go at
            // once and rows added in the same frame get their colours from their own places. A
            // list being disabled or destroyed leaves its children as they are; its rows are gone
            // by its next load.
            Transform row = transform.GetChild(i);
            Destroy(row.gameObject);
            if (isActiveAndEnabled) row.SetParent(null);
        }
        rect.sizeDelta = new Vector2(rect.sizeDelta.x, 0);
        selectedItems.Clear();
        selectedItem = null;
    }

    public void OnItemChecked(MediaListBoxItem item)
    {
        selectedItems.Add(item);

        // The listener is detached while the select-all toggle changes, so turning it on does not
        // run On_CheckSelectAll_ValueChanged and reset every row. With three rows, checking the
        // last unchecked one turns select-all on silently.
        chk_SelectAll.onValueChanged.RemoveListener(On_CheckSelectAll_ValueChanged);
        if (IsAllSelected && !chk_SelectAll.isOn)
        {
            chk_SelectAll.isOn = true;
        }
        chk_SelectAll.onValueChanged.AddListener(On_CheckSelectAll_ValueChanged);
    }

    public void OnItemUnchecked(MediaListBoxItem item)
    {
        selectedItems.Remove(item);

        // Unchecking one row turns select-all off without unchecking the others.
        chk_SelectAll.onValueChanged.RemoveListener(On_CheckSelectAll_ValueChanged);
        if (!IsAllSelected && chk_SelectAll.isOn)
        {
            chk_SelectAll.isOn = false;
        }
        chk_SelectAll.onValueChanged.AddListener(On_CheckSelectAll_ValueChanged);
    }

    /// <summary>
    /// A row's toggle raises Checked or Unchecked only when its value actually changes, so
    /// selectedItems gains or loses just those rows and gets no duplicates.
    /// </summary>
    public void On_CheckSelectAll_ValueChanged(bool value)
    {
        foreach (MediaListBoxItem item in Items)
        {
            item.chkSelected.isOn = value;
        }
    }

    private bool _isAllSelected()
    {
        bool result = true;
        foreach (MediaListBoxItem item in Items)
        {
            if (!item.chkSelected.isOn)
            {
                result = false;
                break;
            }
        }
        return result;
    }

    public void RefreshItemColors()
    {
        foreach (MediaListBoxItem item in Items)
        {
            // Counts from 1 by sibling index: index 0 gets uneven, index 1 gets even, index 2 gets
            // uneven.
            if ((item.transform.GetSiblingIndex() + 1) % 2 == 0)
            {
                item.SetRowColor(even);
            }
            else
            {
                item.SetRowColor(uneven);
            }
        }
    }

    private List<MediaListBoxItem> GetItems()
    {
        List<MediaListBoxItem> result = new List<MediaListBoxItem>();
        int c = transform.childCount;
        for (int i = 0; i < c; i++)
        {
            MediaListBoxItem item = transform.GetChild(i).GetComponent<MediaListBoxItem>();
            if (item != null)
            {
                result.Add(item);
            }
        }
        return result;
    }

    public void OnNetDone(NetHandleData eventData)
    {
    }

    public void OnMediaListLoaded(List<MediaFileInfo> mediaFiles)
    {
        LoadListFromManager();
    }

    /// <summary>
    /// Rebuilds every row from the manager's current list. Each row is parented and coloured by Add
    /// before its fileInfo fills the texts.
    /// </summary>
    public void LoadListFromManager()
    {
        Clear();
        txtStatus.text = "ЗАГРУЗКА...";

        if (Singleton<MediaControlManager>.Instance.mediaFiles.Count > 0)
        {
            foreach (MediaFileInfo info in Singleton<MediaControlManager>.Instance.mediaFiles)
            {
                MediaListBoxItem item = Instantiate(Singleton<MediaControlManager>.Instance.MediaListBoxItemPrefab).GetComponent<MediaListBoxItem>();
                Add(item);
                item.fileInfo = info;
            }
            txtStatus.text = "";
        }
        else
        {
            txtStatus.text = "Нет файлов.";
        }
    }

    public void OnItemSelected(MediaListBoxItem item)
    {
        // Listeners hear the selection before the colours change; only the pressed row gets
        // selectedItemColor.
        SelectionChanged(item);

        foreach (MediaListBoxItem _item in Items)
        {
            if (_item == item)
            {
                _item.SetTextColor(selectedItemColor);
            }
            else
            {
                _item.SetTextColor(unselectedItemColor);
            }
        }
        selectedItem = item;
    }
}
