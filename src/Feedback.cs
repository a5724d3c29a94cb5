/*
 * Places and removes feedback-form elements on an editor page and defines the Row records read
 * from a JSON array. The Feedback component allows one contact-data block per page and one
 * starting category, which also spawns a plus button 140 units to its right. Further categories
 * come through CategoryPlus, which puts the new element where the plus button is and pushes the
 * button on by the same offset. DeleteCategory closes the gap a removed category leaves, and
 * SetParentForEditPanel lifts the edit panel higher in the hierarchy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Newtonsoft.Json;

[System.Serializable]
public class FeedCommentTable
{
    public static FeedCommentTable FillFromJsonArray(string json)
    {
        // The array becomes the value of a Rows property, e.g. [{"id":1}] turns into
        // {"Rows":[{"id":1}]}, since the target type is an object.
        return JsonConvert.DeserializeObject<FeedCommentTable>("{\"Rows\":" + json + "}");
    }
    public List<Row> Rows;
}

[System.Serializable]
public class Row
{
    public int id;
    public string name;
    public string email;
    public string phone;
    public string datetime;
    public string status;
    public List<KeyValuePair<string, string>> comment;
    public List<KeyValuePair<string, int>> rating;
}

public class Feedback : UIElement
{
    [SerializeField] private Text _saveText;
    [SerializeField] private List<ToggleGroup> _saveToggleGroup;
    /// <summary>
    /// Horizontal spacing between consecutive categories and the plus button.
    /// </summary>
    private Vector2 _offset = new Vector2(140, 0);

    private GameObject _btn_edit;

    public Text SaveText { get => _saveText; set => _saveText = value; }
    public List<ToggleGroup> SaveToggleGroup { get => _saveToggleGroup; set => _saveToggleGroup = value; }

    void Start()
    {
        if (transform.Find("btn_edit"))
            _btn_edit = transform.Find("btn_edit").gameObject;

        if (_btn_edit != null && _btn_edit.GetComponent<Button>())
            _btn_edit.GetComponent<Button>().onClick.AddListener(SetParentForEditPanel);
    }

    /// <summary>
    /// Checks only direct children of the page's content container; a null page yields false.
    /// </summary>
    public bool CheckElemOnPage(Page page, ElementType type)
    {
        if (page != null)
        {
            foreach (Transform trans in page.container.content.transform)
            {
                if (trans.GetComponent<UIElement>() && trans.GetComponent<UIElement>().type == type)
                    return true;
            }
        }
        return false;
    }

    public void CreateElementFeedback(GameObject obj)
    {
        Page _currentPage = EditContent.instance.getCurrentPage();

        if (obj.GetComponent<UIElement>().type == ElementType.FeedContactData && CheckElemOnPage(_currentPage, ElementType.FeedContactData))
        {
            MediaControlManager.Instance.panelError.Show("На станице уже существует блок \"Контактные данные\"");
            return;
        }

        if (obj.GetComponent<UIElement>().type == ElementType.FeedCategory)
        {
            if (CheckElemOnPage(_currentPage, ElementType.FeedCategory))
            {
                MediaControlManager.Instance.panelError.Show("Воспользуйтесь кнопой \" + \" на странице.");
                return;
            }

            GameObject newElem;
            EditContent.instance.createElement(obj, out newElem);
            GameObject plus;
            EditContent.instance.createElement(EditContent.instance.FeedPlusBtn, out plus);
            (plus.transform as RectTransform).anchoredPosition = (newElem.transform as RectTransform).anchoredPosition + _offset;

        }
        else
            EditContent.instance.createElement(obj);
    }

    /// <summary>
    /// Places the new element at this object's world position, then moves this object right by the
    /// offset so the next one lands after it.
    /// </summary>
    public void CategoryPlus(GameObject obj)
    {
        GameObject go;
        EditContent.instance.createElement(obj, out go);
        go.transform.position = gameObject.transform.position;
        (transform as RectTransform).anchoredPosition += _offset;
    }

    /// <summary>
    /// Categories are gathered in sibling order. With only one, the plus button is destroyed as
    /// well and removal goes through Delete. Otherwise every category after this one, and then the
    /// plus button, moves left by 140: deleting the second of four shifts the third, the fourth and
    /// the button.
    /// </summary>
    public void DeleteCategory()
    {
        List<GameObject> listCategory = new List<GameObject>();
        Page _currentPage = EditContent.instance.getCurrentPage();
        bool change = false;

        foreach (Transform trans in _currentPage.container.content.transform)
        {
            if (trans.GetComponent<UIElement>() && trans.GetComponent<UIElement>().type == ElementType.FeedCategory)
                listCategory.Add(trans.gameObject);
        }

        if (listCategory.Count == 1)
        {
            foreach (Transform trans in _currentPage.container.content.transform)
            {
                if (trans.GetComponent<UIElement>() && trans.GetComponent<UIElement>().type == ElementType.FeedBtnPlus) { Destroy(trans.gameObject); Delete(); return; }
            }
        }

        for (int i = 0; i < listCategory.Count; i++)
        {
            if (listCategory[i] == this.gameObject)
                change = true;

            if (change)
            {
                if (i < listCategory.Count - 1)
                    (listCategory[i + 1].transform as RectTransform).anchoredPosition -= _offset;
                else
                {
                    foreach (Transform trans in _currentPage.container.content.transform)
                    {
                        if (trans.GetComponent<UIElement>() && trans.GetComponent<UIElement>().type == ElementType.FeedBtnPlus)
                        {
                            (trans.gameObject.transform as RectTransform).anchoredPosition -= _offset;
                            break;
                        }
                    }
                }
            }
        }
        SelectRect.unselect();
        Destroy(gameObject);
    }

    private void SetParentForEditPanel()
    {
        SelectRect.unselect();
        SelectRect.select(this.GetComponent<Feedback>());
        
        Transform editPanel = transform.Find("EditPanel");
        if (editPanel)
        {
            // Moved five levels up and made the last sibling, which Unity UI draws above its
            // siblings.
            editPanel.SetParent(transform.parent.parent.parent.parent.parent);
            editPanel.SetAsLastSibling();
        }
    }

    public void Unselect()
    {
        SelectRect.unselect();
    }
}
