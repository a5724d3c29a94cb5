/*
 * Holds the settings of a video-feedback block: the message length limit, the start and stop
 * button texts and colours, and an email to send to. SaveJson and LoadJson round-trip these
 * through a JSONObject. Strings pass through StringUtils.inUtfSequence on save and Regex.Unescape
 * on load, and colours are stored as "#RRGGBB". The edit button hands this component to the
 * editing window, which writes the fields back and calls UpdateUI.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPageVideoFeedback : MonoBehaviour {
    public int messageMaxLength;
    public string startButtonText;
    public Color startButtonBgColor;
    public string stopButtonText;
    public Color stopButtonBgColor;
    public string emailToSend;

    public Text messageMaxLengthText;
    public Image startButtonBgImage;
    public Text startButtonTextText;

    public void btn_OpenEditWindow_Click()
    {
        EditContent.instance.uiPageVideoFeedbackEditing.Open(this);
    }

    public JSONObject SaveJson()
    {
        var j = new JSONObject(JSONObject.Type.OBJECT);
        j.AddField("messageMaxLength", messageMaxLength);
        j.AddField("startButtonText", StringUtils.inUtfSequence(startButtonText));
        // ToHtmlStringRGB drops alpha, so a colour with alpha 0.5 loads back fully opaque.
        j.AddField("startButtonBgColor", "#" + ColorUtility.ToHtmlStringRGB(startButtonBgColor));
        j.AddField("stopButtonText", StringUtils.inUtfSequence(stopButtonText));
        j.AddField("stopButtonBgColor", "#" + ColorUtility.ToHtmlStringRGB(stopButtonBgColor));
        j.AddField("emailToSend", StringUtils.inUtfSequence(emailToSend));
        return j;
    }

    public void LoadJson(JSONObject json)
    {
        if (json)
        {
            // The stored number is read through the integer accessor and narrowed to int.
            messageMaxLength = (int)json.GetField("messageMaxLength").i;
            startButtonText = System.Text.RegularExpressions.Regex.Unescape(json.GetField("startButtonText").str);
            ColorUtility.TryParseHtmlString(json.GetField("startButtonBgColor").str, out startButtonBgColor);
            stopButtonText = System.Text.RegularExpressions.Regex.Unescape(json.GetField("stopButtonText").str);
            ColorUtility.TryParseHtmlString(json.GetField("stopButtonBgColor").str, out stopButtonBgColor);
            emailToSend = System.Text.RegularExpressions.Regex.Unescape(json.GetField("emailToSend").str);
        }
        else
        {
            // When json tests false, the defaults are applied instead of reading fields.
            Defaults();
        }

        UpdateUI();
    }

    public void UpdateUI()
    {
        // Only the length, the start colour and the start text are shown here; the stop settings
        // and the email are visible only in the editor.
        messageMaxLengthText.text = messageMaxLength.ToString();
        startButtonBgImage.color = startButtonBgColor;
        startButtonTextText.text = startButtonText;
    }

    public void Defaults()
    {
        messageMaxLength = 300;
        startButtonText = "Запись";
        // Gray is 0.5 per channel, so the result has RGB of 0.875 each, a light gray.
        startButtonBgColor = Color.gray * 1.75f;
        stopButtonText = "Стоп";
        // emailToSend is not reset here, so it keeps whatever value it had.
        stopButtonBgColor = Color.red;
    }
}
