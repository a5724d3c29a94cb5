// Stand-in for the project's missing SelectionInputField: the input field of the selection frame.
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The input field on the selection frame that edits the selected text element (SelectRect points
/// its textComponent at the element's Text). Unlike a plain InputField it keeps the text selection
/// when focus moves to the text toolbar, whose commands wrap the selection in markup.
/// </summary>
public class SelectionInputField : InputField
{
    public override void OnDeselect(BaseEventData eventData)
    {
        int anchor = selectionAnchorPosition;
        int focus = selectionFocusPosition;
        base.OnDeselect(eventData);
        selectionAnchorPosition = anchor;
        selectionFocusPosition = focus;
    }
}
