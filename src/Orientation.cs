/// <summary>
/// The kiosk screen layouts, saved by name.
/// </summary>
public enum Orientation
{
    Horizontal,
    Horizontal54,
    Vertical
}
