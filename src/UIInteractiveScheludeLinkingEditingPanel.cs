/*
 * Edits which classes belong to which type. LoadFilters stores the schedule and builds one
 * collapsible row per type, each holding one item per class. An item is ticked when that class's
 * filter list already holds the type's name. btnSaveClick rewrites every class's filter list from
 * the ticks, so LoadFilters must run first.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIInteractiveScheludeLinkingEditingPanel : MonoBehaviour
{
    public CInteractiveSchedule m_InteractiveSchelude;

    public GameObject m_prefUIInteractiveScheludeLink;
    public GameObject m_prefUIInteractiveScheludeLinkItem;

    public RectTransform m_GridFilters;
    public Button m_btnSave;
    private void Awake()
    {
        m_btnSave.onClick.AddListener(btnSaveClick);
    }
    public void LoadFilters(CInteractiveSchedule interactiveSchelude)
    {
        m_InteractiveSchelude = interactiveSchelude;
        ClearChildren.Clear(m_GridFilters);
        foreach (CFilter iter in interactiveSchelude.m_listFilters)
        {
            GameObject _instance = GameObject.Instantiate(m_prefUIInteractiveScheludeLink);
            _instance.transform.SetParent(m_GridFilters);
            _instance.GetComponent<UIInteractiveScheludeLink>().Filter = iter;
            foreach (CGroup iter2 in interactiveSchelude.m_listGroups)
            {
                GameObject _instance2 = GameObject.Instantiate(m_prefUIInteractiveScheludeLinkItem);
                _instance2.transform.SetParent(_instance.GetComponent<UIInteractiveScheludeLink>().m_GridItems);
                _instance2.GetComponent<UIInteractiveScheludeLinkItem>().Group = iter2;
                _instance2.GetComponent<UIInteractiveScheludeLinkItem>().IsSelected = iter2.m_listFilters.Contains(iter.m_sName);
            }
        }
    }

    /// <summary>
    /// All lists are cleared first, so a class ticked under no type ends with an empty list. For
    /// example, a class ticked under Lab and Sport gets Lab, Sport, in the grid's type order.
    /// </summary>
    public void btnSaveClick()
    {
        foreach (CGroup iter in m_InteractiveSchelude.m_listGroups)
        {
            iter.m_listFilters.Clear();
        }
        //Filter
        for (int i = 0; i < m_GridFilters.childCount; i++)
        {
            //Group
            foreach (CGroup iter in m_GridFilters.GetChild(i).GetComponent<UIInteractiveScheludeLink>().GetSelectedItems())
            {
                // Links are stored by type name; a type rename is carried to them by the editor.
                iter.m_listFilters.Add(m_GridFilters.GetChild(i).GetComponent<UIInteractiveScheludeLink>().Filter.m_sName);
            }
        }
    }
}
