/*
 * Shows one group as a clickable list entry: SetGroup stores the group and writes its name,
 * ignoring null, and a button press raises Click with this entry so a listener can read m_Group.
 */
using UnityEngine;
using UnityEngine.UI;


public delegate void UIInteractiveScheludeClassHandler(UIInteractiveScheludeClass UI);

public class UIInteractiveScheludeClass : MonoBehaviour
{
    public event UIInteractiveScheludeClassHandler Click;

    public CGroup m_Group;

    public Text m_Text;
    public Button m_Button;

    void Start()
    {
        m_Button.onClick.AddListener(m_Button_Click);
    }

    public void SetGroup(CGroup group, bool isHighSchool)
    {
        if (group == null)
        {
            return;
        }

        m_Group = group;
        m_Text.text = group.GetName(isHighSchool);
    }

    public void m_Button_Click()
    {
        Click(this);
    }
}
