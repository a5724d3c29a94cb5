/// <summary>
/// The delegate of string-change events (key, video link).
/// </summary>
public delegate void KeyHandler(string value);
