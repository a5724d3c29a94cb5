/// <summary>
/// The delegate of media list row events.
/// </summary>
public delegate void ListBoxItemHandler(MediaListBoxItem item);
