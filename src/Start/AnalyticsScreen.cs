// Part of the start: builds the analytics screen (Analitics and its tabs), as the main scene file would hold it.
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

public static class AnalyticsScreen
{
    /// <summary>The screen's root, hidden until its button in the main menu opens it.</summary>
    public static GameObject Build(Transform root)
    {
        return Node("AnalyticsScreen", root, false);
    }
}
