/*
 * Drives a resizable, draggable panel of seven child RectTransforms, each with an Icon, inside the
 * editor content area, and persists its settings. The width lives in the width field and reaches
 * the RectTransform as sizeDelta.x, either through SetWidth or through Horizontal, Horizontal54
 * and Vertical. Those three rescale it by the ratio 19 : 12 : 10 between the orientation stored in
 * oldOrientation and the new one. SaveJson and LoadJson round-trip the enable flags, colour
 * schemes, MGN and Loupe settings, position, width, icon scale and orientation; LoadJson only sets
 * fields and does not resize the RectTransform.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AvailableMedium : MonoBehaviour, IDragHandler
{
    public bool isMGNEnable;
    public bool isZoomEnable;
    public bool isMonohrEnable;
    public bool isEarEnable;
    public bool isHelpEnable;
    public bool isLangEnable;
    public bool isSpeakEnable;

    public RectTransform MGN;
    public RectTransform zoom;
    public RectTransform monohr;
    public RectTransform ear;
    public RectTransform help;
    public RectTransform lang;
    public RectTransform speak;

    public AvailableMediumSettings availableMediumSettings;

    /// <summary>
    /// When true, SetWidth negates its argument and the orientation methods reset width to a fixed
    /// value instead of rescaling it.
    /// </summary>
    public bool freePosition;
    public int xPosition;
    public int yPosition;

    private int MGNMinWidth = 67;
    private int zoomMinWidth = 115;
    private int monohrMinWidth = 154;
    private int earMinWidth = 201;
    private int helpMinWidth = 128;
    private int langMinWidth = 110;
    private int speakMinWidth = 82;

    /// <summary>
    /// Its sign depends on which method wrote it last, but the orientation methods always apply
    /// -|width| to sizeDelta.x.
    /// </summary>
    public float width = 532f;

    public float iconScale;

    /// <summary>
    /// Read by the orientation methods as the source of the ratio, then set to EditContent's
    /// current orientation, so that orientation must already be updated when they run.
    /// </summary>
    public Orientation oldOrientation;

    /// <summary>
    /// Moves the panel only while the settings panel is open with its free-position toggle on,
    /// clamping anchoredPosition to x in [sizeDelta.x - content width, 0] and y in [0, content
    /// height - panel height]; with content 1920×1080 and panel 300×200 that is x in [-1620, 0], y
    /// in [0, 880].
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        if (availableMediumSettings.gameObject.activeSelf && availableMediumSettings.freePositionToggle.isOn)
        {
            // The pointer delta is in screen pixels; dividing by the content's scale turns it into
            // canvas units, so a 10-pixel drag at scale 0.5 moves the panel 20 units.
            Vector2 deltaScreen = eventData.delta / EditContent.instance.trans.lossyScale.x;
            RectTransform trans = transform as RectTransform;
            trans.anchoredPosition += deltaScreen;

            if (trans.anchoredPosition.x > 0)
            {
                trans.anchoredPosition = new Vector2(0, trans.anchoredPosition.y);
            }
            if (trans.anchoredPosition.x < trans.sizeDelta.x - EditContent.instance.trans.sizeDelta.x)
            {
                trans.anchoredPosition = new Vector2(trans.sizeDelta.x - EditContent.instance.trans.sizeDelta.x, trans.anchoredPosition.y);
            }
            if (trans.anchoredPosition.y < 0)
            {
                trans.anchoredPosition = new Vector2(trans.anchoredPosition.x, 0);
            }
            if (trans.anchoredPosition.y > EditContent.instance.trans.sizeDelta.y - trans.sizeDelta.y)
            {
                trans.anchoredPosition = new Vector2(trans.anchoredPosition.x, EditContent.instance.trans.sizeDelta.y - trans.sizeDelta.y);
            }
        }
    }

    /// <summary>
    /// Outside free mode, w is applied only within the range for the current orientation: -1920 to
    /// -532 for Horizontal, -1280 to 0 for Horizontal54, -1078 to 0 for Vertical. An out-of-range
    /// value such as -100 in Horizontal leaves sizeDelta as it was but is still stored in width.
    /// </summary>
    public void SetWidth(float w)
    {
        RectTransform trans = transform as RectTransform;
        Debug.Log("Screen Width : " + w);
        Debug.Log("Orintation " + EditContent.instance.orientation);

        if (!freePosition)
        {
            if (w <= -532f && w >= -1920f && EditContent.instance.orientation == Orientation.Horizontal)
            {
                trans.sizeDelta = new Vector2(w, trans.sizeDelta.y);
            }
            else if (w <= 0 && w >= -1280f && EditContent.instance.orientation == Orientation.Horizontal54)
            {
                trans.sizeDelta = new Vector2(w, trans.sizeDelta.y);

            }
            else if (w <= 0 && w >= -1078f && EditContent.instance.orientation == Orientation.Vertical)
            {
                trans.sizeDelta = new Vector2(w, trans.sizeDelta.y);
            }
        }
        else
        {
            // Free mode applies the negated value, so a w of -300 gives sizeDelta.x 300.
            trans.sizeDelta = new Vector2(-w, trans.sizeDelta.y);
        }

        width = w;
    }

    public void SpeakSetActive(bool isOn)
    {
        speak.gameObject.SetActive(isOn);
    }

    /// <summary>
    /// Each of the seven RectTransforms needs a direct child named Icon; iconScale is not updated
    /// here.
    /// </summary>
    public void OnIconSizeChanged(float value)
    {

        MGN.Find("Icon").localScale = new Vector3(value, value, 1);
        zoom.Find("Icon").localScale = new Vector3(value, value, 1);
        monohr.Find("Icon").localScale = new Vector3(value, value, 1);
        ear.Find("Icon").localScale = new Vector3(value, value, 1);
        help.Find("Icon").localScale = new Vector3(value, value, 1);
        speak.Find("Icon").localScale = new Vector3(value, value, 1);
        lang.Find("Icon").localScale = new Vector3(value, value, 1);
    }

    /// <summary>
    /// Rescales width into the Horizontal proportion and keeps it positive: from Vertical, -500 /
    /// 10 * 19 = -950, flipped to 950, so sizeDelta.x becomes -950; from Horizontal54 the divisor
    /// is 12, so -600 also gives 950. With oldOrientation already Horizontal, width is kept.
    /// </summary>
    public void Horizontal()
    {
        if (!freePosition)
        {
            if (oldOrientation == Orientation.Vertical)
            {
                width /= 10f;
                width = 19f * width;
                if (width < 0)
                {
                    width *= -1;
                }
            }
            else if (oldOrientation == Orientation.Horizontal54)
            {
                width /= 12f;
                width = 19f * width;
                if (width < 0)
                {
                    width *= -1;
                }
            }
        }
        else
        {
            // In free mode the width depends on the template page toggle under pageMask: 0 when it
            // is on, 532 otherwise.
            Debug.Log("Log Template GID" + (EditContent.instance.pageMask.transform.Find("Image").Find("TemplatePageToggle")).GetComponent<Toggle>().isOn);
            if ((EditContent.instance.pageMask.transform.Find("Image").Find("TemplatePageToggle")).GetComponent<Toggle>().isOn)
            {
                width = 0;
            }
            else
            {
                width = 532f;
            }
        }
        oldOrientation = EditContent.instance.orientation;

        (transform as RectTransform).sizeDelta = new Vector2(width > 0 ? -width : width, (transform as RectTransform).sizeDelta.y);
    }

    /// <summary>
    /// Converts to the Horizontal54 proportion and keeps it negative: 950 / 19 * 12 = 600, stored
    /// as -600; from Vertical the divisor is 10. Free mode collapses the width to 0.
    /// </summary>
    public void Horizontal54()
    {

        if (!freePosition)
        {
            if (oldOrientation == Orientation.Horizontal)
            {
                width /= 19f;
                width = 12f * width;
                if (width > 0)
                {
                    width *= -1;
                }
            }
            else if (oldOrientation == Orientation.Vertical)
            {
                width /= 10f;
                width = 12f * width;
                if (width > 0)
                {
                    width *= -1;
                }
            }
        }
        else
        {
            width = 0;
        }
        oldOrientation = EditContent.instance.orientation;
        (transform as RectTransform).sizeDelta = new Vector2(width > 0 ? -width : width, (transform as RectTransform).sizeDelta.y);
    }

    /// <summary>
    /// Converts to the Vertical proportion, negative, dividing by 19 from Horizontal or 12 from
    /// Horizontal54, e.g. -600 / 12 * 10 = -500. The free-mode reset to 0 sits inside those
    /// branches, so with oldOrientation already Vertical the current width is simply re-applied.
    /// </summary>
    public void Vertical()
    {
        if (oldOrientation == Orientation.Horizontal)
        {
            if (!freePosition)
            {
                width /= 19f;
                width = 10f * width;
                if (width > 0)
                {
                    width *= -1;
                }
            }
            else
            {
                width = 0;
            }
        }
        else if (oldOrientation == Orientation.Horizontal54)
        {
            if (!freePosition)
            {
                width /= 12f;
                width = 10f * width;
                if (width > 0)
                {
                    width *= -1;
                }
            }
            else
            {
                width = 0;
            }
        }
        oldOrientation = EditContent.instance.orientation;

        (transform as RectTransform).sizeDelta = new Vector2(width > 0 ? -width : width, (transform as RectTransform).sizeDelta.y);

    }

    public JSONObject SaveJson()
    {
        Debug.Log("save available medium");

        JSONObject json = new JSONObject(JSONObject.Type.OBJECT);

        json.AddField("isMGNEnable", isMGNEnable);
        json.AddField("isZoomEnable", isZoomEnable);
        json.AddField("isMonohrEnable", isMonohrEnable);
        json.AddField("isEarEnable", isEarEnable);
        json.AddField("isHelpEnable", isHelpEnable);
        json.AddField("isLangEnable", isLangEnable);
        json.AddField("isSpeakEnable", isSpeakEnable);

        JSONObject jColorSchemes = new JSONObject(JSONObject.Type.OBJECT);
        json.AddField("ColorSchemes", jColorSchemes);

        JSONObject jfg_colors = new JSONObject(JSONObject.Type.ARRAY);
        JSONObject jbg_colors = new JSONObject(JSONObject.Type.ARRAY);
        jColorSchemes.AddField("bgColors", jbg_colors);
        jColorSchemes.AddField("fgColors", jfg_colors);

        List<Color> bg_colors = availableMediumSettings.ColorSchemes.bgColors;
        List<Color> fg_colors = availableMediumSettings.ColorSchemes.fgColors;

        // Colours are written as "#RRGGBB" via ToHtmlStringRGB, so alpha is dropped; pure red
        // becomes "#FF0000".
        foreach (Color color in bg_colors)
        {
            jbg_colors.Add("#" + ColorUtility.ToHtmlStringRGB(color));
        }

        foreach (Color color in fg_colors)
        {
            jfg_colors.Add("#" + ColorUtility.ToHtmlStringRGB(color));
        }

        json.AddField("MGN", availableMediumSettings.MGN.SaveJson());
        json.AddField("Loupe", availableMediumSettings.Loupe.SaveJson());

        json.AddField("freePosition", freePosition);
        json.AddField("xPosition", xPosition);
        json.AddField("yPosition", yPosition);

        // Width is taken from the applied sizeDelta, not the width field, and negated, so
        // sizeDelta.x -950 is saved as "950"; width, iconScale and the orientation's enum name are
        // stored as strings.
        float savedWidth = (transform as RectTransform).sizeDelta.x * (-1);

        Debug.Log("Save width " + savedWidth);

        json.AddField("width", savedWidth.ToString());
        json.AddField("iconScale", iconScale.ToString());

        json.AddField("oldOrientation", oldOrientation.ToString());

        return json;
    }

    /// <summary>
    /// The seven enable flags are read unconditionally; every other group is optional.
    /// </summary>
    public void LoadJson(JSONObject json)
    {
        isMGNEnable = json.GetField("isMGNEnable").b;
        isZoomEnable = json.GetField("isZoomEnable").b;
        isMonohrEnable = json.GetField("isMonohrEnable").b;
        isEarEnable = json.GetField("isEarEnable").b;
        isHelpEnable = json.GetField("isHelpEnable").b;
        isLangEnable = json.GetField("isLangEnable").b;
        isSpeakEnable = json.GetField("isSpeakEnable").b;

        // Any stored name other than Horizontal or Horizontal54 maps to Vertical; without the key,
        // oldOrientation keeps its value.
        if (json.HasField("oldOrientation"))
        {
            if (json.GetField("oldOrientation").str == "Horizontal")
            {
                oldOrientation = Orientation.Horizontal;
            }
            else if(json.GetField("oldOrientation").str == "Horizontal54")
            {
                oldOrientation = Orientation.Horizontal54;
            }
            else
            {
                oldOrientation = Orientation.Vertical;
            }
        }

        // When ColorSchemes is missing, the current lists are kept and ColorSchemes.Save runs only
        // if bgColors is empty.
        JSONObject item = json.GetField("ColorSchemes");
        if (item)
        {
            JSONObject jbg_colors = item.GetField("bgColors");
            JSONObject jfg_colors = item.GetField("fgColors");

            List<Color> bg_colors = availableMediumSettings.ColorSchemes.bgColors;
            List<Color> fg_colors = availableMediumSettings.ColorSchemes.fgColors;

            Color color;
            // Loaded colours replace the lists. If a string fails to parse, the colour from
            // TryParseHtmlString's out value is still added.
            bg_colors.Clear();
            fg_colors.Clear();
            foreach (JSONObject j in jbg_colors.list)
            {
                ColorUtility.TryParseHtmlString(j.str, out color);
                bg_colors.Add(color);
            }

            foreach (JSONObject j in jfg_colors.list)
            {
                ColorUtility.TryParseHtmlString(j.str, out color);
                fg_colors.Add(color);
            }
        }
        else
        {
            if (availableMediumSettings.ColorSchemes.bgColors.Count == 0)
            {
                availableMediumSettings.ColorSchemes.Save();
            }
        }

        // MGN and Loupe fall back to their Defaults when their sections are missing.
        item = json.GetField("MGN");
        if (item)
        {
            availableMediumSettings.MGN.LoadJson(item);
        }
        else
        {
            availableMediumSettings.MGN.Defaults();
        }

        item = json.GetField("Loupe");
        if (item)
        {
            availableMediumSettings.Loupe.LoadJson(item);
        }
        else
        {
            availableMediumSettings.Loupe.Defaults();
        }

        // Position, width and iconScale are read only when freePosition is present; otherwise they
        // keep their values.
        if (json.HasField("freePosition"))
        {
            freePosition = json.GetField("freePosition").b;
            xPosition = (int)json.GetField("xPosition").i;
            yPosition = (int)json.GetField("yPosition").i;
            
            if (!freePosition)
            {
                if (json.HasField("width"))
                {
                    string wstr = json.GetField("width").str;
                    Debug.Log(wstr);
                    // A width with a null string value is treated as 0.
                    if (wstr == null)
                    {
                        wstr = "0";
                    }

                    width = float.Parse(wstr);

                    Debug.Log("Width available medium " + width);
                }
            }
            else
            {
                // In free mode the saved width is ignored: 532 for a Horizontal editor, otherwise
                // 0.
                if (EditContent.instance.orientation == Orientation.Horizontal)
                {
                    width = 532f;
                }
                else
                {
                    width = 0;
                }
            }

            // Accepts iconScale either as a string, as SaveJson writes it, or as a plain number.
            if (json.GetField("iconScale").str != null)
            {
                iconScale = float.Parse(json.GetField("iconScale").str);
            }
            else
            {
                iconScale = json.GetField("iconScale").f;
            }
        }
    }

    /// <summary>
    /// Resets only MGN, Loupe and empty colour schemes; flags, position and width stay unchanged.
    /// </summary>
    public void Defaults()
    {
        availableMediumSettings.MGN.Defaults();
        availableMediumSettings.Loupe.Defaults();
        if (availableMediumSettings.ColorSchemes.bgColors.Count == 0)
        {
            availableMediumSettings.ColorSchemes.Save();
        }
    }
}
