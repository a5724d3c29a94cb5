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
        // Both run on one click in the order added; btn_Save3Click runs even when the input is
        // empty.
        m_btnSave.onClick.AddListener(btn_Save3Click);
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

    void btn_Save3Click()
    {
        // Rebuilds the list from each editor's Filter in grid order; every child needs
        // UIInteractiveScheludeTypeEditor.
        interactiveScheludeEditing.m_InteractiveSchelude.m_listFilters.Clear();
        for (int i = 0; i < interactiveScheludeEditing.m_gridTypes.childCount; i++)
        {
            interactiveScheludeEditing.m_InteractiveSchelude.m_listFilters.Add(interactiveScheludeEditing.m_gridTypes.GetChild(i).GetComponent<UIInteractiveScheludeTypeEditor>().Filter);
        }
    }

}
