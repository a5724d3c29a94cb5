// Stand-in for the project's missing AvailableMediumSettings: the accessibility panel settings.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Settings panel of the accessibility tools. Save copies the toggles, the free-position choice,
/// the panel's place and the icon scale into AvailableMedium, which saves them with the layout;
/// UpdateUI shows AvailableMedium's values again after a layout is loaded.
/// </summary>
public class AvailableMediumSettings : MonoBehaviour
{
    public Toggle MGNToggle;
    public Toggle ZoomToggle;
    public Toggle MonohrToggle;
    public Toggle EarToggle;
    public Toggle HelpToggle;
    public Toggle LangToggle;
    public Toggle SpeakToggle;
    public Toggle freePositionToggle;

    public AvailableMediumColorSchemes ColorSchemes;
    public AvailableMediumMgn MGN;
    public AvailableMediumLoupe Loupe;

    public void Save()
    {
        AvailableMedium medium = Medium;
        medium.isMGNEnable = MGNToggle.isOn;
        medium.isZoomEnable = ZoomToggle.isOn;
        medium.isMonohrEnable = MonohrToggle.isOn;
        medium.isEarEnable = EarToggle.isOn;
        medium.isHelpEnable = HelpToggle.isOn;
        medium.isLangEnable = LangToggle.isOn;
        medium.isSpeakEnable = SpeakToggle.isOn;
        medium.freePosition = freePositionToggle.isOn;

        // Dragging moves the panel without recording it, so its place is taken here.
        Vector2 pos = ((RectTransform)medium.transform).anchoredPosition;
        medium.xPosition = Mathf.RoundToInt(pos.x);
        medium.yPosition = Mathf.RoundToInt(pos.y);
        // The icon size slider scales the icons directly through OnIconSizeChanged.
        medium.iconScale = medium.MGN.Find("Icon").localScale.x;

        ShowTools();
        gameObject.SetActive(false);
    }

    public void UpdateUI()
    {
        AvailableMedium medium = Medium;
        MGNToggle.isOn = medium.isMGNEnable;
        ZoomToggle.isOn = medium.isZoomEnable;
        MonohrToggle.isOn = medium.isMonohrEnable;
        EarToggle.isOn = medium.isEarEnable;
        HelpToggle.isOn = medium.isHelpEnable;
        LangToggle.isOn = medium.isLangEnable;
        SpeakToggle.isOn = medium.isSpeakEnable;
        freePositionToggle.isOn = medium.freePosition;
        if (medium.iconScale > 0)
        {
            medium.OnIconSizeChanged(medium.iconScale);
        }

        ShowTools();
        ColorSchemes.UpdateUI();
        MGN.UpdateUI();
        Loupe.UpdateUI();
    }

    AvailableMedium Medium
    {
        get { return EditContent.instance.mainPageSettings.availableMedium.GetComponent<AvailableMedium>(); }
    }

    // The panel on the main screen shows only the enabled tools.
    void ShowTools()
    {
        AvailableMedium medium = Medium;
        medium.MGN.gameObject.SetActive(medium.isMGNEnable);
        medium.zoom.gameObject.SetActive(medium.isZoomEnable);
        medium.monohr.gameObject.SetActive(medium.isMonohrEnable);
        medium.ear.gameObject.SetActive(medium.isEarEnable);
        medium.help.gameObject.SetActive(medium.isHelpEnable);
        medium.lang.gameObject.SetActive(medium.isLangEnable);
        medium.SpeakSetActive(medium.isSpeakEnable);
    }
}
