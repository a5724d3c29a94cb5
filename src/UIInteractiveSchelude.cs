/*
 * Builds and drives a schedule browser screen for the CInteractiveSchedule in
 * m_InteractiveSchelude. On enable, LoadLayout creates one button per filter, picks school or
 * group wording for the labels, fills three dropdowns (number, word, department) and lists the
 * matching groups. Changing a dropdown, or choosing or resetting a filter, reruns the group
 * listing through ApplyFilters and LoadClasses. Clicking a listed group opens the schedule panel,
 * and LoadSchelude fills fixed time and day grids with lesson prefabs taken from either the even
 * or the uneven lesson lists. The two private properties raise events on every assignment, and
 * their handlers rebuild the dropdowns, so the filter state and the dropdown contents always
 * change together.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

public class UIInteractiveSchelude : MonoBehaviour
{
    public CInteractiveSchedule m_InteractiveSchelude;

    //условия выборки
    [System.NonSerialized]
    bool isFiltersReset = true;
    /// <summary>
    /// Starts with an empty handler, so raising it never hits a null delegate; Awake adds
    /// OnIsFilterResetStateChanged.
    /// </summary>
    private event UnityAction<bool> isFilterResetStateChanged = (a) => { };
    private bool IsFiltersReset
    {
        get
        {
            return isFiltersReset;
        }

        // Raises the event on every assignment, even when the value is unchanged, so setting true
        // again still rebuilds the dropdowns.
        set
        {
            isFiltersReset = value;
            isFilterResetStateChanged(isFiltersReset);
        }
    }
    /// <summary>
    /// Also starts with an empty handler; Awake adds OnChosenFilterChanged.
    /// </summary>
    private event UnityAction<CFilter> chosenFilterChanged = (a) => { };
    private CFilter chosenFilter = null;
    private CFilter ChosenFilter
    {
        get
        {
            return chosenFilter;
        }
        // The field is stored before the event is raised, so the handlers, and LoadDropdowns
        // through them, already read the new filter.
        set
        {
            chosenFilter = value;
            chosenFilterChanged(chosenFilter);
        }
    }
    /// <summary>
    /// The group whose schedule is on screen; the week switch buttons reload this group with the
    /// other parity. It is set only in OnClassSelect.
    /// </summary>
    private CGroup currentGroup = null;

    [Header("Header")]
    public Text m_txtHeader;
    public Button m_btnEdit;


    [Header("Filter")]
    public RectTransform m_PanelGroupChoice;
    
    public RectTransform m_PanelInteractiveSchelude;
    public RectTransform m_GridFilters;

    public Text m_txtClassNumber;
    public Text m_txtClassWord;
    public Dropdown m_dropClassNumber;
    public Dropdown m_dropClassWord;
    public RectTransform m_GridClasses;

    public GameObject m_prefFilter;
    public GameObject m_prefClass;
    
    [Header("Schelude")]
    public RectTransform m_gridTimes;
    public RectTransform m_gridDay1;
    public RectTransform m_gridDay2;
    public RectTransform m_gridDay3;
    public RectTransform m_gridDay4;
    public RectTransform m_gridDay5;
    public RectTransform m_gridDay6;

    public Text m_txtDescr;
    public Text m_txtClassWord1;
    public Text m_txtDateTime;
    public GameObject m_prefLessonTime;
    public GameObject m_prefLesson;

    public Button m_btnResetFilters;
    public Text m_txtChosenFilter;
    public Dropdown m_dropClassDepartments;

    //highschool
    public Button m_btnSwitchToEvenWeek;
    public Button m_btnSwitchToUnevenWeek;

    public Color m_NormalColor;
    public Color m_DisabledColor;

    public Text m_txtCurrentWeekEven;

    /// <summary>
    /// These objects are shown only when the schedule type is HighSchool and hidden otherwise, at
    /// the end of LoadLayout.
    /// </summary>
    public GameObject[] m_HighSchoolObjects;

    /// <summary>
    /// Wires every UI callback once. The dropdown listeners pass the new index, which ApplyFilters
    /// ignores because it reads all three dropdowns itself.
    /// </summary>
    void Awake()
    {
        //событие изменения фильтра классов
        m_dropClassNumber.onValueChanged.AddListener(ApplyFilters);

        //... буквы
        m_dropClassWord.onValueChanged.AddListener(ApplyFilters);

        m_dropClassDepartments.onValueChanged.AddListener(ApplyFilters);

        //кнопки редактирования и сброса фильтров
        m_btnEdit.onClick.AddListener(btn_Edit_Click);
        m_btnResetFilters.onClick.AddListener(btn_ResetFilters_Click);

        isFilterResetStateChanged += OnIsFilterResetStateChanged;
        chosenFilterChanged += OnChosenFilterChanged;

        m_btnSwitchToEvenWeek.onClick.AddListener(btnSwitchToEvenWeek);
        m_btnSwitchToUnevenWeek.onClick.AddListener(btnSwitchToUnevenWeek);
    }

    /// <summary>
    /// Redraws the current group from the uneven-week lists while keeping the same group.
    /// </summary>
    void btnSwitchToUnevenWeek()
    {
        LoadSchelude(currentGroup, false);
    }

    void btnSwitchToEvenWeek()
    {
        LoadSchelude(currentGroup, true);
    }

    /// <summary>
    /// Choosing a filter clears the reset state. Through its setter, that rebuilds the dropdowns
    /// restricted to this filter, and then the filter's name is shown.
    /// </summary>
    private void OnChosenFilterChanged(CFilter _filter)
    {
        IsFiltersReset = false;
        m_txtChosenFilter.text = _filter.m_sName;
    }

    /// <summary>
    /// The dropdowns are rebuilt for both values; only the reset case replaces the chosen-filter
    /// label with "нет".
    /// </summary>
    private void OnIsFilterResetStateChanged(bool _value)
    {
        LoadDropdowns();

        if(_value)
        {
            m_txtChosenFilter.text = "нет";
        }
    }

    /// <summary>
    /// Refills the three dropdowns from the schedule data and resets each one to index 0, the "-"
    /// entry that means no choice. With filters reset, every group counts; otherwise only groups
    /// whose m_listFilters contains the chosen filter's name. Group names are added only when
    /// non-empty, while courses are added for every counted group. Distinct keeps the first
    /// occurrence of each value in group order, so courses 1, 2, 1 give the options "-", "1", "2".
    /// </summary>
    private void LoadDropdowns()
    {
        m_dropClassWord.ClearOptions();
        m_dropClassNumber.ClearOptions();
        m_dropClassDepartments.ClearOptions();

        List<string> listWords = new List<string>();
        List<string> listNumbers = new List<string>();

        List<string> listDepartments = new List<string>();

        if(isFiltersReset)
        {
            // The department list comes from the schedule object, either unrestricted or narrowed
            // by the chosen filter.
            listDepartments = m_InteractiveSchelude.GetDepartmentsList();

            foreach (CGroup group in m_InteractiveSchelude.m_listGroups)
            {
                if (!string.IsNullOrEmpty(group.m_sName))
                {
                    listWords.Add(group.m_sName);
                }

                listNumbers.Add(group.m_iCourse.ToString());
            }
        }
        else
        {
            listDepartments = m_InteractiveSchelude.GetDepartmentsList(ChosenFilter);

            foreach (CGroup group in m_InteractiveSchelude.m_listGroups)
            {
                // Groups are matched by the filter's name string, not by the filter object.
                if (group.m_listFilters.Contains<string>(ChosenFilter.m_sName))
                {
                    if (!string.IsNullOrEmpty(group.m_sName))
                    {
                        listWords.Add(group.m_sName);
                    }

                    listNumbers.Add(group.m_iCourse.ToString());
                }
            }
        }

        listWords = listWords.Distinct().ToList();
        listNumbers = listNumbers.Distinct().ToList();

        m_dropClassWord.AddOptions(new List<string>() { "-" });
        m_dropClassWord.AddOptions(listWords);

        m_dropClassNumber.AddOptions(new List<string>() { "-" });
        m_dropClassNumber.AddOptions(listNumbers);

        m_dropClassDepartments.AddOptions(new List<string>() { "-" });
        m_dropClassDepartments.AddOptions(listDepartments);

        // Resetting to "-" makes the rebuilt lists start unfiltered.
        m_dropClassNumber.value = 0;
        m_dropClassWord.value = 0;
        m_dropClassDepartments.value = 0;

        // ApplyFilters is called directly because assigning an index the dropdown already has
        // raises no onValueChanged, and the group grid must follow the new options either way.
        ApplyFilters(0);
        ResizeDropdownsByElements();
    }

    /// <summary>
    /// Sets each dropdown's list height to 70 per option, capped at 500 once there are more than 7
    /// options. For example, 5 options give 350, 7 give 490, and 8 or more give 500. The width
    /// delta stays 0.
    /// </summary>
    void ResizeDropdownsByElements()
    {
        if (m_dropClassNumber.options.Count > 7)
        {
            m_dropClassNumber.template.sizeDelta =
                new Vector2(0.0f, 500.0f);
        }
        else
        {
            m_dropClassNumber.template.sizeDelta =
                new Vector2(0.0f, m_dropClassNumber.options.Count * 70);
        }

        if (m_dropClassWord.options.Count > 7)
        {
            m_dropClassWord.template.sizeDelta =
                new Vector2(0.0f, 500.0f);
        }
        else
        {
            m_dropClassWord.template.sizeDelta =
                new Vector2(0.0f, m_dropClassWord.options.Count * 70);
        }

        if (m_dropClassDepartments.options.Count > 7)
        {
            m_dropClassDepartments.template.sizeDelta =
                new Vector2(0.0f, 500.0f);
        }
        else
        {
            m_dropClassDepartments.template.sizeDelta =
                new Vector2(0.0f, m_dropClassDepartments.options.Count * 70);
        }
    }

    /// <summary>
    /// Filter buttons with no filter are ignored. Otherwise the ChosenFilter setter drives the
    /// dropdown rebuild and the label update.
    /// </summary>
    void UiFilter_Click(UIInteractiveScheludeFilter uiFilter)
    {
        if (uiFilter.m_Filter == null)
        {
            return;
        }

        ChosenFilter = uiFilter.m_Filter;
    }

    /// <summary>
    /// Assigning true fires the reset event even if filters were already reset, so the dropdowns
    /// are rebuilt every time.
    /// </summary>
    void btn_ResetFilters_Click()
    {
        IsFiltersReset = true;
    }

    //загрузка раскладки
    public void LoadLayout()
    {
        // Destroy is deferred to the end of the frame, so childCount and the GetChild(i) indices
        // stay valid while the loop unsubscribes and removes each old filter button.
        int count = m_GridFilters.childCount;
        for (int i = 0; i < count; i++)
        {
            m_GridFilters.GetChild(i).GetComponent<UIInteractiveScheludeFilter>().Click -= new UIInteractiveScheludeFilterHandler(UiFilter_Click);
            Destroy(m_GridFilters.GetChild(i).gameObject);
        }

        // With no schedule, the filter grid stays empty and nothing else is loaded.
        if(m_InteractiveSchelude == null)
        {
            return;
        }

        if(m_InteractiveSchelude.m_listFilters.Count > 0)
        {
            for (int i = 0; i < m_InteractiveSchelude.m_listFilters.Count; i++)
            {
                // One button is created per filter, in list order, and each click reaches
                // UiFilter_Click.
                GameObject filterGO = Instantiate(m_prefFilter);
                filterGO.transform.SetParent(m_GridFilters);

                UIInteractiveScheludeFilter uiFilter = filterGO.GetComponent<UIInteractiveScheludeFilter>();
                if (uiFilter != null)
                {
                    uiFilter.SetFilter(m_InteractiveSchelude.m_listFilters[i]);
                    uiFilter.Click += new UIInteractiveScheludeFilterHandler(UiFilter_Click);
                }
            }
        }

        // School uses class labels. Every other type uses group labels.
        m_txtHeader.text = m_InteractiveSchelude.m_Type == CInteractiveSchedule.Type.School ? "ВЫБЕРИТЕ КЛАСС" : "ВЫБЕРИТЕ ГРУППУ";
        m_txtClassNumber.text = m_InteractiveSchelude.m_Type == CInteractiveSchedule.Type.School ? "Номер класса" : "Номер курса";
        m_txtClassWord.text = m_InteractiveSchelude.m_Type == CInteractiveSchedule.Type.School ? "Буква" : "Специальность";

        // Fills the dropdowns first; this step itself calls ApplyFilters, and the next call then
        // lists the groups again with all-"-" values.
        LoadDropdowns();

        string sBlank = "-";
        // The three dropdowns are "-", so the grid starts with the groups that GetGroups returns
        // for "no choice" within the chosen type, if one is chosen.
        LoadClasses(sBlank, sBlank, sBlank, IsFiltersReset ? sBlank : ChosenFilter.m_sName);

        // The schedule template is applied only when a Page is found four parents up.
        Page page = GetSigmaPage();
        if (page)
        {
            page.SetInteractiveScheludeTemplate();
        }

        bool highSchool = m_InteractiveSchelude.m_Type == CInteractiveSchedule.Type.HighSchool;
        foreach (var highSchoolObject in m_HighSchoolObjects)
        {
            highSchoolObject.SetActive(highSchool);
        }
    }

    /// <summary>
    /// Each enable rebuilds the whole layout from m_InteractiveSchelude, so data changes show up
    /// the next time the object is shown.
    /// </summary>
    void OnEnable()
    {
        LoadLayout();
    }

    /// <summary>
    /// Zeroes both offsets every frame, which pins the rect's edges to its anchors and keeps the
    /// panel sized to its anchor area.
    /// </summary>
    void Update()
    {
        GetComponent<RectTransform>().offsetMax = Vector2.zero;
        GetComponent<RectTransform>().offsetMin = Vector2.zero;
    }

    /// <summary>
    /// Replaces the group grid with one entry per group that GetGroups returns for the given
    /// number, word, department and filter names; "-" counts as a valid value and is passed
    /// through. Any null or empty argument, or no schedule, leaves the grid empty after clearing.
    /// </summary>
    public void LoadClasses(string sClassNumber, string sClassWord, string sClassDepartment, string sFilter)
    {
        //очищаем список классов
        int count = m_GridClasses.childCount;
        // Each entry is unsubscribed before Destroy so it no longer calls OnClassSelect. The
        // indices stay valid because destruction is deferred.
        for(int i = 0; i < count; i++)
        {
            m_GridClasses.GetChild(i).GetComponent<UIInteractiveScheludeClass>().Click -= new UIInteractiveScheludeClassHandler(OnClassSelect);
            Destroy(m_GridClasses.GetChild(i).gameObject);
        }

        //если не выбран один из фильтров - не загружать
        if (m_InteractiveSchelude == null ||
            string.IsNullOrEmpty(sClassNumber) ||
            string.IsNullOrEmpty(sClassWord) ||
            string.IsNullOrEmpty(sClassDepartment) ||
            string.IsNullOrEmpty(sFilter))
        {
            return;
        }

        List<CGroup> listGroups = m_InteractiveSchelude.GetGroups(sClassNumber, sClassWord, sClassDepartment, sFilter);
        foreach(CGroup group in listGroups)
        {
            GameObject groupGO = Instantiate(m_prefClass);
            groupGO.transform.SetParent(m_GridClasses);
            // SetParent keeps the world transform by default, so the scale is reset to one under
            // the grid.
            groupGO.GetComponent<RectTransform>().localScale = Vector3.one;

            UIInteractiveScheludeClass uiClass = groupGO.GetComponent<UIInteractiveScheludeClass>();
            if (uiClass != null)
            {
                // The HighSchool flag decides how GetName formats the group's label.
                uiClass.SetGroup(group, m_InteractiveSchelude.m_Type == CInteractiveSchedule.Type.HighSchool);
                uiClass.Click += new UIInteractiveScheludeClassHandler(OnClassSelect);
            }
        }
    }

    /// <summary>
    /// Reads the current text of all three dropdowns, so the index argument is unused. The filter
    /// name is "-" when filters are reset and the chosen filter's name otherwise.
    /// </summary>
    public void ApplyFilters(int value)
    {
        string sClassNumber = m_dropClassNumber.options[m_dropClassNumber.value].text;
        string sClassWord = m_dropClassWord.options[m_dropClassWord.value].text;
        string sClassDepartment = m_dropClassDepartments.options[m_dropClassDepartments.value].text;

        LoadClasses(sClassNumber, sClassWord, sClassDepartment, IsFiltersReset ? "-" : ChosenFilter.m_sName);
    }

    /// <summary>
    /// Empties every cell of the time grid and of all six day grids while keeping the cells
    /// themselves. The day loop counts only the cells of m_gridDay1, so grids 2 to 6 need at least
    /// that many cells.
    /// </summary>
    void ClearScheludeFields()
    {
        int count = m_gridTimes.childCount;
        for (int i = 0; i < count; i++)
        {
            ClearChildren.Clear(m_gridTimes.GetChild(i).GetComponent<RectTransform>());
        }

        count = m_gridDay1.childCount;
        for(int i = 0; i < count; i++)
        {
            ClearChildren.Clear(m_gridDay1.GetChild(i).GetComponent<RectTransform>());
            ClearChildren.Clear(m_gridDay2.GetChild(i).GetComponent<RectTransform>());
            ClearChildren.Clear(m_gridDay3.GetChild(i).GetComponent<RectTransform>());
            ClearChildren.Clear(m_gridDay4.GetChild(i).GetComponent<RectTransform>());
            ClearChildren.Clear(m_gridDay5.GetChild(i).GetComponent<RectTransform>());
            ClearChildren.Clear(m_gridDay6.GetChild(i).GetComponent<RectTransform>());
        }
    }

    /// <summary>
    /// Shows the schedule panel for the clicked group. Only HighSchool schedules start on the
    /// current week's parity from GetIsEvenWeek; every other type always shows the even-week lists.
    /// </summary>
    void OnClassSelect(UIInteractiveScheludeClass uiClass)
    {
        m_PanelInteractiveSchelude.gameObject.SetActive(true);

        this.currentGroup = uiClass.m_Group;
        m_txtClassWord1.text = uiClass.m_Group.GetName(m_InteractiveSchelude.m_Type == CInteractiveSchedule.Type.HighSchool);
        LoadSchelude(
            uiClass.m_Group, 
            m_InteractiveSchelude.m_Type == CInteractiveSchedule.Type.HighSchool ? m_InteractiveSchelude.GetIsEvenWeek() : true);
    }

    /// <summary>
    /// Clears all grids, then places one time prefab per lesson time in the matching cell of
    /// m_gridTimes, and one lesson prefab per lesson in that day's grid, with lesson i going to
    /// cell i. Each grid needs at least as many cells as its list has entries, or GetChild throws.
    /// When isEvenWeek is true, the regular lists are drawn and the method returns early; otherwise
    /// the Uneven lists are used.
    /// </summary>
    void LoadSchelude(CGroup group, bool isEvenWeek)
    {
        ClearScheludeFields();

        // Shows today's parity from the schedule, whichever week is being displayed.
        m_txtCurrentWeekEven.text = m_InteractiveSchelude.GetIsEvenWeek() ? "Сегодня ЧЕТНАЯ неделя" : "Сегодня НЕЧЕТНАЯ неделя";

        for (int i = 0; i < m_InteractiveSchelude.m_listLessonTimes.Count; i++)
        {
            GameObject timeGO = Instantiate(m_prefLessonTime);
            timeGO.transform.SetParent(m_gridTimes.GetChild(i));
            // Zero offsets stretch the prefab over its cell's anchor area.
            timeGO.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            timeGO.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            timeGO.GetComponent<RectTransform>().localScale = Vector3.one;

            UIInteractiveScheludeTimes uiTime = timeGO.GetComponent<UIInteractiveScheludeTimes>();
            if (uiTime != null)
            {
                uiTime.SetTimes(m_InteractiveSchelude.m_listLessonTimes[i]);
            }
        }

        // The shown week's button gets m_NormalColor with a white label, and the other gets
        // m_DisabledColor with a black label. The label is the Text on each button's first child.
        if (isEvenWeek)
        {
            m_btnSwitchToEvenWeek.GetComponent<Image>().color = m_NormalColor;
            m_btnSwitchToUnevenWeek.GetComponent<Image>().color = m_DisabledColor;
            m_btnSwitchToEvenWeek.transform.GetChild(0).GetComponent<Text>().color = Color.white;
            m_btnSwitchToUnevenWeek.transform.GetChild(0).GetComponent<Text>().color = Color.black;

            // Monday goes to m_gridDay1 and so on through Saturday in m_gridDay6; the five loops
            // below follow the same pattern.
            for (int i = 0; i < group.m_Schelude.m_listMondayLessons.Count; i++)
            {
                GameObject lessonGO = Instantiate(m_prefLesson);
                lessonGO.transform.SetParent(m_gridDay1.GetChild(i));
                lessonGO.GetComponent<RectTransform>().offsetMax = Vector2.zero;
                lessonGO.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                lessonGO.GetComponent<RectTransform>().localScale = Vector3.one;

                UIInteractiveScheludeLesson uiLesson = lessonGO.GetComponent<UIInteractiveScheludeLesson>();
                if (uiLesson != null)
                {
                    uiLesson.SetLesson(group.m_Schelude.m_listMondayLessons[i]);
                }
            }

            for (int i = 0; i < group.m_Schelude.m_listTuesdayLessons.Count; i++)
            {
                GameObject lessonGO = Instantiate(m_prefLesson);
                lessonGO.transform.SetParent(m_gridDay2.GetChild(i));
                lessonGO.GetComponent<RectTransform>().offsetMax = Vector2.zero;
                lessonGO.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                lessonGO.GetComponent<RectTransform>().localScale = Vector3.one;

                UIInteractiveScheludeLesson uiLesson = lessonGO.GetComponent<UIInteractiveScheludeLesson>();
                if (uiLesson != null)
                {
                    uiLesson.SetLesson(group.m_Schelude.m_listTuesdayLessons[i]);
                }
            }

            for (int i = 0; i < group.m_Schelude.m_listWednesdayLessons.Count; i++)
            {
                GameObject lessonGO = Instantiate(m_prefLesson);
                lessonGO.transform.SetParent(m_gridDay3.GetChild(i));
                lessonGO.GetComponent<RectTransform>().offsetMax = Vector2.zero;
                lessonGO.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                lessonGO.GetComponent<RectTransform>().localScale = Vector3.one;

                UIInteractiveScheludeLesson uiLesson = lessonGO.GetComponent<UIInteractiveScheludeLesson>();
                if (uiLesson != null)
                {
                    uiLesson.SetLesson(group.m_Schelude.m_listWednesdayLessons[i]);
                }
            }

            for (int i = 0; i < group.m_Schelude.m_listThursdayLessons.Count; i++)
            {
                GameObject lessonGO = Instantiate(m_prefLesson);
                lessonGO.transform.SetParent(m_gridDay4.GetChild(i));
                lessonGO.GetComponent<RectTransform>().offsetMax = Vector2.zero;
                lessonGO.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                lessonGO.GetComponent<RectTransform>().localScale = Vector3.one;

                UIInteractiveScheludeLesson uiLesson = lessonGO.GetComponent<UIInteractiveScheludeLesson>();
                if (uiLesson != null)
                {
                    uiLesson.SetLesson(group.m_Schelude.m_listThursdayLessons[i]);
                }
            }

            for (int i = 0; i < group.m_Schelude.m_listFridayLessons.Count; i++)
            {
                GameObject lessonGO = Instantiate(m_prefLesson);
                lessonGO.transform.SetParent(m_gridDay5.GetChild(i));
                lessonGO.GetComponent<RectTransform>().offsetMax = Vector2.zero;
                lessonGO.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                lessonGO.GetComponent<RectTransform>().localScale = Vector3.one;

                UIInteractiveScheludeLesson uiLesson = lessonGO.GetComponent<UIInteractiveScheludeLesson>();
                if (uiLesson != null)
                {
                    uiLesson.SetLesson(group.m_Schelude.m_listFridayLessons[i]);
                }
            }

            for (int i = 0; i < group.m_Schelude.m_listSaturdayLessons.Count; i++)
            {
                GameObject lessonGO = Instantiate(m_prefLesson);
                lessonGO.transform.SetParent(m_gridDay6.GetChild(i));
                lessonGO.GetComponent<RectTransform>().offsetMax = Vector2.zero;
                lessonGO.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                lessonGO.GetComponent<RectTransform>().localScale = Vector3.one;

                UIInteractiveScheludeLesson uiLesson = lessonGO.GetComponent<UIInteractiveScheludeLesson>();
                if (uiLesson != null)
                {
                    uiLesson.SetLesson(group.m_Schelude.m_listSaturdayLessons[i]);
                }
            }
            // Returning here keeps the uneven lists below from being drawn over the even week.
            return;
        }

        // For the uneven week, the colours are swapped relative to the even branch.
        m_btnSwitchToEvenWeek.GetComponent<Image>().color = m_DisabledColor;
        m_btnSwitchToUnevenWeek.GetComponent<Image>().color = m_NormalColor;
        m_btnSwitchToEvenWeek.transform.GetChild(0).GetComponent<Text>().color = Color.black;
        m_btnSwitchToUnevenWeek.transform.GetChild(0).GetComponent<Text>().color = Color.white;

        // Cells are filled the same way as in the even branch, but from the Uneven lists.
        for (int i = 0; i < group.m_Schelude.m_listMondayLessonsUneven.Count; i++)
        {
            GameObject lessonGO = Instantiate(m_prefLesson);
            lessonGO.transform.SetParent(m_gridDay1.GetChild(i));
            lessonGO.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            lessonGO.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            lessonGO.GetComponent<RectTransform>().localScale = Vector3.one;

            UIInteractiveScheludeLesson uiLesson = lessonGO.GetComponent<UIInteractiveScheludeLesson>();
            if (uiLesson != null)
            {
                uiLesson.SetLesson(group.m_Schelude.m_listMondayLessonsUneven[i]);
            }
        }

        for (int i = 0; i < group.m_Schelude.m_listTuesdayLessonsUneven.Count; i++)
        {
            GameObject lessonGO = Instantiate(m_prefLesson);
            lessonGO.transform.SetParent(m_gridDay2.GetChild(i));
            lessonGO.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            lessonGO.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            lessonGO.GetComponent<RectTransform>().localScale = Vector3.one;

            UIInteractiveScheludeLesson uiLesson = lessonGO.GetComponent<UIInteractiveScheludeLesson>();
            if (uiLesson != null)
            {
                uiLesson.SetLesson(group.m_Schelude.m_listTuesdayLessonsUneven[i]);
            }
        }

        for (int i = 0; i < group.m_Schelude.m_listWednesdayLessonsUneven.Count; i++)
        {
            GameObject lessonGO = Instantiate(m_prefLesson);
            lessonGO.transform.SetParent(m_gridDay3.GetChild(i));
            lessonGO.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            lessonGO.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            lessonGO.GetComponent<RectTransform>().localScale = Vector3.one;

            UIInteractiveScheludeLesson uiLesson = lessonGO.GetComponent<UIInteractiveScheludeLesson>();
            if (uiLesson != null)
            {
                uiLesson.SetLesson(group.m_Schelude.m_listWednesdayLessonsUneven[i]);
            }
        }

        for (int i = 0; i < group.m_Schelude.m_listThursdayLessonsUneven.Count; i++)
        {
            GameObject lessonGO = Instantiate(m_prefLesson);
            lessonGO.transform.SetParent(m_gridDay4.GetChild(i));
            lessonGO.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            lessonGO.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            lessonGO.GetComponent<RectTransform>().localScale = Vector3.one;

            UIInteractiveScheludeLesson uiLesson = lessonGO.GetComponent<UIInteractiveScheludeLesson>();
            if (uiLesson != null)
            {
                uiLesson.SetLesson(group.m_Schelude.m_listThursdayLessonsUneven[i]);
            }
        }

        for (int i = 0; i < group.m_Schelude.m_listFridayLessonsUneven.Count; i++)
        {
            GameObject lessonGO = Instantiate(m_prefLesson);
            lessonGO.transform.SetParent(m_gridDay5.GetChild(i));
            lessonGO.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            lessonGO.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            lessonGO.GetComponent<RectTransform>().localScale = Vector3.one;

            UIInteractiveScheludeLesson uiLesson = lessonGO.GetComponent<UIInteractiveScheludeLesson>();
            if (uiLesson != null)
            {
                uiLesson.SetLesson(group.m_Schelude.m_listFridayLessonsUneven[i]);
            }
        }

        for (int i = 0; i < group.m_Schelude.m_listSaturdayLessonsUneven.Count; i++)
        {
            GameObject lessonGO = Instantiate(m_prefLesson);
            lessonGO.transform.SetParent(m_gridDay6.GetChild(i));
            lessonGO.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            lessonGO.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            lessonGO.GetComponent<RectTransform>().localScale = Vector3.one;

            UIInteractiveScheludeLesson uiLesson = lessonGO.GetComponent<UIInteractiveScheludeLesson>();
            if (uiLesson != null)
            {
                uiLesson.SetLesson(group.m_Schelude.m_listSaturdayLessonsUneven[i]);
            }
        }
    }

    /// <summary>
    /// Opens the shared editing panel on the same schedule object and gives it a back-reference to
    /// this view.
    /// </summary>
    public void btn_Edit_Click()
    {
        EditContent.instance.m_UIInteractiveScheludeEditing.gameObject.SetActive(true);
        EditContent.instance.m_UIInteractiveScheludeEditing.SetInteractiveSchelude(
            m_InteractiveSchelude);
        EditContent.instance.m_UIInteractiveScheludeEditing.
            m_UIInteractiveSchelude = this;
    }

    /// <summary>
    /// Returns the Page component four levels up the hierarchy, or null if any ancestor on the way
    /// is missing or that object has no Page. For self → A → B → C → D, only a Page on D counts.
    /// </summary>
    Page GetSigmaPage()
    {
        if(!transform.parent)
        {
            return null;
        }

        if (!transform.parent.parent)
        {
            return null;
        }

        if (!transform.parent.parent.parent)
        {
            return null;
        }

        if (!transform.parent.parent.parent.parent)
        {
            return null;
        }

        if (!transform.parent.parent.parent.parent.GetComponent<Page>())
        {
            return null;
        }

        return transform.parent.parent.parent.parent.GetComponent<Page>();
    }
}
