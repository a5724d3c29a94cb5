// Part of the start: builds the home page's settings (MainPageSettings with its banner, logo,
// background, info screen, widgets and accessibility panels), as the main scene file would hold them.
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

public static class HomeScene
{
    public static void Build(Constructor constructor, EditContent edit)
    {
        var settings = Add<MainPageSettings>("MainPageSettings", edit.transform);
        edit.mainPageSettings = settings;
        settings.background = RawImage("Background", settings.transform);
        settings.logoCustomButton = RawImage("LogoCustomButton", settings.transform);
        settings.tactilePanel = Node("TactilePanel", settings.transform, false).GetComponent<RectTransform>();

        settings.infoScreen = Node("InfoScreen", settings.transform).GetComponent<RectTransform>();
        var horizontal = Node("Horizontal", settings.infoScreen).transform;
        Image("Logo", horizontal);
        Label("TorriZo", horizontal);
        Label("Sigma-Media", horizontal);

        var medium = Add<AvailableMedium>("AvailableMedium", settings.transform);
        settings.availableMedium = medium.GetComponent<RectTransform>();
        var panel = Add<AvailableMediumSettings>("AvailableMediumSettings", constructor.transform, false);
        medium.availableMediumSettings = panel;
        panel.MGNToggle = Toggle("MGNToggle", panel.transform);
        panel.ZoomToggle = Toggle("ZoomToggle", panel.transform);
        panel.MonohrToggle = Toggle("MonohrToggle", panel.transform);
        panel.EarToggle = Toggle("EarToggle", panel.transform);
        panel.HelpToggle = Toggle("HelpToggle", panel.transform);
        panel.LangToggle = Toggle("LangToggle", panel.transform);
        panel.SpeakToggle = Toggle("SpeakToggle", panel.transform);
        panel.freePositionToggle = Toggle("FreePositionToggle", panel.transform);
    }
}
