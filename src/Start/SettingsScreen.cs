// Part of the start: builds the kiosk settings dialog, the update button and the release notes,
// as the main scene file would hold them.
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

public static class SettingsScreen
{
    /// <summary>The settings dialog's root, hidden until its button in the main menu opens it.</summary>
    public static GameObject Build(Transform root, Transform menuPanel)
    {
        return Node("SettingsScreen", root, false);
    }
}
