/// <summary>
/// A feedback's moderation status, named as the server names it.
/// The numbers are the status filter's indexes in TabComment (0 there means all).
/// </summary>
public enum StatusComment
{
    moderate = 1,
    accept = 2,
    decline = 3
}
