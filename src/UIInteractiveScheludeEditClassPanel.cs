/*
 * Form that edits an existing CGroup in place. Call SetGroup first, because LoadTypes reads
 * m_Group's filters to preselect link items and LoadDepartments reads its department to select a
 * dropdown option. Save writes the inputs back into that same object, raises GroupSave with it and
 * hides the panel. As in the create panel, dropdown index 0 is a placeholder that stands for no
 * department.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIInteractiveScheludeEditClassPanel : MonoBehaviour
{
    public event InteractiveScheludeGroupHandler GroupSave = delegate { };

    public CInteractiveSchedule m_InteractiveSchelude;
    public CGroup m_Group;

    public InputField m_inputClassNumber;
    public InputField m_inputClassWord;
    public InputField m_inputClassCabinet;
    public InputField m_inputClassTeacher;
    public Dropdown m_dropdownClassDepartment;
    public GameObject m_prefUIInteractiveScheludeLinkItem;
    public UIInteractiveScheludeLink m_dropdownTypes;
    public RectTransform m_GridFilters;
    public Button m_btnSave;

    void Awake()
    {
        m_btnSave.onClick.AddListener(btnSaveClick);        
    }

    public void SetGroup(CGroup group)
    {
        m_Group = group;
        // A course of 0 is shown as "0"; it isn't blanked.
        m_inputClassNumber.text = group.m_iCourse.ToString();
        m_inputClassWord.text = group.m_sName;
        m_inputClassCabinet.text = group.m_sCabinet;
        m_inputClassTeacher.text = group.m_sTeacher;
    }

    void btnSaveClick()
    {
        // A course that is empty or not an integer aborts the save and leaves the panel open.
        if (!int.TryParse(m_inputClassNumber.text, out int course))
        {
            return;
        }
        // These writes change the shared CGroup object directly, so anything holding a reference
        // to it sees the new values even before GroupSave handlers run.
        m_Group.m_iCourse = course;
        m_Group.m_sName = m_inputClassWord.text;
        m_Group.m_sCabinet = m_inputClassCabinet.text;
        m_Group.m_sTeacher = m_inputClassTeacher.text;

        if (m_dropdownClassDepartment.value == 0)
        {
            m_Group.m_sDepartment = string.Empty;
        }
        else
        {
            m_Group.m_sDepartment = m_dropdownClassDepartment.options[m_dropdownClassDepartment.value].text;
        }
        m_Group.m_listFilters = m_dropdownTypes.GetStringItems();

        GroupSave(m_Group);
        gameObject.SetActive(false);
    }

    public void LoadTypes(CInteractiveSchedule interactiveSchelude)
    {
        ClearChildren.Clear(m_GridFilters);

        foreach (var item in interactiveSchelude.m_listFilters)
        {
            GameObject instance = GameObject.Instantiate(m_prefUIInteractiveScheludeLinkItem);
            instance.transform.SetParent(m_GridFilters);
            instance.GetComponent<UIInteractiveScheludeLinkItem>().Group = new CGroup() { m_sName = item.m_sName };
            // Preselects the filters the group already has; m_Group.m_listFilters must be non-null
            // here.
            instance.GetComponent<UIInteractiveScheludeLinkItem>().IsSelected = m_Group.m_listFilters.Contains(item.m_sName);
        }
    }

    public void LoadDepartments()
    {
        m_dropdownClassDepartment.ClearOptions();
        List<string> data = new List<string>();
        data.Add("нет");
        foreach (var item in m_InteractiveSchelude.m_listDepartments)
        {
            data.Add(item);
        }
        m_dropdownClassDepartment.AddOptions(data);

        if (string.IsNullOrEmpty(m_Group.m_sDepartment))
        {
            m_dropdownClassDepartment.value = 0;
        }
        else
        {
            var options = m_dropdownClassDepartment.options;
            // The loop doesn't stop at the first match, so with duplicate option texts the last
            // match wins; if no option matches, value isn't set here.
            for (int i = 0; i < options.Count; i++)
            {
                if (m_Group.m_sDepartment == options[i].text)
                {
                    m_dropdownClassDepartment.value = i;
                }
            }
        }
    }
}
