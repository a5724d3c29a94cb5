/*
 * Offers two buttons that each create a new interactive schedule element through EditContent, set
 * its type to School or HighSchool, have it load its layout, and then hide this chooser. Both
 * handlers run the same steps and differ only in the type they assign.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Xml.Serialization;

public class UIEditorChooseScheludeType : MonoBehaviour
{
    public Button m_btnChooseSchool;
    public Button m_btnChooseHighSchool;

    /// <summary>
    /// Listeners are attached in Awake, so the buttons respond as soon as the object is active,
    /// before Start runs.
    /// </summary>
    void Awake()
    {
        m_btnChooseSchool.onClick.AddListener(ChooseSchool);
        m_btnChooseHighSchool.onClick.AddListener(ChooseHighSchool);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ChooseSchool()
    {        
        GameObject prefabGameObject;
        EditContent.instance.createElement(EditContent.instance.m_prefInteractiveScheludeElement, out prefabGameObject);

        // Nothing is created without a current page (its page was deleted); the chooser just closes.
        UIInteractiveSchelude uiIS = prefabGameObject == null ? null : prefabGameObject.GetComponent<UIInteractiveSchelude>();
        if (uiIS != null)
        {
            // The type is assigned before LoadLayout is called on the same component, so
            // LoadLayout runs with the chosen type already set.
            uiIS.m_InteractiveSchelude.m_Type = CInteractiveSchedule.Type.School;
            uiIS.LoadLayout();
        }

        // The chooser hides itself even when no element was created, so a click always closes it.
        gameObject.SetActive(false);
    }

    public void ChooseHighSchool()
    {        
        GameObject prefabGameObject;
        EditContent.instance.createElement(EditContent.instance.m_prefInteractiveScheludeElement, out prefabGameObject);

        UIInteractiveSchelude uiIS = prefabGameObject == null ? null : prefabGameObject.GetComponent<UIInteractiveSchelude>();
        if (uiIS != null)
        {
            uiIS.m_InteractiveSchelude.m_Type = CInteractiveSchedule.Type.HighSchool;
            uiIS.LoadLayout();
        }

        gameObject.SetActive(false);
    }
}
