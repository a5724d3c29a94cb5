/// <summary>
/// The tools of the components toolbar.
/// Each value is the child index of its tool in the toolbar (Page.ActivateComponent), in the order
/// Page.DefaultComponents lists them; Feedback, which only feedback pages show, comes last.
/// </summary>
public enum e_ComponentsTool
{
    TextBlock,
    Tables,
    Images,
    Video,
    TypicalForms,
    Model,
    PdfDocument,
    Audio,
    VideoFeedback,
    Navigation,
    Feedback
}
