using System;

/// <summary>
/// One navigation point, as the layout's "listPoints" JSON holds it.
/// Plain fields so Newtonsoft.Json writes and reads it as {"x":..,"y":..,"z":..}, in the same space
/// as NavigationDataHolder.StartPos.
/// </summary>
[Serializable]
public class PointInfo
{
    public float x;
    public float y;
    public float z;
}
