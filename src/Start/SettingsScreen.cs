// Part of the start: builds the kiosk settings dialog, the update button and the release notes,
// as the main scene file would hold them.
using System.Linq;
using TorriZo.Acs.Settings;
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

public static class SettingsScreen
{
    /// <summary>The settings dialog's root, hidden until its button in the main menu opens it; opening it
    /// loads the settings (SettingsView.OnEnable). The update button and the release notes (the editor's
    /// own version, not the kiosk's settings) sit on the main menu's button panel.</summary>
    public static GameObject Build(Transform root, Transform menuPanel)
    {
        var screen = Node("SettingsScreen", root, false);
        var t = screen.transform;
        var view = screen.AddComponent<SettingsView>();
        // The view reads each option as a number (minutes and seconds) or as the language name it saves.
        var numbers = Enumerable.Range(0, 60).Select(i => i.ToString()).ToArray();
        view.drop_InactivityResetUIMin = Dropdown("InactivityResetMin", t, numbers);
        view.drop_InactivityResetUISec = Dropdown("InactivityResetSec", t, numbers);
        view.drop_InactivityScrnSaverMin = Dropdown("ScreenSaverMin", t, numbers);
        view.drop_InactivityScrnSaverSec = Dropdown("ScreenSaverSec", t, numbers);
        view.drop_ImageChangeMin = Dropdown("ImageChangeMin", t, numbers);
        view.drop_ImageChangeSec = Dropdown("ImageChangeSec", t, numbers);
        view.drop_Language = Dropdown("Language", t, "Russian", "English");
        view.input_Password = Password("Password", t);
        view.toggle_ShowPassword = Toggle("ShowPassword", t);
        view.input_EmailMessage = Field("EMail", t);
        view.input_ServerAddress = Field("ServerAddress", t);
        // Shown by the view when a proxy login was asked for (PlayerPrefs "auth_proxy").
        view.AuthProxy = Node("AuthProxy", t);
        view.input_ProxyLogin = Field("ProxyLogin", view.AuthProxy.transform);
        view.input_ProxyPassword = Password("ProxyPassword", view.AuthProxy.transform);
        view.toggle_ShowProxyPassword = Toggle("ShowProxyPassword", view.AuthProxy.transform);
        // The view wires Save and the toggles itself (Awake).
        view.btn_Save = Button("SaveButton", t, "Сохранить");
        Shows(Button("CloseButton", t, "Закрыть"), screen, false);

        var update = Button("UpdateButton", menuPanel, "Проверить обновления");
        Listen(update.onClick, update.gameObject.AddComponent<UpdateApp>().CheckUpdate);

        // PathLogs appends the version to its first Text, clones the version button beside it and writes
        // the note into the note view's Text (found only while the view is active, so it stays shown).
        var logs = Add<PathLogs>("PathLogs", menuPanel);
        Label("Version", logs.transform, "Версия: ");
        Set(logs, "_btnVersionNote", Button("VersionButton", Node("Versions", logs.transform).transform, "").gameObject);
        var note = Node("Note", logs.transform);
        Label("Text", note.transform);
        Set(logs, "_viewPathNote", note);
        return screen;
    }

    static InputField Password(string name, Transform parent)
    {
        var field = Field(name, parent);
        field.contentType = InputField.ContentType.Password;
        return field;
    }
}
