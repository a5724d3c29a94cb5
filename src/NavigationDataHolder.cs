using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Navigation data shared between the editor and the navigation scene.
/// Static, so it outlives scene loads. The layout's "navigation" entry fills it unless the
/// navigation scene has changed it in this session (HasChenged).
/// </summary>
public static class NavigationDataHolder
{
    public static List<PointInfo> ListPoints = new List<PointInfo>();
    public static Vector3 StartPos { get; set; }
    public static bool HasChenged { get; set; }

    public static void FillList(List<PointInfo> points)
    {
        ListPoints.Clear();
        if (points != null)
        {
            ListPoints.AddRange(points);
        }
    }
}
