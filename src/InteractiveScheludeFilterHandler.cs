/// <summary>
/// The save event of the filter panels.
/// </summary>
public delegate void InteractiveScheludeFilterHandler(CFilter filter);
