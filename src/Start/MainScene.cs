// Part of the start: builds the main scene in code, with the objects, fields and listeners that the
// scripts look up and that the scene file would hold (the scene is not in the repository).
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

public static class MainScene
{
    /// <summary>Builds the scene under an inactive root, wires it, then activates it as a scene load does.</summary>
    public static GameObject Build()
    {
        var canvas = Node("Canvas", null, false);
        var root = canvas.transform;

        var manager = Add<MediaControlManager>("MediaControlManager", root);
        manager.panelError = Add<PanelError>("PanelError", root, false);
        manager.panelError.text = Label("Text", manager.panelError.transform);
        manager.panelError.img = Image("Image", manager.panelError.transform);
        Shows(Button("CloseButton", manager.panelError.transform, "OK"), manager.panelError.gameObject, false);

        var constructor = BuildEditor(root);
        BuildMainMenu(root, constructor);

        var upMenu = Add<UpMenu>("UpMenu", root);
        Button("ExitButton", upMenu.transform, "X", upMenu.exit);
        Add<Front>("Front", root);

        canvas.SetActive(true);
        return canvas;
    }

    static void BuildMainMenu(Transform root, Constructor constructor)
    {
        var menu = Add<MainMenu>("MainMenu", root);
        menu.constructor = constructor;

        var form = Node("FormKey", menu.transform);
        var keyField = Field("InputFieldKey", form.transform);
        Button("EnterButton", form.transform, "Enter", menu.EnterKey);
        Button("CancelButton", form.transform, "Cancel", menu.CancelBtn);
        Set(menu, "_formKey", form);
        Set(menu, "_inputFieldKey", keyField);

        var panel = Node("ButtonPanel", menu.transform, false);
        Set(menu, "_buttonPanel", panel);
        Shows(Button("EditorButton", panel.transform, "Редактор"), constructor.gameObject);
        menu.feedbackBtn = Button("FeedbackButton", panel.transform, "Отзывы").gameObject;
        menu.feedbackBtn.SetActive(false);
        menu.analiticsBtn = Button("AnalyticsButton", panel.transform, "Аналитика").gameObject;
        menu.analiticsBtn.SetActive(false);

        menu.Authorization = Node("Authorization", menu.transform, false);
        var auth = Node("Auth", menu.Authorization.transform).transform;
        Field("login", auth);
        Field("password", auth).contentType = InputField.ContentType.Password;
        Button("OkButton", menu.Authorization.transform, "OK", menu.AuthorizationProxy);
        Button("CancelButton", menu.Authorization.transform, "Cancel", menu.NotAuthorizationProxy);
    }

    /// <summary>The editor's root: hidden until the editor button opens it.</summary>
    static Constructor BuildEditor(Transform root)
    {
        var constructor = Add<Constructor>("Constructor", root, false);
        constructor.choosePageTemplate = Add<AttachPage>("ChoosePageTemplate", constructor.transform, false);

        var edit = Add<EditContent>("EditContent", constructor.transform);
        constructor.editContent = edit;
        edit.DynamicMap = Node("DynamicMap", edit.transform, false);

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
        return constructor;
    }
}
