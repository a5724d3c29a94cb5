/// <summary>
/// How the main menu buttons are laid out, saved by name.
/// </summary>
public enum MainButtonViewType
{
    Button,
    Tile
}
