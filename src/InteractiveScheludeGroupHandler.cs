/// <summary>
/// The save event of the group panels.
/// </summary>
public delegate void InteractiveScheludeGroupHandler(CGroup group);
