/*
 * Edits the font, size and color of the Text behind the current selection (SelectRect.sChecker),
 * but only when that selection is a TextField. Awake fills the font dropdown with the names from
 * fonts, so each option index is also an index into fonts. OnEnable loads the selected text's
 * settings into the controls, and the edit-end handlers write them back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TextEditContextMenu : MonoBehaviour
{
    public Font[] fonts;
    public Dropdown fontDropList;
    public InputField sizeField;
    public InputField colorField;
    /// <summary>
    /// Set false when OnEnable changes the dropdown itself. The next onFontEditEnd, fired by that
    /// change, resets the flag and returns without applying a font.
    /// </summary>
    bool dropInit = true;

    void OnEnable()
    {
        if (SelectRect.sChecker.type == ElementType.TextField)
        {
            Text text = SelectRect.sChecker.rescaleObject.GetComponent<Text>();

            for (int i = 0; i < fontDropList.options.Count; i++)
            {
                // The value != i test matters because setting the dropdown to its current value
                // raises no change event; clearing the flag then would also swallow the user's
                // next real font choice.
                if (text.font.name == fontDropList.options[i].text && fontDropList.value != i)
                {
                    dropInit = false;
                    fontDropList.value = i;
                }
            }

            sizeField.text = text.fontSize.ToString();
            // The hex text is RGB with no '#' and no alpha; onColorEditEnd adds the '#' back.
            colorField.text = ColorUtility.ToHtmlStringRGB(text.color);
        }
    }

    void Awake()
    {
        var fontList = new List<string>();

        foreach (var item in fonts)
        {
            fontList.Add(item.name);
        }

        fontDropList.ClearOptions();
        fontDropList.AddOptions(fontList);
    }

    public void onTextSizeEditEnd(InputField input)
    {
        if (SelectRect.sChecker.type == ElementType.TextField)
        {
            // Text that is not an integer makes int.Parse throw, and the font size stays as it
            // was.
            SelectRect.sChecker.rescaleObject.GetComponent<Text>().fontSize = int.Parse(input.text);
        }
    }

    public void onFontEditEnd()
    {
        if (!dropInit)
        {
            dropInit = true;
            return;
        }

        if (SelectRect.sChecker.type == ElementType.TextField)
        {
            // This index works only because Awake built the options from fonts in the same order.
            SelectRect.sChecker.rescaleObject.GetComponent<Text>().font = fonts[fontDropList.value];
        }
    }

    public void onColorEditEnd(InputField input)
    {
        Color color;
        // For "FF0000" this parses "#FF0000" as red. Text that does not parse leaves the color
        // unchanged.
        if (SelectRect.sChecker.type == ElementType.TextField && ColorUtility.TryParseHtmlString("#" + input.text, out color))
        {
            SelectRect.sChecker.rescaleObject.GetComponent<Text>().color = color;
        }
    }
}
