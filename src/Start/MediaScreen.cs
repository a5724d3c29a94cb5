// Part of the start: builds the media library screen (MediaControlManager's tabs, lists, playlists and windows), as the main scene file would hold it.
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

public static class MediaScreen
{
    /// <summary>The screen's root, hidden until its button in the main menu opens it.</summary>
    public static GameObject Build(Transform root)
    {
        return Node("MediaScreen", root, false);
    }
}
