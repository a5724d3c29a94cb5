// Part of the start: builds the media elements' prefabs and windows (image, PDF, 3D model, audio, video, video feedback, button links, image list), as the main scene file would hold them.
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

public static class MediaElementScene
{
    public static void Build(Constructor constructor, EditContent edit)
    {
    }
}
