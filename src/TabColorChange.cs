/*
 * Recolours a tab label or switches a toggle's visuals, depending on the serialized TypeTab. For
 * the toogle type, Awake caches the label colour of child 2; ToogleOnOff then, when on, shows
 * child 1, hides child 0 and paints the label a fixed colour, and when off reverses both and
 * restores the cached colour, so such objects need at least three children in that order.
 * OpenCloseTab ignores the type and swaps _textForChange between two serialized colours.
 */
using UnityEngine;
using UnityEngine.UI;
public class TabColorChange : MonoBehaviour
{
    [SerializeField] private TypeTab _type;
    [SerializeField] private TabComment _tabComment;
    [SerializeField] private Color _changeColorText;
    [SerializeField] private Color _defaultColorText;
    [SerializeField] private Text _textForChange;

    private Color _textColor;
    private Color _ColorToogleEnable;

    private enum TypeTab { empty, tab, toogle }

    private void Awake()
    {
        if (_type == TypeTab.empty) return;
        if (_type == TypeTab.toogle)
        {
            if (transform.GetChild(2).GetComponent<Text>())
                _textColor = transform.GetChild(2).GetComponent<Text>().color;
            _ColorToogleEnable = new Color(0.05f, 0.7f, 1f, 1f);
        }
    }

    public void OpenCloseTab(bool isOn)
    {
        if (isOn)
        {
            if (_textForChange) _textForChange.color = _changeColorText;

        }
        else
            if (_textForChange) _textForChange.color = _defaultColorText;
    }

    public void ToogleOnOff(bool isOn)
    {
        if (_type != TypeTab.toogle) return;

        if (isOn)
        {
            if (transform.GetChild(2).GetComponent<Text>()) transform.GetChild(2).GetComponent<Text>().color = _ColorToogleEnable;
            if (transform.GetChild(1)) transform.GetChild(1).gameObject.SetActive(true);
            if (transform.GetChild(0)) transform.GetChild(0).gameObject.SetActive(false);
        }
        else
        {
            if (transform.GetChild(2).GetComponent<Text>()) transform.GetChild(2).GetComponent<Text>().color = _textColor;
            if (transform.GetChild(1)) transform.GetChild(1).gameObject.SetActive(false);
            if (transform.GetChild(0)) transform.GetChild(0).gameObject.SetActive(true);
        }
    }
}
