// Stand-in for the project's missing UICanteenMenuEditing: the canteen menu editing panel.
using UnityEngine;

/// <summary>
/// Editing panel of the canteen-menu page element; only EditContent's field refers to it.
/// </summary>
public class UICanteenMenuEditing : MonoBehaviour
{
}
