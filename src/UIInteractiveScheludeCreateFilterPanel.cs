/*
 * Collects a filter name. Save ignores empty text; otherwise it raises FilterSave with a new
 * CFilter built from the text and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIInteractiveScheludeCreateFilterPanel : MonoBehaviour
{
    public event InteractiveScheludeFilterHandler FilterSave = delegate { };

    public UIInteractiveScheludeEditing interactiveScheludeEditing;
    public InputField m_input;
    public Button m_btnSave;

    void Awake()
    {
        m_btnSave.onClick.AddListener(btnSaveClick);
    }

    void btnSaveClick()
    {
        if (string.IsNullOrEmpty(m_input.text))
        {
            return;
        }
        FilterSave(new CFilter(m_input.text));
        gameObject.SetActive(false);
    }

}
