/*
 * Shows one type in the linking panel as a collapsible header with a grid of class items beneath
 * it. Clicking the header toggles IsSelected, which here means expanded: it recolours the header
 * and arrow, shows or hides the scroll view and turns the arrow. The linking panel reads the
 * classes ticked under this type through GetSelectedItems.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIInteractiveScheludeLink : MonoBehaviour, IPointerClickHandler
{
    public CFilter m_Filter;
    public Text m_txtFilterName;
    public Color m_colorSelected;
    public Color m_colorUnselected;

    public GameObject m_ScrollView;
    public RectTransform m_GridItems;
    public Image m_imgArrow;


    public CFilter Filter
    {
        get { return m_Filter; }
        set
        {
            m_Filter = value;
            m_txtFilterName.text = value.m_sName;
        }
    }
    /// <summary>
    /// Public field: writing it directly skips the colours, visibility and rotation that IsSelected
    /// applies.
    /// </summary>
    public bool m_bIsSelected;
    public bool IsSelected
    {
        get { return m_bIsSelected; }
        set { Select(value); }
    }
    /// <summary>
    /// Starts collapsed whatever the serialized flag says, so the visuals match the state from the
    /// first frame.
    /// </summary>
    private void Start()
    {
        IsSelected = false;
    }

    private void Select(bool _value)
    {
        m_bIsSelected = _value;
        GetComponent<Image>().color = m_bIsSelected ? m_colorSelected : m_colorUnselected;
        m_imgArrow.color = m_bIsSelected ? Color.white : Color.black;
        m_ScrollView.SetActive(m_bIsSelected);

        // Flips the arrow when expanded; the collapsed state has no rotation.
        m_imgArrow.GetComponent<RectTransform>().localRotation = m_bIsSelected ? new Quaternion(0, 0, 180, 0) : Quaternion.identity;
    }

    public void OnPointerClick(PointerEventData ed)
    {
        IsSelected = !IsSelected;
    }

    /// <summary>
    /// Returns the groups of ticked items in grid order, or an empty list when none are ticked.
    /// </summary>
    public List<CGroup> GetSelectedItems()
    {
        List<CGroup> _items = new List<CGroup>();

        for (int i = 0; i < m_GridItems.childCount; i++)
        {
            if (m_GridItems.GetChild(i).GetComponent<UIInteractiveScheludeLinkItem>().IsSelected)
            {
                _items.Add(m_GridItems.GetChild(i).GetComponent<UIInteractiveScheludeLinkItem>().Group);
            }
        }

        return _items;
    }
    /// <summary>
    /// Gives the same selection as GetSelectedItems, but as each group's ToString text, which is
    /// also the label its item shows.
    /// </summary>
    public List<string> GetStringItems()
    {
        List<string> _items = new List<string>();

        for (int i = 0; i < m_GridItems.childCount; i++)
        {
            if (m_GridItems.GetChild(i).GetComponent<UIInteractiveScheludeLinkItem>().IsSelected)
            {
                _items.Add(m_GridItems.GetChild(i).GetComponent<UIInteractiveScheludeLinkItem>().Group.ToString());
            }
        }

        return _items;
    }
}
