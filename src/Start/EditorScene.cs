// Part of the start: builds the editor's objects (the Constructor root, EditContent and the windows,
// panels and prefabs the editor's scripts look up), as the main scene file would hold them.
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

public static class EditorScene
{
    /// <summary>The editor's root: hidden until the editor button opens it.</summary>
    public static Constructor Build(Transform root)
    {
        var constructor = Add<Constructor>("Constructor", root, false);
        constructor.choosePageTemplate = Add<AttachPage>("ChoosePageTemplate", constructor.transform, false);

        var edit = Add<EditContent>("EditContent", constructor.transform);
        constructor.editContent = edit;
        edit.DynamicMap = Node("DynamicMap", edit.transform, false);

        HomeScene.Build(constructor, edit);
        ElementScene.Build(constructor, edit);
        MediaElementScene.Build(constructor, edit);
        WidgetScene.Build(constructor, edit);
        return constructor;
    }
}
