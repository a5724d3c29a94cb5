/*
 * Edits one group's timetable for an even and an uneven week, laid out as twelve grids (six days
 * per week) of eight lesson editor slots each. SetGroup clears every slot and fills them from the
 * group's CSchelude. SwitchWeek shows only one week's six grids at a time. CopyWeek overwrites the
 * hidden week with the visible one and flips to it. Save builds a new CSchelude from all 96 slots
 * through GetSchelude and stores it on the group, while Cancel reloads the group's stored
 * schedule. Every grid must have at least eight children, each carrying a
 * UIInteractiveScheludeLessonEditor.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIInteractiveScheludePanelClassScheludeEditing : MonoBehaviour
{
    /// <summary>
    /// Group whose schedule is being edited; it is set by SetGroup and receives the rebuilt
    /// schedule on Save.
    /// </summary>
    public CGroup m_Group;
    /// <summary>
    /// Holds the week-offset flag and answers whether today falls in an even week; it is set by
    /// SetGroup and written on Save.
    /// </summary>
    public CInteractiveSchedule m_InteractiveSchelude;

    public Text m_txtClassName;

    /// <summary>
    /// Even-week grids for Monday through Saturday, matched by order to the m_list...Lessons lists
    /// in SetGroup and GetSchelude; each one must hold at least eight lesson editor children, or
    /// GetChild throws.
    /// </summary>
    public RectTransform m_gridLessonsDay1;
    public RectTransform m_gridLessonsDay2;
    public RectTransform m_gridLessonsDay3;
    public RectTransform m_gridLessonsDay4;
    public RectTransform m_gridLessonsDay5;
    public RectTransform m_gridLessonsDay6;

    /// <summary>
    /// Uneven-week counterparts, filled from and saved to the matching ...LessonsUneven lists.
    /// </summary>
    public RectTransform m_gridLessonsDay1Uneven;
    public RectTransform m_gridLessonsDay2Uneven;
    public RectTransform m_gridLessonsDay3Uneven;
    public RectTransform m_gridLessonsDay4Uneven;
    public RectTransform m_gridLessonsDay5Uneven;
    public RectTransform m_gridLessonsDay6Uneven;

    public Button m_btnCancel;
    public Button m_btnSave;
    public Button m_btnSwitchWeek;
    public Button m_btnCopyWeek;
    /// <summary>
    /// Edits the week offset; its value reaches m_InteractiveSchelude only when Save is clicked,
    /// although the label under it updates immediately.
    /// </summary>
    public Toggle m_toggleWeekEvenOffset;
    public Text m_txtCurrentWeekEven;

    /// <summary>
    /// Every assignment calls SwitchWeek, even when the value does not change, so assigning this
    /// property is the way to refresh the visible grids and the switch button's option; writing the
    /// backing field skips that refresh.
    /// </summary>
    public bool IsEvenWeekOpen
    {
        get
        {
            return isEvenWeekOpen;
        }
        set
        {
            
            isEvenWeekOpen = value;
            SwitchWeek(); 
            
        }
    }

    void Awake()
    {
        m_btnCancel.onClick.AddListener(btnCancelClick);
        m_btnSave.onClick.AddListener(btnSaveClick);
        m_btnSwitchWeek.onClick.AddListener(m_btnSwitchWeek_Click);
        m_btnCopyWeek.onClick.AddListener(CopyWeek);
        m_toggleWeekEvenOffset.onValueChanged.AddListener(OnToggleWeekEvenOffsetValueChanged);
    }

    /// <summary>
    /// Passes the unsaved toggle value to GetIsEvenWeek, so the label previews the new parity
    /// before Save commits the offset.
    /// </summary>
    void OnToggleWeekEvenOffsetValueChanged(bool isOn)
    {
        m_txtCurrentWeekEven.text = m_InteractiveSchelude.GetIsEvenWeek(isOn) ? "сегодня четная неделя" : "сегодня нечетная неделя";
    }

    /// <summary>
    /// Starts as true, so the even week is the one shown first.
    /// </summary>
    private bool isEvenWeekOpen = true;
    public void m_btnSwitchWeek_Click()
    {
        IsEvenWeekOpen = !isEvenWeekOpen;
    }

    /// <summary>
    /// Each time the panel is enabled, it reopens on the even week, whichever week was visible when
    /// it was hidden.
    /// </summary>
    private void OnEnable()
    {
        IsEvenWeekOpen = true;
    }

    /// <summary>
    /// Commits the toggle's offset and then replaces the group's schedule with a newly built
    /// CSchelude; the group's previous schedule object is swapped out rather than edited.
    /// </summary>
    void btnSaveClick()
    {
        m_InteractiveSchelude.m_weekOffset = m_toggleWeekEvenOffset.isOn;
        
        m_Group.m_Schelude = GetSchelude();
    }
    /// <summary>
    /// Discards edits by reloading the slots and the toggle from the group's stored schedule and
    /// offset, which have not changed since the last load or Save.
    /// </summary>
    void btnCancelClick()
    {
        SetGroup(m_Group, m_InteractiveSchelude);
        
    }

    /// <summary>
    /// Clears all 96 slots before filling them, so slots past the end of a shorter day list stay
    /// cleared. For example, a Monday list of 3 lessons fills children 0–2 of the Monday grid, and
    /// children 3–7 keep their cleared state. A null day list leaves that day empty, and a list
    /// longer than the grid's child count makes GetChild throw. If the group has no schedule, the
    /// method stops after clearing.
    /// </summary>
    public void SetGroup(CGroup group, CInteractiveSchedule interactiveSchelude)
    {
        m_Group = group;
        m_InteractiveSchelude = interactiveSchelude;

        // Setting isOn raises onValueChanged only when the value actually changes, so the label is
        // also set explicitly below to cover the case where it stays the same.
        m_toggleWeekEvenOffset.isOn = interactiveSchelude.m_weekOffset;
        m_txtCurrentWeekEven.text = m_InteractiveSchelude.GetIsEvenWeek() ? "сегодня четная неделя" : "сегодня нечетная неделя";

        // Writes the course number and the name with no separator; for example, course 2 and name
        // "B" give "2B".
        m_txtClassName.text = group.m_iCourse.ToString() + group.m_sName;
        for (int i = 0; i < 8; ++i)
        {
            m_gridLessonsDay1.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Clear();
            m_gridLessonsDay2.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Clear();
            m_gridLessonsDay3.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Clear();
            m_gridLessonsDay4.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Clear();
            m_gridLessonsDay5.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Clear();
            m_gridLessonsDay6.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Clear();

            m_gridLessonsDay1Uneven.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Clear();
            m_gridLessonsDay2Uneven.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Clear();
            m_gridLessonsDay3Uneven.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Clear();
            m_gridLessonsDay4Uneven.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Clear();
            m_gridLessonsDay5Uneven.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Clear();
            m_gridLessonsDay6Uneven.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Clear();
        }

        if(group.m_Schelude == null)
        {
            return;
        }

        // Slot index within the day grid currently being filled; it is reset to 0 before each day.
        int cn = 0;
        
        if (group.m_Schelude.m_listMondayLessons != null)        
            foreach (CLesson lesson in group.m_Schelude.m_listMondayLessons)
            {
                m_gridLessonsDay1.GetChild(cn).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson = lesson;

                cn++;
            }

        cn = 0;
        if (group.m_Schelude.m_listTuesdayLessons != null)
            foreach (CLesson lesson in group.m_Schelude.m_listTuesdayLessons)
            {
                m_gridLessonsDay2.GetChild(cn).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson = lesson;

                cn++;
            }

        cn = 0;
        if (group.m_Schelude.m_listWednesdayLessons != null)
            foreach (CLesson lesson in group.m_Schelude.m_listWednesdayLessons)
            {
                m_gridLessonsDay3.GetChild(cn).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson = lesson;

                cn++;
            }

        cn = 0;
        if (group.m_Schelude.m_listThursdayLessons != null)
            foreach (CLesson lesson in group.m_Schelude.m_listThursdayLessons)
            {
                m_gridLessonsDay4.GetChild(cn).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson = lesson;

                cn++;
            }

        cn = 0;
        if (group.m_Schelude.m_listFridayLessons != null)
            foreach (CLesson lesson in group.m_Schelude.m_listFridayLessons)
            {
                m_gridLessonsDay5.GetChild(cn).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson = lesson;

                cn++;
            }

        cn = 0;
        if (group.m_Schelude.m_listSaturdayLessons != null)
            foreach (CLesson lesson in group.m_Schelude.m_listSaturdayLessons)
            {
                m_gridLessonsDay6.GetChild(cn).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson = lesson;

                cn++;
            }


        // The uneven-week lists fill the uneven grids in the same way.
        cn = 0;
        if (group.m_Schelude.m_listMondayLessonsUneven != null)        
            foreach (CLesson lesson in group.m_Schelude.m_listMondayLessonsUneven)
            {
                m_gridLessonsDay1Uneven.GetChild(cn).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson = lesson;

                cn++;
            }

        cn = 0;
        if (group.m_Schelude.m_listTuesdayLessonsUneven != null)
            foreach (CLesson lesson in group.m_Schelude.m_listTuesdayLessonsUneven)
            {
                m_gridLessonsDay2Uneven.GetChild(cn).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson = lesson;

                cn++;
            }

        cn = 0;
        if (group.m_Schelude.m_listWednesdayLessonsUneven != null)
            foreach (CLesson lesson in group.m_Schelude.m_listWednesdayLessonsUneven)
            {
                m_gridLessonsDay3Uneven.GetChild(cn).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson = lesson;

                cn++;
            }

        cn = 0;
        if (group.m_Schelude.m_listThursdayLessonsUneven != null)
            foreach (CLesson lesson in group.m_Schelude.m_listThursdayLessonsUneven)
            {
                m_gridLessonsDay4Uneven.GetChild(cn).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson = lesson;

                cn++;
            }

        cn = 0;
        if (group.m_Schelude.m_listFridayLessonsUneven != null)
            foreach (CLesson lesson in group.m_Schelude.m_listFridayLessonsUneven)
            {
                m_gridLessonsDay5Uneven.GetChild(cn).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson = lesson;

                cn++;
            }

        cn = 0;
        if (group.m_Schelude.m_listSaturdayLessonsUneven != null)
            foreach (CLesson lesson in group.m_Schelude.m_listSaturdayLessonsUneven)
            {
                m_gridLessonsDay6Uneven.GetChild(cn).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson = lesson;

                cn++;
            }
    }

    /// <summary>
    /// Builds a fresh schedule in which all twelve day lists are non-null and each has exactly
    /// eight entries, one per slot in child order, including whatever Lesson returns for an empty
    /// slot. Unlike what SetGroup accepts, no list here is ever null or shorter than eight.
    /// </summary>
    public CSchelude GetSchelude()
    {
        CSchelude lSchelude = new CSchelude();

        lSchelude.m_listMondayLessons = new List<CLesson>();
        lSchelude.m_listTuesdayLessons = new List<CLesson>();
        lSchelude.m_listWednesdayLessons = new List<CLesson>();
        lSchelude.m_listThursdayLessons = new List<CLesson>();
        lSchelude.m_listFridayLessons = new List<CLesson>();
        lSchelude.m_listSaturdayLessons = new List<CLesson>();

        lSchelude.m_listMondayLessonsUneven = new List<CLesson>();
        lSchelude.m_listTuesdayLessonsUneven = new List<CLesson>();
        lSchelude.m_listWednesdayLessonsUneven = new List<CLesson>();
        lSchelude.m_listThursdayLessonsUneven = new List<CLesson>();
        lSchelude.m_listFridayLessonsUneven = new List<CLesson>();
        lSchelude.m_listSaturdayLessonsUneven = new List<CLesson>();

        for (int i = 0; i < 8; ++i)
        {
            lSchelude.m_listMondayLessons.Add(m_gridLessonsDay1.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson);
            lSchelude.m_listTuesdayLessons.Add(m_gridLessonsDay2.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson);
            lSchelude.m_listWednesdayLessons.Add(m_gridLessonsDay3.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson);
            lSchelude.m_listThursdayLessons.Add(m_gridLessonsDay4.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson);
            lSchelude.m_listFridayLessons.Add(m_gridLessonsDay5.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson);
            lSchelude.m_listSaturdayLessons.Add(m_gridLessonsDay6.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson);

            lSchelude.m_listMondayLessonsUneven.Add(m_gridLessonsDay1Uneven.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson);
            lSchelude.m_listTuesdayLessonsUneven.Add(m_gridLessonsDay2Uneven.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson);
            lSchelude.m_listWednesdayLessonsUneven.Add(m_gridLessonsDay3Uneven.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson);
            lSchelude.m_listThursdayLessonsUneven.Add(m_gridLessonsDay4Uneven.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson);
            lSchelude.m_listFridayLessonsUneven.Add(m_gridLessonsDay5Uneven.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson);
            lSchelude.m_listSaturdayLessonsUneven.Add(m_gridLessonsDay6Uneven.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson);
        }

        return lSchelude;
    }

    /// <summary>
    /// Forwards the same idx to SetVariousText on each of the 96 slots across both weeks, so they
    /// all change together.
    /// </summary>
    public void SetVariousTexts(int idx)
    {
        for (int i = 0; i < 8; ++i)
        {
            m_gridLessonsDay1.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().SetVariousText(idx);
            m_gridLessonsDay2.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().SetVariousText(idx);
            m_gridLessonsDay3.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().SetVariousText(idx);
            m_gridLessonsDay4.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().SetVariousText(idx);
            m_gridLessonsDay5.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().SetVariousText(idx);
            m_gridLessonsDay6.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().SetVariousText(idx);

            m_gridLessonsDay1Uneven.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().SetVariousText(idx);
            m_gridLessonsDay2Uneven.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().SetVariousText(idx);
            m_gridLessonsDay3Uneven.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().SetVariousText(idx);
            m_gridLessonsDay4Uneven.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().SetVariousText(idx);
            m_gridLessonsDay5Uneven.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().SetVariousText(idx);
            m_gridLessonsDay6Uneven.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().SetVariousText(idx);
        }
    }

    /// <summary>
    /// Reads the backing field, so it displays whichever week is current. If the switch button has
    /// a UIVariousTextHelper, it gets option 0 for the even week and 1 for the uneven week.
    /// Afterwards, exactly one week's six grids are active.
    /// </summary>
    public void SwitchWeek()
    {
        UIVariousTextHelper lControl = m_btnSwitchWeek.GetComponent<UIVariousTextHelper>();
        if (lControl != null)
        {
            lControl.SetOption(isEvenWeekOpen ? 0 : 1);
        }
        m_gridLessonsDay1.gameObject.SetActive(isEvenWeekOpen);
        m_gridLessonsDay2.gameObject.SetActive(isEvenWeekOpen);
        m_gridLessonsDay3.gameObject.SetActive(isEvenWeekOpen);
        m_gridLessonsDay4.gameObject.SetActive(isEvenWeekOpen);
        m_gridLessonsDay5.gameObject.SetActive(isEvenWeekOpen);
        m_gridLessonsDay6.gameObject.SetActive(isEvenWeekOpen);

        m_gridLessonsDay1Uneven.gameObject.SetActive(!isEvenWeekOpen);
        m_gridLessonsDay2Uneven.gameObject.SetActive(!isEvenWeekOpen);
        m_gridLessonsDay3Uneven.gameObject.SetActive(!isEvenWeekOpen);
        m_gridLessonsDay4Uneven.gameObject.SetActive(!isEvenWeekOpen);
        m_gridLessonsDay5Uneven.gameObject.SetActive(!isEvenWeekOpen);
        m_gridLessonsDay6Uneven.gameObject.SetActive(!isEvenWeekOpen);
    }

    /// <summary>
    /// Overwrites the hidden week with the visible one slot by slot, then shows the week that was
    /// just filled. For example, with the even week open, uneven Monday slot 4 receives even Monday
    /// slot 4's lesson, and the panel flips to the uneven week. Nothing reaches the group until
    /// Save is clicked.
    /// </summary>
    public void CopyWeek()
    {
        if (isEvenWeekOpen)
        {            
            for (int i = 0; i < 8; ++i)
            {
                m_gridLessonsDay1Uneven.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson
                    = m_gridLessonsDay1.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson;
                m_gridLessonsDay2Uneven.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson
                   = m_gridLessonsDay2.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson;
                m_gridLessonsDay3Uneven.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson
                   = m_gridLessonsDay3.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson;
                m_gridLessonsDay4Uneven.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson
                   = m_gridLessonsDay4.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson;
                m_gridLessonsDay5Uneven.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson
                   = m_gridLessonsDay5.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson;
                m_gridLessonsDay6Uneven.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson
                   = m_gridLessonsDay6.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson;
            }
            // Assigning through the property rather than the field makes SwitchWeek run, so the
            // freshly copied week becomes visible.
            IsEvenWeekOpen = false;
        }
        else
        {            
            for (int i = 0; i < 8; ++i)
            {
                m_gridLessonsDay1.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson
                    = m_gridLessonsDay1Uneven.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson;
                m_gridLessonsDay2.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson
                   = m_gridLessonsDay2Uneven.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson;
                m_gridLessonsDay3.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson
                   = m_gridLessonsDay3Uneven.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson;
                m_gridLessonsDay4.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson
                   = m_gridLessonsDay4Uneven.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson;
                m_gridLessonsDay5.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson
                   = m_gridLessonsDay5Uneven.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson;
                m_gridLessonsDay6.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson
                   = m_gridLessonsDay6Uneven.GetChild(i).GetComponent<UIInteractiveScheludeLessonEditor>().Lesson;
            }
            IsEvenWeekOpen = true;
        }
    }
}
