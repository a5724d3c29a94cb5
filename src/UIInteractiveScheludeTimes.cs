using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A lesson-time cell of the kiosk timetable.
/// </summary>
public class UIInteractiveScheludeTimes : MonoBehaviour
{
    public Text m_txtFrom;
    public Text m_txtTo;

    public void SetTimes(CLessonTime times)
    {
        if (times == null)
        {
            return;
        }

        m_txtFrom.text = times.m_sTimeFrom;
        m_txtTo.text = times.m_sTimeTo;
    }
}
