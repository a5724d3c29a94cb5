// Part of the start: builds the page widgets' prefabs and windows (news, teachers, feedback form, schedule, canteen menu), as the main scene file would hold them.
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

public static class WidgetScene
{
    public static void Build(Constructor constructor, EditContent edit)
    {
    }
}
