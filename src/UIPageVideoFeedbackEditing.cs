/*
 * Acts as a modal editor for a UIPageVideoFeedback block. Open puts a mask behind the window,
 * copies the block's values into the input fields and colour pickers, and refreshes the pickers
 * one frame later. Save copies the values back, redraws the block and hides the window. The length
 * field and the slider mirror each other: typed text is clamped to the slider's range and moves
 * the slider, and moving the slider rewrites the text.
 */
using System.Collections;
using System.Collections.Generic;
using uCPf;
using UnityEngine;
using UnityEngine.UI;

public class UIPageVideoFeedbackEditing : MonoBehaviour {

    public UIPageVideoFeedback uiPageVideoFeedback;
    public InputField messageMaxLengthInputField;
    public Slider messageMaxLengthSlider;
    public InputField startButtonBgInputField;
    public ColorPicker startButtonBgColorPicker;
    public InputField stopButtonBgInputField;
    public ColorPicker stopButtonBgColorPicker;
    public InputField emailToSendInputField;

    public void Open(UIPageVideoFeedback _uiPageVideoFeedback)
    {
        EditContent.instance.UIMaskWindow.EnableMask(gameObject.transform);
        uiPageVideoFeedback = _uiPageVideoFeedback;
        messageMaxLengthInputField.text = uiPageVideoFeedback.messageMaxLength.ToString();
        // Despite its name, this field edits the start button's text, not its colour; the stop
        // field below works the same way.
        startButtonBgInputField.text = uiPageVideoFeedback.startButtonText;
        startButtonBgColorPicker.color = uiPageVideoFeedback.startButtonBgColor;
        stopButtonBgInputField.text = uiPageVideoFeedback.stopButtonText;
        stopButtonBgColorPicker.color = uiPageVideoFeedback.stopButtonBgColor;
        emailToSendInputField.text = uiPageVideoFeedback.emailToSend;

        StartCoroutine(UpdateUI());
    }

    IEnumerator UpdateUI()
    {
        // The picker refresh is delayed by one frame so it runs after the colours set in Open.
        yield return null;

        startButtonBgColorPicker.UpdateUI();
        stopButtonBgColorPicker.UpdateUI();
    }

    public void btn_Save_Click()
    {
        // The text is expected to hold a whole number kept in range by the handlers below.
        uiPageVideoFeedback.messageMaxLength = int.Parse( messageMaxLengthInputField.text);
        uiPageVideoFeedback.startButtonText = startButtonBgInputField.text;
        uiPageVideoFeedback.startButtonBgColor = startButtonBgColorPicker.color;
        uiPageVideoFeedback.stopButtonText = stopButtonBgInputField.text;
        uiPageVideoFeedback.stopButtonBgColor = stopButtonBgColorPicker.color;
        uiPageVideoFeedback.emailToSend = emailToSendInputField.text;

        // Redraws the block so the new length, start text and start colour show at once.
        uiPageVideoFeedback.UpdateUI();
        
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Keeps the typed length inside the slider's range. With a range of 10..500, "900" becomes 500
    /// and the text is rewritten. Empty or non-numeric text (a lone "-") resets to the minimum.
    /// </summary>
    public void OnLengthInputChanged(string value)
    {
        float val;
        if (float.TryParse(value, out val))
        {
            if (val < messageMaxLengthSlider.minValue)
            {
                val = messageMaxLengthSlider.minValue;
                messageMaxLengthInputField.text = val.ToString();
            }
            else if (val > messageMaxLengthSlider.maxValue)
            {
                val = messageMaxLengthSlider.maxValue;
                messageMaxLengthInputField.text = val.ToString();
            }
            // Setting the slider keeps it in step with a typed value that was already in range.
            messageMaxLengthSlider.value = val;
        }
        else
        {
            messageMaxLengthInputField.text = messageMaxLengthSlider.minValue.ToString();
            messageMaxLengthSlider.value = messageMaxLengthSlider.minValue;
        }
    }
    public void OnLengthSliderChanged(float value)
    {
        // Writing the slider value back as text keeps both controls showing the same number.
        messageMaxLengthInputField.text = value.ToString();
    }
}
