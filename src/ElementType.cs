/// <summary>
/// The kinds of page elements (UIElement.type).
/// </summary>
public enum ElementType
{
    /// <summary>
    /// Members take their int values from their order, starting at zero, so inserting or reordering
    /// a member changes the value of every member after it.
    /// </summary>
    TextField,
    Image,
    Button,
    Container,
    Special,
    Widget,
    DateTime,
    Table,
    Mark,
    Teachers,
    News,
    PDF,
    PDFLink,
    ModelView,
    Video,
    InteractiveSchelude,
    FeedCategory,
    FeedComment,
    FeedContactData,
    FeedName,
    FeedRating,
    FeedBtnPlus,
    CanteenMenu,
    Audio,
    VideoFeedback
}
