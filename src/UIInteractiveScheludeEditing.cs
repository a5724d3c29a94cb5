/*
 * Edits one schedule across four tabs: lesson times, types, classes and departments.
 * SetInteractiveSchelude stores the schedule and fills each tab's grid with one prefab row per
 * list entry. It must run before any button handler, because all of them read
 * m_InteractiveSchelude. On the lesson-time, type and class tabs, this class's add and delete
 * handlers change only grid rows. On those tabs Save clears the schedule's list and refills it
 * from the rows in grid order, and Cancel rebuilds the grid from the schedule. Department edits
 * and type renames instead write to the schedule at once, and also rename the matching names held
 * by classes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIInteractiveScheludeEditing : MonoBehaviour
{
    //This form is universal tool to edit every interactive schelude(management of filters, groups, lesson times)

    //data
    public CInteractiveSchedule m_InteractiveSchelude;
    public UIInteractiveSchelude m_UIInteractiveSchelude;//Parent Panel

    //lesson times tab
    public GameObject m_prefUIInteractiveScheludeTimesEditor;
    public Button m_btnAddLessonTimes;
    public Button m_btnCancel1;
    public Button m_btnSave1;
    public RectTransform m_gridLessonTimes;
    

    //types tab
    public GameObject m_prefUIInteractiveScheludeTypeEditor;
    public Button m_btnAddType;
    public Button m_btnDeleteType;
    public Button m_btnEditType;
    public Button m_btnEditLinking;
    public RectTransform m_gridTypes;
    public Button m_btnCancel3;
    public Button m_btnSave3;
    public UIInteractiveScheludeCreateFilterPanel m_CreateFilterPanel;
    public UIInteractiveScheludeEditFilterPanel m_EditFilterPanel;
    public UIInteractiveScheludeLinkingEditingPanel m_EditLinkingPanel;

    //classes tab
    public GameObject m_prefUIInteractiveScheludeClassEditor;
    public RectTransform m_gridClasses;
    public Button m_btnAddClass;
    public Button m_btnDeleteClass;
    public Button m_btnEditClass;
    public UIInteractiveScheludeCreateClassPanel m_CreateClassPanel;
    public Button m_btnCancel2;
    public Button m_btnSave2;
    public UIInteractiveScheludeEditClassPanel m_EditClassPanel;
    public UIInteractiveScheludePanelClassScheludeEditing m_EditClassScheludePanel;
    public Button m_btnEditClassSchelude;



    //departments tab
    public GameObject m_prefUIInteractiveSheludeListItem;
    public RectTransform m_gridDepartments;
    public Button m_btnCreateEditDepartment;
    public Button m_btnRemoveDepartment;
    public InputField m_inputDepartmentName;

    //actions tabs
    public Text[] m_Tabs;
    public Color colorSelectedTab;
    public Color colorUnselectedTab;
    public Button m_btnExit;

    //For high school
    public GameObject[] m_HighSchoolObjects;
    /// <summary>
    /// Wires each button and panel event once. Every referenced button and panel is dereferenced
    /// without a null check, so all must be assigned before this object wakes.
    /// </summary>
    private void Awake()
    {
        m_btnCancel1.onClick.AddListener(btn_Cancel1Click);
        m_btnSave1.onClick.AddListener(btn_Save1Click);
        m_btnAddLessonTimes.onClick.AddListener(btn_AddLessonTimesClick);

        m_btnCancel3.onClick.AddListener(btn_Cancel3Click);
        m_CreateFilterPanel.FilterSave += CreateFilterPanel_FilterSave;
        m_EditFilterPanel.FilterSave += EditFilterPanel_FilterSave;
        m_btnSave3.onClick.AddListener(btn_Save3Click);
        m_btnDeleteType.onClick.AddListener(btn_DeleteTypeClick);
        m_btnEditLinking.onClick.AddListener(btnEditLinkingClick);
        m_btnEditType.onClick.AddListener(btnEditTypeClick);


        m_btnAddClass.onClick.AddListener(btnAddClassClick);
        m_CreateClassPanel.GroupSave += CreateClassPanel_GroupSave;
        m_EditClassPanel.GroupSave += EditClassPanel_GroupSave;
        m_btnEditClass.onClick.AddListener(btnEditClassClick);
        m_btnDeleteClass.onClick.AddListener(btnDeleteClassClick);
        m_btnEditClassSchelude.onClick.AddListener(btnEditClassSchelude);


        m_btnCancel2.onClick.AddListener(btn_Cancel2Click);
        m_btnSave2.onClick.AddListener(btn_Save2Click);

        m_btnExit.onClick.AddListener(btnExitClick);

        m_btnCreateEditDepartment.onClick.AddListener(btnCreateEditDepartmentClick);
        m_btnRemoveDepartment.onClick.AddListener(btnRemoveDepartmentClick);
    }
    /// <summary>
    /// Hands control back to the parent panel by reloading its layout. Nothing is saved here, so
    /// unsaved rows on the lesson-time, type and class tabs are not written to the schedule.
    /// </summary>
    private void btnExitClick()
    {
        if(m_UIInteractiveSchelude != null)
            m_UIInteractiveSchelude.LoadLayout();
    }
    /// <summary>
    /// The field is assigned before the loads because LoadLessonTimes reads m_Type from the field,
    /// not from its argument, to set each row's high-school flag. A null schedule is not supported:
    /// the Load methods return with empty grids, but SetVariousTexts then dereferences it.
    /// </summary>
    public void SetInteractiveSchelude(CInteractiveSchedule interactiveSchelude)
    {
        m_InteractiveSchelude = interactiveSchelude;
        LoadLessonTimes(interactiveSchelude);
        LoadTypes(interactiveSchelude);
        LoadClasses(interactiveSchelude);
        SetVariousTexts(interactiveSchelude);
        LoadDepartmentsList(interactiveSchelude);
        bool _highschool = m_InteractiveSchelude.m_Type == CInteractiveSchedule.Type.HighSchool;
        foreach (GameObject iter in m_HighSchoolObjects)
        {
            iter.SetActive(_highschool);
        }
    }
    /// <summary>
    /// Picks a text variant by schedule type, and does nothing if this object has no
    /// UIVariousTextHelper.
    /// </summary>
    private void SetVariousTexts(CInteractiveSchedule interactiveSchelude)
    {
        UIVariousTextHelper _varioustext = GetComponent<UIVariousTextHelper>();
        if (_varioustext == null)
        { return; }
        // Option 0 is used only for the School type; every other type, including
        // HighSchool, gets option 1.
        int _idx = interactiveSchelude.m_Type == CInteractiveSchedule.Type.School ? 0 : 1;
        _varioustext.SetOption(_idx);
    }
    
    /// <summary>
    /// Colours the tab at tabIdx as selected and every other tab as unselected. An index outside
    /// the array, such as -1, leaves every tab unselected.
    /// </summary>
    public void SetTabColor(int tabIdx)
    {
        for(int i = 0; i < m_Tabs.Length; i++)
            {
            m_Tabs[i].color = i == tabIdx ? colorSelectedTab : colorUnselectedTab;
        }
    }

    /// <summary>
    /// The grid is cleared before the null check, so a null schedule leaves the department list
    /// empty. Otherwise one list item is made per department name, in list order.
    /// </summary>
    public void LoadDepartmentsList(CInteractiveSchedule interactiveSchelude)
    {
        ClearChildren.Clear(m_gridDepartments);

        if (interactiveSchelude == null)
        { return; }

        foreach (string iter in interactiveSchelude.m_listDepartments)
        {
            GameObject _instance = GameObject.Instantiate(m_prefUIInteractiveSheludeListItem);
            _instance.transform.SetParent(m_gridDepartments);
            
            _instance.GetComponent<UIInteractiveScheludeListItem>().m_txtItemText.text = iter;
        }
    }
    /// <summary>
    /// Adds a department, or renames the selected one when a row is selected. Both paths change the
    /// schedule at once, with no Save step. An empty name, or one already in the list (an exact,
    /// case-sensitive match), is ignored, so this method never adds a duplicate.
    /// </summary>
    public void btnCreateEditDepartmentClick()
    {
        if(string.IsNullOrEmpty(m_inputDepartmentName.text))
            return;
        if(m_InteractiveSchelude.m_listDepartments.Contains(m_inputDepartmentName.text))
            return;

        UIInteractiveScheludeListItem _item_selected = null;

        // Takes the first selected row. Clicks on these rows select at most one sibling at a time.
        for (int i = 0; i < m_gridDepartments.childCount; i++)
        {
            if (m_gridDepartments.GetChild(i).GetComponent<UIInteractiveScheludeListItem>().IsSelected)
            {
                _item_selected = m_gridDepartments.GetChild(i).GetComponent<UIInteractiveScheludeListItem>();
                break;
            }
        }
        if(_item_selected == null)
        {
            m_InteractiveSchelude.m_listDepartments.Add(m_inputDepartmentName.text);
            
            GameObject _instance = GameObject.Instantiate(m_prefUIInteractiveSheludeListItem);
            _instance.transform.SetParent(m_gridDepartments);
            
            _instance.GetComponent<UIInteractiveScheludeListItem>().m_txtItemText.text = m_inputDepartmentName.text;
        }
        else
        {
            // Rename example: with departments A and B, B selected and C typed, every class in B
            // moves to C and the list becomes A, C. Only the first list entry equal to the old
            // name is replaced.
            string _departmentold = _item_selected.m_txtItemText.text;
            string _departmentnew = m_inputDepartmentName.text;

            foreach (CGroup iter in m_InteractiveSchelude.m_listGroups)
            {
                if (iter.m_sDepartment == _departmentold)
                {
                    iter.m_sDepartment = _departmentnew;
                }
            }
            for(int i = 0; i < m_InteractiveSchelude.m_listDepartments.Count; i++)
            {
                if (m_InteractiveSchelude.m_listDepartments[i] == _departmentold)
                {
                    m_InteractiveSchelude.m_listDepartments[i] = _departmentnew;
                    break;
                }
            }

            _item_selected.m_txtItemText.text = _departmentnew;
        }
        
        // Cleared after both an add and a rename. The early returns above keep the text so it can
        // be corrected.
        m_inputDepartmentName.text = string.Empty;
    }
    /// <summary>
    /// Removes the selected department from the schedule at once. Classes in it get an empty
    /// department name rather than being deleted. With no row selected, nothing changes.
    /// </summary>
    public void btnRemoveDepartmentClick()
    {
        UIInteractiveScheludeListItem _item_selected = null;

        for (int i = 0; i < m_gridDepartments.childCount; i++)
        {
            if (m_gridDepartments.GetChild(i).GetComponent<UIInteractiveScheludeListItem>().IsSelected)
            {
                _item_selected = m_gridDepartments.GetChild(i).GetComponent<UIInteractiveScheludeListItem>();
                break;
            }
        }
        if (_item_selected == null)
        {
            return;
        }
        foreach(CGroup iter in m_InteractiveSchelude.m_listGroups)
        {
            if(iter.m_sDepartment == _item_selected.m_txtItemText.text)
            {
                iter.m_sDepartment = string.Empty;
            }
        }
        m_InteractiveSchelude.m_listDepartments.Remove(_item_selected.m_txtItemText.text);
        
        // Unity destroys the object after the current frame's update, so the row still counts
        // among the grid's children until then.
        Destroy(_item_selected.gameObject);
    }

    /// <summary>
    /// Rebuilds the class grid with one editor row per group, in the schedule's order, each holding
    /// that CGroup through SetGroup. A null schedule leaves the grid empty.
    /// </summary>
    public void LoadClasses(CInteractiveSchedule interactiveSchelude)
    {
        ClearChildren.Clear(m_gridClasses);

        if (interactiveSchelude == null)
        { return; }

        foreach (CGroup iter in interactiveSchelude.m_listGroups)
        {
            GameObject _instance = GameObject.Instantiate(m_prefUIInteractiveScheludeClassEditor);
            _instance.transform.SetParent(m_gridClasses);
            _instance.GetComponent<UIInteractiveScheludeClassEditor>().SetGroup(iter);
        }
    }
    /// <summary>
    /// Opens the create panel with this schedule's types and departments. LoadDepartments takes no
    /// argument and is called only after the panel's m_InteractiveSchelude is set. The new class
    /// comes back through CreateClassPanel_GroupSave.
    /// </summary>
    private void btnAddClassClick()
    {
        m_CreateClassPanel.gameObject.SetActive(true);
        m_CreateClassPanel.LoadTypes(m_InteractiveSchelude);
        m_CreateClassPanel.m_InteractiveSchelude = m_InteractiveSchelude;
        m_CreateClassPanel.LoadDepartments();
    }
    /// <summary>
    /// Adds a row for the new group. The schedule's group list gains it only when Save is pressed
    /// on this tab, and Cancel drops it.
    /// </summary>
    private void CreateClassPanel_GroupSave(CGroup group)
    {
        GameObject _instance = GameObject.Instantiate(m_prefUIInteractiveScheludeClassEditor);
        _instance.transform.SetParent(m_gridClasses);
        _instance.GetComponent<UIInteractiveScheludeClassEditor>().SetGroup(group);
    }
    /// <summary>
    /// Replaces the schedule's groups with the groups of the current rows, in grid order, so
    /// deleted rows drop out and added rows join.
    /// </summary>
    private void btn_Save2Click()
    {
        m_InteractiveSchelude.m_listGroups.Clear();

        for (int i = 0; i < m_gridClasses.childCount; i++)
        {
            m_InteractiveSchelude.m_listGroups.Add(m_gridClasses.GetChild(i).GetComponent<UIInteractiveScheludeClassEditor>().m_Group);
        }
    }
    /// <summary>
    /// Discards row changes by rebuilding the grid from the schedule's group list.
    /// </summary>
    private void btn_Cancel2Click()
    {
        LoadClasses(m_InteractiveSchelude);
    }
    /// <summary>
    /// Gives the saved group to every selected row. With no row selected, the group is not placed
    /// anywhere.
    /// </summary>
    private void EditClassPanel_GroupSave(CGroup group)
    {
        for (int i = 0; i < m_gridClasses.childCount; i++)
        {
            if(m_gridClasses.GetChild(i).GetComponent<UIInteractiveScheludeClassEditor>().IsSelected)
                m_gridClasses.GetChild(i).GetComponent<UIInteractiveScheludeClassEditor>().SetGroup(group);
        }
    }
    /// <summary>
    /// The loop does not stop at a match, so with several rows selected the last one is edited.
    /// With none selected, nothing opens.
    /// </summary>
    private void btnEditClassClick()
    {
        CGroup _selectedgroup = null;
        for (int i = 0; i < m_gridClasses.childCount; i++)
        {
            if (m_gridClasses.GetChild(i).GetComponent<UIInteractiveScheludeClassEditor>().IsSelected)
                _selectedgroup = m_gridClasses.GetChild(i).GetComponent<UIInteractiveScheludeClassEditor>().m_Group;
        }
        if (_selectedgroup == null)
        {
            return;
        }
        m_EditClassPanel.gameObject.SetActive(true);
        m_EditClassPanel.SetGroup(_selectedgroup);
        m_EditClassPanel.LoadTypes(m_InteractiveSchelude);
        m_EditClassPanel.m_InteractiveSchelude = m_InteractiveSchelude;
        m_EditClassPanel.LoadDepartments();
    }
    /// <summary>
    /// Destroys every selected row. Their groups leave the schedule only on the next Save on this
    /// tab.
    /// </summary>
    private void btnDeleteClassClick()
    {
        for (int i = 0; i < m_gridClasses.childCount; i++)
        {
            if (m_gridClasses.GetChild(i).GetComponent<UIInteractiveScheludeClassEditor>().IsSelected)
                GameObject.Destroy(m_gridClasses.GetChild(i).gameObject);
        }
    }
    /// <summary>
    /// Opens the schedule editor for the last selected class. It uses text option 0 for School and
    /// 1 otherwise, matching SetVariousTexts. With no class selected, nothing opens.
    /// </summary>
    private void btnEditClassSchelude()
    {
        CGroup _selectedgroup = null;
        for (int i = 0; i < m_gridClasses.childCount; i++)
        {
            if (m_gridClasses.GetChild(i).GetComponent<UIInteractiveScheludeClassEditor>().IsSelected)
                _selectedgroup = m_gridClasses.GetChild(i).GetComponent<UIInteractiveScheludeClassEditor>().m_Group;
        }
        if (_selectedgroup == null)
        {
            return;
        }
        m_EditClassScheludePanel.gameObject.SetActive(true);
        m_EditClassScheludePanel.SetGroup(_selectedgroup, m_InteractiveSchelude);
        m_EditClassScheludePanel.SetVariousTexts(m_InteractiveSchelude.m_Type == CInteractiveSchedule.Type.School ? 0 : 1);
    }

    /// <summary>
    /// Rebuilds the type grid with one row per filter, in the schedule's order. A null schedule
    /// leaves it empty.
    /// </summary>
    public void LoadTypes(CInteractiveSchedule interactiveSchelude)
    {
        ClearChildren.Clear(m_gridTypes);

        if (interactiveSchelude == null)
        { return; }

        foreach (CFilter iter in interactiveSchelude.m_listFilters)
        {
            GameObject _instance = GameObject.Instantiate(m_prefUIInteractiveScheludeTypeEditor);
            _instance.transform.SetParent(m_gridTypes);
            _instance.GetComponent<UIInteractiveScheludeTypeEditor>().Filter = iter;
        }
    }
    /// <summary>
    /// Adds a row for the new type. The schedule's type list gains it only on Save, and Cancel
    /// drops it.
    /// </summary>
    private void CreateFilterPanel_FilterSave(CFilter filter)
    {
        GameObject _instance = GameObject.Instantiate(m_prefUIInteractiveScheludeTypeEditor);
        _instance.transform.SetParent(m_gridTypes);
        _instance.GetComponent<UIInteractiveScheludeTypeEditor>().Filter = filter;
    }
    /// <summary>
    /// Classes link types by name, so a rename is carried at once to the classes and to the
    /// schedule's type list, as a department rename is.
    /// </summary>
    private void EditFilterPanel_FilterSave(CFilter filter)
    {
        // Every selected row is renamed. The renames go straight into the schedule's classes and
        // type list, so Cancel on this tab, which reloads from that list, keeps the new names.
        for (int i = 0; i < m_gridTypes.childCount; i++)
        {
            if (m_gridTypes.GetChild(i).GetComponent<UIInteractiveScheludeTypeEditor>().IsSelected)
            {
                string _typeold = m_gridTypes.GetChild(i).GetComponent<UIInteractiveScheludeTypeEditor>().Filter.m_sName;
                foreach (CGroup iter in m_InteractiveSchelude.m_listGroups)
                {
                    int _idx = iter.m_listFilters.IndexOf(_typeold);
                    if (_idx >= 0)
                        iter.m_listFilters[_idx] = filter.m_sName;
                }
                foreach (CFilter iter in m_InteractiveSchelude.m_listFilters)
                {
                    if (iter.m_sName == _typeold)
                        iter.m_sName = filter.m_sName;
                }
                // The row then holds the CFilter the edit panel passed in, which is what Save puts
                // into the schedule.
                m_gridTypes.GetChild(i).GetComponent<UIInteractiveScheludeTypeEditor>().Filter = filter;
            }
        }
    }
    private void btn_Cancel3Click()
    {
        LoadTypes(m_InteractiveSchelude);
    }
    /// <summary>
    /// Replaces the schedule's type list with the rows' filters, in grid order.
    /// </summary>
    private void btn_Save3Click()
    {
        m_InteractiveSchelude.m_listFilters.Clear();

        for (int i = 0; i < m_gridTypes.childCount; i++)
        {
            m_InteractiveSchelude.m_listFilters.Add(m_gridTypes.GetChild(i).GetComponent<UIInteractiveScheludeTypeEditor>().Filter);
        }
    }
    /// <summary>
    /// Destroys every selected type row. The type leaves the schedule only on the next Save on this
    /// tab.
    /// </summary>
    private void btn_DeleteTypeClick()
    {
        for (int i = 0; i < m_gridTypes.childCount; i++)
        {
            if (m_gridTypes.GetChild(i).GetComponent<UIInteractiveScheludeTypeEditor>().IsSelected)
                GameObject.Destroy(m_gridTypes.GetChild(i).gameObject);
        }
    }
    /// <summary>
    /// The linking panel builds its rows from the schedule's stored types and classes, not from
    /// unsaved grid rows.
    /// </summary>
    private void btnEditLinkingClick()
    {
        m_EditLinkingPanel.gameObject.SetActive(true);
        m_EditLinkingPanel.LoadFilters(m_InteractiveSchelude);
    }
    /// <summary>
    /// Opens the edit panel for the first selected type only, pre-filled with its current name. The
    /// result comes back through EditFilterPanel_FilterSave. With nothing selected, nothing opens.
    /// </summary>
    private void btnEditTypeClick()
    {
        for (int i = 0; i < m_gridTypes.childCount; i++)
        {
            if (m_gridTypes.GetChild(i).GetComponent<UIInteractiveScheludeTypeEditor>().IsSelected)
            {
                string _typename = m_gridTypes.GetChild(i).GetComponent<UIInteractiveScheludeTypeEditor>().Filter.m_sName;
                m_EditFilterPanel.gameObject.SetActive(true);
                m_EditFilterPanel.m_input.text = _typename;
                break;
            }
        }
    }


    /// <summary>
    /// Each row also gets IsHighSchool from the stored schedule's m_Type, which is why
    /// SetInteractiveSchelude assigns the field before calling this.
    /// </summary>
    public void LoadLessonTimes(CInteractiveSchedule interactiveSchelude)
    {
        ClearChildren.Clear(m_gridLessonTimes);

        if (interactiveSchelude == null)
        { return; }

        foreach (CLessonTime iter in interactiveSchelude.m_listLessonTimes)
        {
            GameObject _instance = GameObject.Instantiate(m_prefUIInteractiveScheludeTimesEditor);
            _instance.transform.SetParent(m_gridLessonTimes);
            _instance.GetComponent<UIInteractiveScheludeTimesEditor>().LessonTimes = iter;
            _instance.GetComponent<UIInteractiveScheludeTimesEditor>().IsHighSchool = m_InteractiveSchelude.m_Type == CInteractiveSchedule.Type.HighSchool;
        }
    }

    /// <summary>
    /// Allows at most eight rows. With 7 rows, 7 + 1 is not above 8, so a row is added; with 8
    /// rows, 9 is above 8 and the click is ignored. A new row starts at 8:30 to 9:30 and reaches
    /// the schedule only on Save.
    /// </summary>
    public void btn_AddLessonTimesClick()
    {
        if(m_gridLessonTimes.childCount + 1 > 8)
        {
            return;
        }
        GameObject _instance = GameObject.Instantiate(m_prefUIInteractiveScheludeTimesEditor);
        _instance.transform.SetParent(m_gridLessonTimes);
        _instance.GetComponent<UIInteractiveScheludeTimesEditor>().LessonTimes = new CLessonTime("8:30", "9:30");
        _instance.GetComponent<UIInteractiveScheludeTimesEditor>().IsHighSchool = m_InteractiveSchelude.m_Type == CInteractiveSchedule.Type.HighSchool;
    }
    /// <summary>
    /// Discards row changes by reloading the schedule's lesson times.
    /// </summary>
    public void btn_Cancel1Click()
    {
        LoadLessonTimes(m_InteractiveSchelude);
    }
    /// <summary>
    /// Replaces the schedule's lesson times with the rows' values, so the list follows grid order.
    /// </summary>
    public void btn_Save1Click()
    {
        m_InteractiveSchelude.m_listLessonTimes.Clear();

        for (int i = 0; i < m_gridLessonTimes.childCount; i++)
        {
            m_InteractiveSchelude.m_listLessonTimes.Add(m_gridLessonTimes.GetChild(i).GetComponent<UIInteractiveScheludeTimesEditor>().LessonTimes);
        }

    }

}
