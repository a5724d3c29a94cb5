/*
 * Selectable entry in a list of filter types: a click deselects every sibling and then selects
 * this entry, recolouring each one by its state, and Filter maps the label text to and from a
 * CFilter.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIInteractiveScheludeTypeEditor : MonoBehaviour, IPointerClickHandler
{
    public Color m_colorSelected;
    public Color m_colorUnselected;

    public Text m_txtText;
    
    public bool m_bIsSelected;

    public Image Image
    {
        get
        {
            return GetComponent<Image>();
        }
    }

    public bool IsSelected
    {
        get
        {
            return m_bIsSelected;
        }
        set
        {
            m_bIsSelected = value;
            // The colour follows the flag only when the flag is set through this property; writing
            // m_bIsSelected directly leaves the colour unchanged.
            Image.color = value ? m_colorSelected : m_colorUnselected;
        }
    }

    public CFilter Filter
    {
        get
        {
            return new CFilter(m_txtText.text);
        }
        set
        {
            m_txtText.text = value.m_sName;
        }
    }
       

    //Use this for initialization
    void Start () {
	
	}
	
	//Update is called once per frame
	void Update () {
	
	}

    public void OnPointerClick(PointerEventData ed)
    {
        // Every child of the parent must carry this component, or the loop throws on a null
        // reference. This entry is cleared too and then selected below.
        for(int i = 0; i < transform.parent.childCount; ++i)
        {
            transform.parent.GetChild(i).GetComponent<UIInteractiveScheludeTypeEditor>().IsSelected = false;
        }

        IsSelected = true;
    }
}
