/// <summary>
/// Page templates, saved by name and parsed back.
/// </summary>
public enum PageTemplate
{
    Free,
    Grid,
    GridWithLeftMenu,
    Feedback,
    InteractiveSchelude,
    PasportZENROREL,
    CanteenMenu
}
