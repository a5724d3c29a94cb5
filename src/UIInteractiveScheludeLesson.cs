using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A lesson cell of the kiosk timetable.
/// The schedule-changes line is shown only when the lesson has changes.
/// </summary>
public class UIInteractiveScheludeLesson : MonoBehaviour
{
    public Text m_txtSubject;
    public Text m_txtCabinet;
    public Text m_txtTeacher;
    public Text m_txtScheludeChanges;

    public void SetLesson(CLesson lesson)
    {
        if (lesson == null)
        {
            return;
        }

        m_txtSubject.text = lesson.m_sSubject;
        m_txtCabinet.text = lesson.m_sCabinet;
        m_txtTeacher.text = lesson.m_sTeacher;
        m_txtScheludeChanges.text = lesson.m_sSheludeChanges;
        m_txtScheludeChanges.gameObject.SetActive(!string.IsNullOrEmpty(lesson.m_sSheludeChanges));
    }
}
