/*
 * Toolbar that edits the text of inputField: font, size, alignment, text color, background panel
 * color, hyperlinks and text per language. ApplyTextSettings copies the text component's current
 * state into the controls, and the handlers write changes back. Size, color and hyperlink edits
 * wrap a partial selection in rich-text tags, with the closing tag placed after the opening tag's
 * length. For size and color, no selection or a whole-text selection changes the component's own
 * property instead; a hyperlink needs a partial selection. The "Colors" and "ColorsBackground"
 * swatch rows act as recent-color lists, and both share one ColorPicker, whose Apply button is
 * rebound each time it opens. The text for each language is kept on a UIElement on the field's
 * parent or on a CellInputField on the field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using uCPf;

public class TextEditToolbar : MonoBehaviour
{
    public InputField input_hyperlink;

    /// <summary>
    /// After Start trims it, this array stays index-aligned with the "Fonts" dropdown options;
    /// onFontChanged and ApplyTextSettings rely on that.
    /// </summary>
    public Font[] fonts;
    public Dropdown sizes;

    public Toggle alignLeft;
    public Toggle alignCenter;
    public Toggle alignRight;

    public Dropdown langs;

    public InputField inputField;
    public Image BackgroundPanel;

    void Start()
    {
        List<Font> fontList = new List<Font>(this.fonts);
        // This local shadows the fonts field; it is the dropdown, while fontList copies the field.
        Dropdown fonts = transform.Find("Fonts").GetComponent<Dropdown>();


        // The two blocks remove entries from options and fontList at the same indices, so the two
        // stay aligned. Within each block the higher index goes first, so a removal never shifts
        // an index still to be removed. This first block removes 9 and 10, which leaves the second
        // block's indices 6 to 8 pointing at the same entries. When both tests fail, indices 6 to
        // 10 are gone and 0 to 5 remain.
        if (!EditContent.instance.KEY.Contains("LAN"))
        {
            fonts.options.RemoveAt(10);
            fontList.RemoveAt(10);
            fonts.options.RemoveAt(9);
            fontList.RemoveAt(9);
        }
        if (!EditContent.instance.KEY.Contains("NV0KP3FLOZ5O4BI"))
        {
            fonts.options.RemoveAt(8);
            fontList.RemoveAt(8);
            fonts.options.RemoveAt(7);
            fontList.RemoveAt(7);
            fonts.options.RemoveAt(6);
            fontList.RemoveAt(6);
        }

        this.fonts = fontList.ToArray();
    }
    
    void OnEnable()
    {
    }

    public void ApplyTextSettings()
    {
        UnityEngine.UI.Text text =  inputField.textComponent;

        // The dropdown's edit field shows the actual size even when no option matches it; the loop
        // then selects the matching option, if there is one.
        sizes.transform.Find("InputField").GetComponent<InputField>().text = text.fontSize.ToString();
        for (int i = 0; i < sizes.options.Count; i++)
        {
            if (text.fontSize.ToString() == sizes.options[i].text)
            {
                sizes.value = i;
                break;
            }    
        }

        for (int i = 0; i < fonts.Length; i++)
        {
            if (text.font.name == fonts[i].name)
            {
                transform.Find("Fonts").GetComponent<UnityEngine.UI.Dropdown>().value = i;
                break;
            }
        }



        // Only the three Upper anchors set the toggles, which matches the onAlign handlers, since
        // those only ever apply Upper anchors. Any other alignment leaves the toggles as they
        // were.
        switch (text.alignment)
        {
            case TextAnchor.LowerLeft: break;
            case TextAnchor.LowerCenter: break;
            case TextAnchor.LowerRight: break;
            case TextAnchor.UpperLeft:
                alignLeft.isOn = true;
                alignCenter.isOn = false;
                alignRight.isOn = false; break;
            case TextAnchor.UpperCenter:
                alignCenter.isOn = true;
                alignLeft.isOn = false;
                alignRight.isOn = false; break;
            case TextAnchor.UpperRight:
                alignRight.isOn = true;
                alignLeft.isOn = false;
                alignCenter.isOn = false; break;
            case TextAnchor.MiddleLeft: break;
            case TextAnchor.MiddleCenter: break;
            case TextAnchor.MiddleRight: break;
        }

        // isNew true updates the swatches, then ends in ApplyColor(Color). That sets the component
        // color again, or wraps a partial selection in a color tag if one is active.
        ApplyColor(text.color, true);

        UIElement uiElement = inputField.transform.parent.GetComponent<UIElement>();
        CellInputField cellInput = inputField.GetComponent<CellInputField>();



        for (int i = 0; i < langs.options.Count; i++)
        {
            // The current language may come from either holder; the first matching option wins.
            if ((uiElement && uiElement.currentLang == langs.options[i].text) || (cellInput && cellInput.currentLang == langs.options[i].text))
            {
                langs.value = i;
                break;
            }
        }
    }

    public void onFontChanged(int value)
    {
        inputField.textComponent.font = fonts[value];
    }

    public void insertHyperlink()
    {
        if (!input_hyperlink)
        {
            return;
        }

        if (string.IsNullOrEmpty(input_hyperlink.text))
        {
            return;
        }

        // Anchor and focus come in drag order, so the swap makes selA the start and selB the end.
        int selA = inputField.selectionAnchorPosition;
        int selB = inputField.selectionFocusPosition;

        if (selA > selB)
        {
            int temp = selA;
            selA = selB;
            selB = temp;
        }

        // Nothing happens with no selection or with the whole text selected.
        if (selA != selB)
        {
            if (selA != 0 || selB != inputField.text.Length)
            {
                int length = inputField.text.Length;

                inputField.text = inputField.text.Insert(selA, "<color=#00D8D8FF><a href=http://" + input_hyperlink.text + ">");
                // The opening tag sits before selB, so the end index moves by the tag's length.
                // For "hello world" with 6..11 selected and an opening tag of L characters,
                // "</a></color>" goes in at 11+L.
                inputField.text = inputField.text.Insert(selB + (inputField.text.Length - length), "</a></color>");
            }
        }
    }

    public void onTextSizeChanged(string value)
    {
        // Rich text display is off while tags are inserted and is switched back on at the end of
        // the method.
        inputField.textComponent.supportRichText = false;

        int selA = inputField.selectionAnchorPosition;
        int selB = inputField.selectionFocusPosition;

        if (selA > selB)
        {
            int temp = selA;
            selA = selB;
            selB = temp;
        }

        // A partial selection gets a size tag; no selection or the whole text changes the
        // component's font size instead. Input that is not a number gets no tag: its parse below
        // is logged and ignored.
        if (selA != selB)
        {
            if ((selA != 0 || selB != inputField.text.Length) && int.TryParse(value, out _))
            {
                int length = inputField.text.Length;

                inputField.text = inputField.text.Insert(selA, "<size=" + value + ">");
                // For value "24", "<size=24>" adds 9 characters, so "</size>" goes in at selB+9.
                inputField.text = inputField.text.Insert(selB + (inputField.text.Length - length), "</size>");
            }
            else
            {
                try
                {
                    inputField.textComponent.fontSize = int.Parse(value);
                }
                catch (Exception ex)
                {
                    Debug.Log(ex);
                }
            }
        }
        else
        {
            try
            {
                inputField.textComponent.fontSize = int.Parse(value);
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
            }
        }

        // Passes the edited text on to the selected element, but only when something is selected
        // and that selection is a TextField.
        if(SelectRect.sChecker)
        if (SelectRect.sChecker.type == ElementType.TextField)
        {
            SelectRect.sChecker.onValueChanged(inputField.text);
        }

        inputField.textComponent.supportRichText = true;
    }

    public void onTextSizeChanged(int value)
    {
        // Only copies the option's text into the editable field; this overload does not set a
        // size.
        sizes.transform.Find("InputField").GetComponent<InputField>().text = sizes.options[value].text;

    }

    /// <summary>
    /// The three alignment toggles act as a radio group. Turning one on sets its anchor and clears
    /// the other two. Turning one off while neither of the others is on switches it back on, so one
    /// always stays on.
    /// </summary>
    public void onAlignLeft(bool value)
    {
        if (value)
        {
            inputField.textComponent.alignment = TextAnchor.UpperLeft;
            alignCenter.isOn = false;
            alignRight.isOn = false;
        }
        else
        {
            if (!alignCenter.isOn && !alignRight.isOn)
            {
                alignLeft.isOn = true;
            }
        }
    }

    public void onAlignCenter(bool value)
    {
        if (value)
        {
            inputField.textComponent.alignment = TextAnchor.UpperCenter;
            alignLeft.isOn = false;
            alignRight.isOn = false;
        }
        else
        {
            if (!alignLeft.isOn && !alignRight.isOn)
            {
                alignCenter.isOn = true;
            }
        }
    }

    public void onAlignRight(bool value)
    {
        if (value)
        {
            inputField.textComponent.alignment = TextAnchor.UpperRight;
            alignLeft.isOn = false;
            alignCenter.isOn = false;
        }
        else
        {
            if (!alignLeft.isOn && !alignCenter.isOn)
            {
                alignRight.isOn = true;
            }
        }
    }

    /// <summary>
    /// The same radio rule applies to the "Colors" swatches. If the clicked swatch went off and
    /// none is on, it is switched back on, and nothing is applied. Otherwise the swatch color goes
    /// into the picker and is applied with isNew false, so the swatches are not shifted.
    /// </summary>
    public void onColorChanged(Image colorImage)
    {
        if (!colorImage.transform.parent.GetComponent<Toggle>().isOn)
        {
            if (!Array.Find(transform.Find("Colors").GetComponentsInChildren<Toggle>(), x => x.isOn))
            {
                colorImage.transform.parent.GetComponent<Toggle>().isOn = true;
            }
            return;
        }

        ColorPicker colorPicker = transform.parent.Find("ColorPicker").GetComponent<ColorPicker>();
        colorPicker.hsv = colorImage.color;
        colorPicker.UpdateUI();
        ApplyColor(colorImage.color,false);
    }

    /// <summary>
    /// Mirrors onColorChanged for the "ColorsBackground" row and the background panel.
    /// </summary>
    public void onBackgroundColorChanged(Image colorImage)
    {
        if (!colorImage.transform.parent.GetComponent<Toggle>().isOn)
        {
            if (!Array.Find(transform.Find("ColorsBackground").GetComponentsInChildren<Toggle>(), x => x.isOn))
            {
                colorImage.transform.parent.GetComponent<Toggle>().isOn = true;
            }
            return;
        }

        ColorPicker colorPicker = transform.parent.Find("ColorPicker").GetComponent<ColorPicker>();
        colorPicker.hsv = colorImage.color;
        colorPicker.UpdateUI();
        ApplyBackgroundColor(colorImage.color, false);
    }

    /// <summary>
    /// With isNew true, the swatch matching the color is selected. If none matches, the colors
    /// shift one slot right, dropping the last, and the new color takes slot 0. For example,
    /// swatches [A,B,C] with new D become [D,A,B], with D selected. With isNew false, the toggles
    /// are only synced.
    /// </summary>
    public void ApplyColor(Color color, bool isNew)
    {
        if (isNew)
        {
            var colors = transform.Find("Colors").GetComponentsInChildren<Toggle>();
            bool isMatched = false;
            foreach (var item in colors)
            {
                if (item.transform.Find("Color").GetComponent<Image>().color == color)
                {
                    item.isOn = true;
                    isMatched = true;
                }
                else
                {
                    item.isOn = false;
                }

            }

            if (!isMatched)
            {
                // Runs from the end down to 1, so each slot copies its left neighbor before that
                // neighbor is overwritten.
                for (int i = colors.Length -1; i > 0; i--)
                {
                    colors[i].transform.Find("Color").GetComponent<Image>().color =
                        colors[i - 1].transform.Find("Color").GetComponent<Image>().color;
                }
                colors[0].transform.Find("Color").GetComponent<Image>().color = color;
                colors[0].isOn = true;
            }
        }
        else
        {
            var colors = transform.Find("Colors").GetComponentsInChildren<Toggle>();

            foreach (var item in colors)
            {
                if (item.transform.Find("Color").GetComponent<Image>().color == color)
                {
                    item.isOn = true;
                }
                else
                {
                    item.isOn = false;
                }
            }
        }
        // Whichever branch ran, the color is then applied to the text.
        ApplyColor(color);
    }

    public void ApplyColor(Color color)
    {
        inputField.textComponent.supportRichText = false;

        int selA = inputField.selectionAnchorPosition;
        int selB = inputField.selectionFocusPosition;

        if (selA > selB)
        {
            int temp = selA;
            selA = selB;
            selB = temp;
        }

        if (selA != selB)
        {
            if (selA != 0 || selB != inputField.text.Length)
            {
                int length = inputField.text.Length;

                // Alpha is dropped from the tag. For red, "<color=#FF0000>" is 15 characters, so
                // "</color>" goes in at selB+15.
                inputField.text = inputField.text.Insert(selA, "<color=#" + ColorUtility.ToHtmlStringRGB(color) + ">");
                inputField.text = inputField.text.Insert(selB + (inputField.text.Length - length), "</color>");
            }
            else
            {
                inputField.textComponent.color = color;
            }
        }
        else
        {
            inputField.textComponent.color = color;
        }
        inputField.textComponent.supportRichText = true;
    }

    /// <summary>
    /// Same swatch handling as ApplyColor(Color, bool), but on the "ColorsBackground" row, ending
    /// in ApplyBackgroundColor(Color).
    /// </summary>
    public void ApplyBackgroundColor(Color color, bool isNew)
    {
        if (isNew)
        {
            var colors = transform.Find("ColorsBackground").GetComponentsInChildren<Toggle>();
            bool isMatched = false;
            foreach (var item in colors)
            {
                if (item.transform.Find("Color").GetComponent<Image>().color == color)
                {
                    item.isOn = true;
                    isMatched = true;
                }
                else
                {
                    item.isOn = false;
                }

            }

            if (!isMatched)
            {
                for (int i = colors.Length - 1; i > 0; i--)
                {
                    colors[i].transform.Find("Color").GetComponent<Image>().color =
                        colors[i - 1].transform.Find("Color").GetComponent<Image>().color;
                }
                colors[0].transform.Find("Color").GetComponent<Image>().color = color;
                colors[0].isOn = true;
            }
        }
        else
        {
            var colors = transform.Find("ColorsBackground").GetComponentsInChildren<Toggle>();

            foreach (var item in colors)
            {
                if (item.transform.Find("Color").GetComponent<Image>().color == color)
                {
                    item.isOn = true;
                }
                else
                {
                    item.isOn = false;
                }
            }
        }
        ApplyBackgroundColor(color);
    }

    public void ApplyBackgroundColor(Color color)
    {
        Debug.Log("Input: " + color);
        // Exact white of any alpha becomes fully transparent, so the white swatch clears the
        // panel.
        if (color.r == 1 && color.g == 1 && color.b == 1)
        {
            color.a = 0;
        }
        BackgroundPanel.color = color;
        Debug.Log("Output: " + color);
    }

    public void onChooseAnotherColor()
    {
        Transform colorPicker = transform.parent.Find("ColorPicker");
        var colors = transform.Find("Colors").GetComponentsInChildren<Toggle>();

        // The picker opens at slot 0's color, which is the most recently added or shifted-in one.
        colorPicker.GetComponent<ColorPicker>().Show(colors[0].transform.Find("Color").GetComponent<Image>().color);
        var applyButton = colorPicker.Find("Apply").GetComponent<Button>();
        // Both pickers share this Apply button. Clearing the old listener stops a text color
        // choice from also running the background handler, and the other way round.
        applyButton.onClick.RemoveAllListeners();
        applyButton.onClick.AddListener(() =>
        {
            // The picker's color is read when Apply is clicked, not when the picker opens, and
            // goes in as a new swatch.
            ApplyColor(colorPicker.GetComponent<ColorPicker>().hsv, true);
        });
    }

    public void onChooseBackgroundColor()
    {
        Transform colorPicker = transform.parent.Find("ColorPicker");
        var colors = transform.Find("ColorsBackground").GetComponentsInChildren<Toggle>();

        colorPicker.GetComponent<ColorPicker>().Show(colors[0].transform.Find("Color").GetComponent<Image>().color);
        var applyButton = colorPicker.Find("Apply").GetComponent<Button>();
        applyButton.onClick.RemoveAllListeners();
        applyButton.onClick.AddListener(() =>
        {
            ApplyBackgroundColor(colorPicker.GetComponent<ColorPicker>().hsv, true);
        });
    }

    public void onLangChanged(int value)
    {
        string currentLang = langs.options[value].text;

        UIElement uiElement = inputField.transform.parent.GetComponent<UIElement>();
        CellInputField cellInput = inputField.GetComponent<CellInputField>();

        // A language seen for the first time gets an empty entry, and the field shows that
        // language's stored text. This switch does not store the current text under the old
        // language. If both holders exist, cellInput runs last and its text is the one shown.
        if (uiElement)
        {
            if (!uiElement.langs.ContainsKey(currentLang))
            {
                uiElement.langs.Add(currentLang, string.Empty);
            }
            inputField.text = uiElement.langs[currentLang];
            uiElement.currentLang = currentLang;
        }

        if (cellInput)
        {
            if (!cellInput.langs.ContainsKey(currentLang))
            {
                cellInput.langs.Add(currentLang, string.Empty);
            }
            inputField.text = cellInput.langs[currentLang];
            cellInput.currentLang = currentLang;
        }
    }
}
