using UnityEngine;
using UnityEngine.UI;

public delegate void UIInteractiveScheludeFilterHandler(UIInteractiveScheludeFilter UI);

/// <summary>
/// A button in the filter grid for one filter. A click sends this component to its subscriber.
/// </summary>
public class UIInteractiveScheludeFilter : MonoBehaviour
{
    public event UIInteractiveScheludeFilterHandler Click;

    public CFilter m_Filter;

    public Text m_Text;
    public Button m_Button;

    void Start()
    {
        m_Button.onClick.AddListener(m_Button_Click);
    }

    public void SetFilter(CFilter filter)
    {
        if (filter == null)
        {
            return;
        }

        m_Filter = filter;
        m_Text.text = filter.m_sName;
    }

    public void m_Button_Click()
    {
        if (Click != null)
        {
            Click(this);
        }
    }
}
