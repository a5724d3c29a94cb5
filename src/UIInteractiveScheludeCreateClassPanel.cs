/*
 * Form for creating a group. OnEnable clears the text inputs. LoadDepartments fills the dropdown
 * with a placeholder at index 0 followed by the schedule's departments, and it needs
 * m_InteractiveSchelude set first. LoadTypes rebuilds one unselected link item per schedule
 * filter. Save builds a new CGroup from the inputs, raises GroupSave with it and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIInteractiveScheludeCreateClassPanel : MonoBehaviour
{
    public event InteractiveScheludeGroupHandler GroupSave = delegate { };

    public CInteractiveSchedule m_InteractiveSchelude;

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

    void OnEnable()
    {
        m_inputClassNumber.text = "";
        m_inputClassWord.text = "";
        m_inputClassCabinet.text = "";
        m_inputClassTeacher.text = "";
    }

    void btnSaveClick()
    {
        // A course that is empty or not an integer aborts the save and leaves the panel open.
        if(!int.TryParse(m_inputClassNumber.text, out int course))
        {
            return;
        }
        CGroup newGroup = new CGroup();
        newGroup.m_iCourse = course;
        newGroup.m_sName = m_inputClassWord.text;
        newGroup.m_sCabinet = m_inputClassCabinet.text;
        newGroup.m_sTeacher = m_inputClassTeacher.text;
        // Index 0 is the placeholder added by LoadDepartments, so it maps to an empty department.
        if(m_dropdownClassDepartment.value == 0)
        {
            newGroup.m_sDepartment = string.Empty;
        }
        else
        {
            newGroup.m_sDepartment = m_dropdownClassDepartment.options[m_dropdownClassDepartment.value].text;
        }
        // The group's filters are whatever m_dropdownTypes.GetStringItems returns for the current
        // selection.
        newGroup.m_listFilters = m_dropdownTypes.GetStringItems();
        // Subscribers receive the group before the panel is deactivated.
        GroupSave(newGroup);
        gameObject.SetActive(false);
    }

    public void LoadTypes(CInteractiveSchedule interactiveSchelude)
    {
        ClearChildren.Clear(m_GridFilters);

        foreach (var item in interactiveSchelude.m_listFilters)
        {
            GameObject instance = GameObject.Instantiate(m_prefUIInteractiveScheludeLinkItem);
            instance.transform.SetParent(m_GridFilters);
            // Each link item carries a CGroup that holds only the filter's name.
            instance.GetComponent<UIInteractiveScheludeLinkItem>().Group = new CGroup() { m_sName = item.m_sName };
            instance.GetComponent<UIInteractiveScheludeLinkItem>().IsSelected = false;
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
        // Starts each load on the placeholder, which means no department.
        m_dropdownClassDepartment.value = 0;
    }
}
