// Stand-in for the project's missing BackgroundPanel: the marker of a table cell's fill.
using UnityEngine;

/// <summary>
/// Marks the child of a table cell whose Image is the cell's fill (Cell and UnitedCell look it up).
/// </summary>
public class BackgroundPanel : MonoBehaviour
{
}
