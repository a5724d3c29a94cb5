// Part of the start: builds the page elements' prefabs, the selection rectangle with its handles, the text toolbar, the context menus and the table, as the main scene file would hold them.
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

public static class ElementScene
{
    public static void Build(Constructor constructor, EditContent edit)
    {
    }
}
