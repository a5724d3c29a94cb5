// Part of the start: builds the feedback moderation screen (its tabs), as the main scene file would hold it.
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

public static class FeedbackScreen
{
    /// <summary>The screen's root, hidden until its button in the main menu opens it.</summary>
    public static GameObject Build(Transform root)
    {
        return Node("FeedbackScreen", root, false);
    }
}
