/*
 * A list row with single selection among its siblings. Clicking a selected row deselects it, and
 * clicking any other row clears every sibling before selecting it. The toggle mirrors the state,
 * and every sibling must carry this component.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIInteractiveScheludeListItem : MonoBehaviour, IPointerClickHandler
{
    public Toggle m_Toggle;
    public Text m_txtItemText;
    private bool m_bIsSelected;
    public bool IsSelected
    {
        get { return m_bIsSelected; }
        set
        {
            m_bIsSelected = value;
            m_Toggle.isOn = value;
        }
    }

    public void OnPointerClick(PointerEventData ed)
    {
        if (IsSelected)
        {
            IsSelected = false;
            return;
        }
        for (int i = 0; i < transform.parent.childCount; i++)
        {
            transform.parent.GetChild(i).GetComponent<UIInteractiveScheludeListItem>().IsSelected = false;
        }
        IsSelected = true;
    }
}
