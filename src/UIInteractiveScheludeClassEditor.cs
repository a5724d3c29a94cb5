/*
 * Row view for one group in a list. SetGroup copies the course, name, cabinet and teacher into the
 * row's texts. Update colours the row by its position among its siblings. A click deselects every
 * sibling row and then selects this one.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIInteractiveScheludeClassEditor : MonoBehaviour, IPointerClickHandler
{
    public CGroup m_Group;
    public Toggle m_Toggle;
    public List<Image> m_ColorItems;
    public Text m_txtClassNumber;
    public Text m_txtClassWord;
    public Text m_txtClassCabinet;
    public Text m_txtClassTeacher;

    public Color m_color1;
    public Color m_color2;

    public bool m_bIsSelected;
    public bool IsSelected
    {
        get { return m_bIsSelected; }
        // Setting the property also updates the Toggle, so the stored flag and the visible check
        // stay in step.
        set { m_bIsSelected = value; m_Toggle.isOn = value; }
    }

    public void SetGroup(CGroup group)
    {
        m_Group = group;
        m_txtClassNumber.text = group.m_iCourse.ToString();
        m_txtClassWord.text = group.m_sName;
        m_txtClassCabinet.text = group.m_sCabinet;
        m_txtClassTeacher.text = group.m_sTeacher;
    }

    void Update()
    {
        // Adding 1 makes the first row (index 0) odd, so it gets m_color2, the second row gets
        // m_color1, and so on.
        int index = transform.GetSiblingIndex() + 1;
        foreach (var item in m_ColorItems)
        {
            item.color = (index % 2 == 0) ? m_color1 : m_color2;
        }
    }

    public void OnPointerClick(PointerEventData ed)
    {
        // Every child of the parent must carry this component, because GetComponent's result is
        // used directly.
        for (int i=0; i<transform.parent.childCount; i++)
        {
            transform.parent.GetChild(i).GetComponent<UIInteractiveScheludeClassEditor>().IsSelected = false;
        }

        IsSelected = true;
    }
}
