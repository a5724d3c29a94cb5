/*
 * Edits one lesson's subject, cabinet, teacher and schedule-change text through four input fields.
 * The Lesson property copies a CLesson into the fields and builds a new CLesson from them on every
 * read, so edits reach callers only when they read it again. A double click on the subject,
 * cabinet or teacher field opens a side panel for the schedule-change text. That panel's save
 * button only hides it, leaving the text in its field for the next read.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIInteractiveScheludeLessonEditor : MonoBehaviour
{
    public InputField m_inputSubject;
    public InputField m_inputCabinet;
    public InputField m_inputTeacher;
    public InputField m_inputScheludeChanges;

    public RectTransform m_PanelScheludeChanges;
    public Button m_btnSaveScheludeChanges;

    /// <summary>
    /// Only fields that carry an OnPointerDownSender get the double-click hook; the others are
    /// skipped without error.
    /// </summary>
    private void Awake()
    {
        m_btnSaveScheludeChanges.onClick.AddListener(btnSaveScheludeChangesClick);
        if (m_inputSubject.GetComponent<OnPointerDownSender>() != null)
        {
            m_inputSubject.GetComponent<OnPointerDownSender>().PointerDown += new UnityEngine.Events.UnityAction<PointerEventData>(OnReceivedMouseClick);
        }
        if (m_inputCabinet.GetComponent<OnPointerDownSender>() != null)
        {
            m_inputCabinet.GetComponent<OnPointerDownSender>().PointerDown += new UnityEngine.Events.UnityAction<PointerEventData>(OnReceivedMouseClick);
        }
        if (m_inputTeacher.GetComponent<OnPointerDownSender>() != null)
        {
            m_inputTeacher.GetComponent<OnPointerDownSender>().PointerDown += new UnityEngine.Events.UnityAction<PointerEventData>(OnReceivedMouseClick);
        }
    }
    private void btnSaveScheludeChangesClick()
    {
        m_PanelScheludeChanges.gameObject.SetActive(false);
    }
    public CLesson Lesson
    {
        get
        {
            return new CLesson(m_inputSubject.text, m_inputCabinet.text, m_inputTeacher.text, m_inputScheludeChanges.text);
        }
        set
        {
            m_inputSubject.text = value.m_sSubject;
            m_inputCabinet.text = value.m_sCabinet;
            m_inputTeacher.text = value.m_sTeacher;
            m_inputScheludeChanges.text = value.m_sSheludeChanges;
        }
    }
    /// <summary>
    /// Empties all four fields, so the next Lesson read returns a lesson made of empty strings.
    /// </summary>
    public void Clear()
    {
        m_inputSubject.text = "";
        m_inputCabinet.text = "";
        m_inputTeacher.text = "";
        m_inputScheludeChanges.text = "";
    }
    /// <summary>
    /// Opens the panel only when clickCount is exactly 2. It never closes the panel; that is left
    /// to the save button.
    /// </summary>
    public void OnReceivedMouseClick(PointerEventData eventData)
    {
        if(eventData.clickCount == 2)
        {
            m_PanelScheludeChanges.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Picks a text variant, and does nothing without a UIVariousTextHelper on this object.
    /// </summary>
    public void SetVariousText(int idx)
    {
        UIVariousTextHelper _varioustext = GetComponent<UIVariousTextHelper>();
        if (_varioustext == null)
        { return; }
        _varioustext.SetOption(idx);
    }
}
