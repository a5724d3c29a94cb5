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
        // The root has no parent and starts inactive, so no script on it is enabled while fields
        // and listeners are still being assigned.
        var canvas = Node("Canvas", null, false);
        var root = canvas.transform;

        var manager = Add<MediaControlManager>("MediaControlManager", root);
        // The error panel starts hidden, and its close button hides it again.
        manager.panelError = Add<PanelError>("PanelError", root, false);
        manager.panelError.text = Label("Text", manager.panelError.transform);
        manager.panelError.img = Image("Image", manager.panelError.transform);
        Shows(Button("CloseButton", manager.panelError.transform, "OK"), manager.panelError.gameObject, false);

        // The editor is built before the main menu, because menu.constructor and the editor button
        // both refer to it.
        var constructor = EditorScene.Build(root);
        BuildMainMenu(root, constructor);

        // UpMenu and Front are added after the main menu, so they are later siblings and draw over
        // it.
        var upMenu = Add<UpMenu>("UpMenu", root);
        Button("ExitButton", upMenu.transform, "X", upMenu.exit);
        Add<Front>("Front", root);

        // Activating the root only here means the scripts start once the whole tree is wired.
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
        // Private fields are assigned by their names as strings, so renaming them in MainMenu must
        // be matched here.
        Set(menu, "_formKey", form);
        Set(menu, "_inputFieldKey", keyField);

        // The button panel starts hidden.
        var panel = Node("ButtonPanel", menu.transform, false);
        Set(menu, "_buttonPanel", panel);
        Shows(Button("EditorButton", panel.transform, "Редактор"), constructor.gameObject);
        Shows(Button("MediaButton", panel.transform, "Медиатека"), MediaScreen.Build(root));
        var feedback = Button("FeedbackButton", panel.transform, "Отзывы");
        Shows(feedback, FeedbackScreen.Build(root));
        menu.feedbackBtn = feedback.gameObject;
        // The feedback and analytics buttons are built and wired, kept on the menu, and then
        // hidden at start.
        menu.feedbackBtn.SetActive(false);
        var analytics = Button("AnalyticsButton", panel.transform, "Аналитика");
        Shows(analytics, AnalyticsScreen.Build(root));
        menu.analiticsBtn = analytics.gameObject;
        menu.analiticsBtn.SetActive(false);
        // The settings screen also receives the button panel's transform.
        Shows(Button("SettingsButton", panel.transform, "Настройки"), SettingsScreen.Build(root, panel.transform));

        // The authorization form starts hidden; its OK button calls AuthorizationProxy and its
        // Cancel button calls NotAuthorizationProxy.
        menu.Authorization = Node("Authorization", menu.transform, false);
        var auth = Node("Auth", menu.Authorization.transform).transform;
        Field("login", auth);
        // The password field masks what is typed.
        Field("password", auth).contentType = InputField.ContentType.Password;
        Button("OkButton", menu.Authorization.transform, "OK", menu.AuthorizationProxy);
        Button("CancelButton", menu.Authorization.transform, "Cancel", menu.NotAuthorizationProxy);
    }
}
