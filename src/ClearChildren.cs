using UnityEngine;

/// <summary>
/// Empties a grid or slot of its children.
/// Destroy takes effect at the end of the frame, as Unity's does, so the children are still counted
/// until then.
/// </summary>
public static class ClearChildren
{
    public static void Clear(RectTransform parent)
    {
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            Object.Destroy(parent.GetChild(i).gameObject);
        }
    }
}
