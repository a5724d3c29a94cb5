/*
 * Shows one class as a selectable item under a type in the linking panel. Each click flips
 * IsSelected, which recolours the item, and the Group setter labels it with the group's ToString
 * text.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIInteractiveScheludeLinkItem : MonoBehaviour, IPointerClickHandler
{
    public CGroup m_Group;
    public Text m_txtClassName;
    public Color m_colorSelected;
    public Color m_colorUnselected;
    /// <summary>
    /// Writing this field directly skips the recolouring done by IsSelected.
    /// </summary>
    public bool m_bIsSelected;
    
    public CGroup Group
    {
        get { return m_Group; }
        set
        {
            m_Group = value;
            m_txtClassName.text = value.ToString();
        }
    }
    
    public bool IsSelected
    {
        get {
            return m_bIsSelected; }
        set {
            m_bIsSelected = value;
            GetComponent<Image>().color = value ? m_colorSelected : m_colorUnselected ;
        }
    }


    public void OnPointerClick(PointerEventData ed)
    {
        IsSelected = !IsSelected;
    }
}
