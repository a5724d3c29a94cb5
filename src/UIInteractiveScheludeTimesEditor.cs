/*
 * Row for one lesson time slot that labels itself by its position among its siblings and converts
 * its two input fields to and from a CLessonTime.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Also runs in edit mode, so the number label stays current while the scene is being edited.
/// </summary>
[ExecuteInEditMode]
public class UIInteractiveScheludeTimesEditor : MonoBehaviour
{    
    public Text m_txtLessonNumber;    
    public InputField m_inputFrom;
    public InputField m_InputTo;

    public bool IsHighSchool = false;
    const string str_lesson_school = " урок";
    const string str_lesson_high_school = " пара";

    public CLessonTime LessonTimes
    {
        get
        {
            return new CLessonTime(m_inputFrom.text, m_InputTo.text);
        }
        set
        {
            m_inputFrom.text = value.m_sTimeFrom;
            m_InputTo.text = value.m_sTimeTo;
        }        
    }

    void Update()
    {
        // Numbering is 1-based and recomputed every frame, so deleting or reordering rows
        // renumbers the rest; the third row reads "3" plus the suffix.
        int lnumber = transform.GetSiblingIndex() + 1;
        m_txtLessonNumber.text = lnumber.ToString() + (IsHighSchool ? str_lesson_high_school : str_lesson_school);
    }

    public void DeleteLessonTime()
    {
        Destroy(gameObject);
    }    
}
