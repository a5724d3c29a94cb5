/*
 * Drives a single selection frame that is reparented onto the selected page element and lets the
 * mouse move it, resize it or edit its text. select records the element in the static sChecker and
 * sizes the frame around it. Each Update first sorts the hovered 10-unit border strip into a State
 * while the button is up, then applies mouse deltas for that State while the button is held. On
 * release it commits or reverts any Shift-drag pairing of two elements side by side. EditText and
 * EndEditText switch the frame's SelectionInputField onto the element's Text and back, and
 * unselect returns the frame to EditContent.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class SelectRect : MonoBehaviour
{
    /// <summary>
    /// The handle under the pointer. It is picked only while the button is up, then used by the
    /// drag switch in Update for the whole drag.
    /// </summary>
    enum State { None, Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight, Left, Right, Move, Caret };

    /// <summary>
    /// Set in Awake; the static methods reach the frame only through it, so Awake must have run
    /// before any of them.
    /// </summary>
    public static SelectRect instance;
    [NonSerialized]
    public RectTransform trans;
    public GameObject deleteButton;
    public Texture2D left;
    public Texture2D top;
    public Texture2D move;
    public Texture2D topLeft;
    public Texture2D topRight;
    State state = State.None;
    /// <summary>
    /// Last mouse position in screen pixels. Each drag frame takes the difference from it and then
    /// overwrites it.
    /// </summary>
    Vector3 lastPos;

    /// <summary>
    /// True while a Shift-drag has paired sChecker with neighbourCandidate and shrunk both;
    /// mouse-up commits a pairing only when this is set.
    /// </summary>
    bool neighbourWasMoved = false;
    UIElement neighbourCandidate;
    /// <summary>
    /// The candidate's size before it was halved, used to restore it and to test overlap against
    /// its full area.
    /// </summary>
    Vector2 neighbourCandidateSize;
    /// <summary>
    /// The element's anchored position at select time: the target for a revert and the row a
    /// pairing is measured against.
    /// </summary>
    Vector2 initialCheckerPosition;
    Vector2 neighbourCheckerSize;
    /// <summary>
    /// The slot beside the candidate where sChecker was placed when the pairing formed.
    /// </summary>
    Vector2 gridCheckerPosition;
    /// <summary>
    /// Cleared while text is being edited, so the inside of the frame no longer offers Move or
    /// Caret.
    /// </summary>
    bool moveEnabled = true;

    /// <summary>
    /// The selected element, shared by every static method and by Update.
    /// </summary>
    public static UIElement sChecker;
    /// <summary>
    /// Seconds since the last mouse press. A drag starts only after this passes 0.1, so a plain
    /// click does not nudge the element.
    /// </summary>
    float clickTime;

    /// <summary>
    /// Registers the singleton and hides the frame until something is selected.
    /// </summary>
    void Awake()
    {
        instance = this;
        trans = (RectTransform)transform;
        trans.gameObject.SetActive(false);
    }

    /// <summary>
    /// Deselects the previous element; for a text field it also ends editing so the caret and
    /// toolbar go away.
    /// </summary>
    static void resetSelect()
    {
        if (sChecker != null)
        {
            sChecker.selected = false;
            if (sChecker.type == ElementType.TextField)
            {
                instance.EndEditText();
            }
        }
    }

    /// <summary>
    /// The frame is parented to the element, moved to (-10, 10) and made 20 larger in each
    /// dimension, which leaves the 10-unit margin that Update's edge strips use as handles. A
    /// non-selectable element stops after the old one is deselected. An element without
    /// rescaleObject is recorded but gets no frame.
    /// </summary>
    public static void select(UIElement sCheck)
    {
        resetSelect();
        if (!sCheck.selectable)
            return;
        sChecker = sCheck;
        if (sChecker.rescaleObject == null)
            return;

        instance.trans.SetParent(sChecker.transform);
        instance.trans.gameObject.SetActive(true);
        instance.trans.localPosition = new Vector3(-10, 10, 0);
        instance.trans.sizeDelta = sChecker.rescaleObject.sizeDelta + new Vector2(20, 20);

        // For buttons and images the frame becomes the first child, so it renders behind the
        // element's other children. Only text fields show the delete button.
        if (sChecker.type == ElementType.Button || sChecker.type == ElementType.Image)
        {
            instance.transform.SetAsFirstSibling();
        }
        else if (sChecker.type == ElementType.TextField)
        {
            instance.deleteButton.SetActive(true);
        }
        // Resetting lastPos and clickTime here stops the first drag frame from jumping by the
        // distance the mouse moved before selection.
        instance.initialCheckerPosition = sChecker.trans.anchoredPosition;
        instance.lastPos = Input.mousePosition;
        instance.clickTime = 0;

    }

    /// <summary>
    /// Moves the frame back under EditContent, keeping local values rather than world position, and
    /// hides it and the delete button. If the second-to-last child of EditContent is named
    /// EditPanel, that panel is handed to the first feed element on the current page that has no
    /// EditPanel of its own, then hidden. All four feed types are treated the same; if none
    /// qualifies, the panel stays where it is.
    /// </summary>
    public static void unselect()
    {
        resetSelect();
        Transform editContent = EditContent.instance.transform;
        instance.trans.SetParent(editContent, false);
        instance.gameObject.SetActive(false);
        instance.deleteButton.SetActive(false);

        if (editContent.GetChild(editContent.childCount - 2).name == "EditPanel")
        {
            Transform panel = editContent.GetChild(editContent.childCount - 2);

            foreach (Transform element in EditContent.instance.getCurrentPage().container.content.transform)
            {
                if (element.GetComponent<UIElement>())
                {
                    if (element.GetComponent<UIElement>().type == ElementType.FeedCategory)
                    {
                        if (element.Find("EditPanel"))
                            continue;
                        panel.SetParent(element);
                        panel.gameObject.SetActive(false);
                        return;
                    }
                    else if (element.GetComponent<UIElement>().type == ElementType.FeedComment)
                    {
                        if (element.Find("EditPanel"))
                            continue;
                        panel.SetParent(element);
                        panel.gameObject.SetActive(false);
                        return;
                    }
                    else if (element.GetComponent<UIElement>().type == ElementType.FeedContactData)
                    {
                        if (element.Find("EditPanel"))
                            continue;
                        panel.SetParent(element);
                        panel.gameObject.SetActive(false);
                        return;
                    }
                    else if (element.GetComponent<UIElement>().type == ElementType.FeedRating)
                    {
                        if (element.Find("EditPanel"))
                            continue;
                        panel.SetParent(element);
                        panel.gameObject.SetActive(false);
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only text fields can be edited. The frame's SelectionInputField is pointed at the element's
    /// Text and set to multi-line. Earlier listeners are removed before change events are forwarded
    /// to this element, so a previously selected field gets no edits. moveEnabled is cleared so the
    /// inside of the frame stops offering Move.
    /// </summary>
    public void EditText()
    {
        if (sChecker.type == ElementType.TextField)
        {
            SelectionInputField field = GetComponent<SelectionInputField>();
            field.onValueChanged.RemoveAllListeners();
            // Read first: pointing the field at the Text shows the field's previous text in it.
            string text = sChecker.rescaleObject.GetComponent<Text>().text;
            field.textComponent = sChecker.rescaleObject.GetComponent<Text>();
            field.text = text;
            field.lineType = InputField.LineType.MultiLineNewline;
            field.enabled = true;
            field.onValueChanged.AddListener(sChecker.onValueChanged);

            moveEnabled = false;
        }
    }
    /// <summary>
    /// Undoes EditText without changing the text. The frame goes back to being the last sibling.
    /// The caret object that InputField creates, named after the field plus Input Caret, is looked
    /// up under the frame's parent and destroyed so it does not stay over the element.
    /// </summary>
    public void EndEditText()
    {
        SelectionInputField field = GetComponent<SelectionInputField>();
        field.enabled = false;
        moveEnabled = true;

        instance.transform.SetAsLastSibling();
        Transform caret = transform.parent.Find(field.transform.name + " Input Caret");
        if (caret != null) Destroy(caret.gameObject);

        EditContent.instance.textEditToolbar.SetActive(false);
    }
    /// <summary>
    /// Does nothing unless EditContent is in arrow mode. Order matters: press and release are
    /// handled first, then clickTime advances, then either the held-button drag or the hover
    /// sorting runs. So state is picked again only while the button is up and stays fixed for a
    /// whole drag.
    /// </summary>
    void Update()
    {
        if (EditContent.currState != EditContent.MouseState.arrow)
            return;

        if (Input.GetMouseButtonDown(0))
        {
            lastPos = Input.mousePosition;
            clickTime = 0;
            // A press inside the text area of a selected text field starts editing, hands the
            // frame's SelectionInputField to the text toolbar, and then applies the toolbar's
            // settings.
            if (state == State.Caret && sChecker.type == ElementType.TextField && sChecker.selected)
            {
                instance.EditText();
                if (sChecker && sChecker.type == ElementType.TextField)
                {
                    EditContent.instance.textEditToolbar.GetComponent<TextEditToolbar>().inputField = instance.GetComponent<SelectionInputField>();
                }
                EditContent.instance.textEditToolbar.SetActive(true);
                EditContent.instance.textEditToolbar.GetComponent<TextEditToolbar>().ApplyTextSettings();
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            // Release after a Move drag. If a pairing formed, both elements are linked through
            // neighbour and placed on one row. Otherwise a release with Shift held puts the
            // element back where it was selected.
            if (state == State.Move)
            {
                if (neighbourWasMoved)
                {
                    sChecker.neighbour = neighbourCandidate;
                    neighbourCandidate.neighbour = sChecker;
                    // Anchored y grows upward, so a larger starting y means the dragged element
                    // began above the candidate; both then take that starting row, and sChecker
                    // keeps its grid x. Otherwise sChecker stays in the grid slot beside the
                    // candidate.
                    if (initialCheckerPosition.y > gridCheckerPosition.y)
                    {
                        sChecker.trans.anchoredPosition = new Vector2(gridCheckerPosition.x, initialCheckerPosition.y);
                        neighbourCandidate.trans.anchoredPosition = new Vector2(neighbourCandidate.trans.anchoredPosition.x, initialCheckerPosition.y);
                    }
                    else
                    {
                        sChecker.trans.anchoredPosition = gridCheckerPosition;
                    }
                    // The three MoveBelow calls pass, in order: the candidate's negated height
                    // minus 5; the taller of the two resized heights plus 5; and the old row's y
                    // with the pre-resize height negated minus 5.
                    Page page = GetComponentInParent<Page>();
                    page.MoveBelow(neighbourCandidate, -neighbourCandidate.rescaleObject.sizeDelta.y - 5);

                    // Captured before resizing: the height the element had in its old row, used by
                    // the last MoveBelow.
                    Vector2 sizeDelta = sChecker.rescaleObject.sizeDelta;
                    if (sChecker.type == ElementType.TextField || sChecker.type == ElementType.Image)
                    {
                        SelectionInputField field = GetComponent<SelectionInputField>();
                        if (field.enabled)
                        {
                            sChecker.ResizeByContent(field.text);
                        }
                        else
                        {
                            sChecker.ResizeByContent();
                        }
                    }
                    if (neighbourCandidate.type == ElementType.TextField || neighbourCandidate.type == ElementType.Image)
                    {
                        neighbourCandidate.ResizeByContent();
                    }

                    // The row height is the taller of the two plus a 5-unit gap, so heights 80 and
                    // 120 give 125.
                    if (sChecker.rescaleObject.sizeDelta.y > neighbourCandidate.rescaleObject.sizeDelta.y)
                    {
                        page.MoveBelow(sChecker, sChecker.rescaleObject.sizeDelta.y + 5);
                    }
                    else
                    {
                        page.MoveBelow(sChecker, neighbourCandidate.rescaleObject.sizeDelta.y + 5);
                    }

                    page.MoveBelow(initialCheckerPosition.y, -sizeDelta.y - 5);

                }
                else
                {
                    if (Input.GetKey(KeyCode.LeftShift))
                    {
                        sChecker.trans.anchoredPosition = initialCheckerPosition;
                    }
                }
                // Pairing state is cleared on every Move release, whether or not a pair was made.
                neighbourWasMoved = false;
                neighbourCandidate = null;
            }
        }
        clickTime += Time.deltaTime;
        // At 60 frames per second the drag begins about seven frames after the press, once
        // clickTime exceeds 0.1.
        if (Input.GetMouseButton(0) && clickTime > 0.1f)
        {
            Vector3 delta = Input.mousePosition - lastPos;
            lastPos = Input.mousePosition;
            // Dividing by the frame's x scale turns screen pixels into local units: at scale 2, a
            // 10-pixel move is 5 units. The x scale is used for both axes.
            delta = delta / trans.lossyScale.x;
            Page page = EditContent.instance.getCurrentPage();
            switch (state)
            {
                case State.None: break;
                case State.Move:
                    {
                        // The new position is applied only if page.CanMove accepts it for the
                        // element's size. An exception from that check is logged, and the element
                        // does not move this frame.
                        var px = sChecker.trans.anchoredPosition.x + delta.x;
                        var py = sChecker.trans.anchoredPosition.y + delta.y;
                        try
                        {
                            if (page.CanMove(px, py, sChecker.rescaleObject.sizeDelta))
                            {
                                
                                sChecker.trans.anchoredPosition = new Vector2(px, py);
                            }
                        }
                        catch (Exception t)
                        {
                            Debug.Log(t);
                        }
                        if (Input.GetKey(KeyCode.LeftShift))
                        {
                            // Anchored y is negated so both rects use a downward y before Overlaps
                            // is tested.
                            Rect pCheckerRect = sChecker.rescaleObject.rect;
                            pCheckerRect.position = new Vector2(sChecker.trans.anchoredPosition.x, -sChecker.trans.anchoredPosition.y);

                            List<UIElement> PageElements = page.getElements();
                            bool wasIntersection = false;

                            foreach (UIElement element in PageElements)
                            {
                                if (element != sChecker && element.selectable)
                                {
                                    Rect pElementRect = element.rescaleObject.rect;

                                    // A candidate already halved is tested at its stored full
                                    // size, so the pairing holds while sChecker is anywhere over
                                    // the candidate's original area.
                                    if (neighbourWasMoved && element == neighbourCandidate)
                                    {
                                        pElementRect.size = neighbourCandidateSize;
                                    }
                                    pElementRect.position = new Vector2(element.trans.anchoredPosition.x, -element.trans.anchoredPosition.y);

                                    // Only an element with no neighbour can pair, and only the
                                    // first one that overlaps. The candidate is halved in width,
                                    // and sChecker is shrunk to half its width minus 5, placed at
                                    // the page middle plus 5 on the candidate's row, and the frame
                                    // is refitted; the break then ends the scan. Example: two
                                    // elements 400 wide give a 200-wide candidate and a 195-wide
                                    // sChecker.
                                    if (pCheckerRect.Overlaps(pElementRect) && element.neighbour == null)
                                    {
                                        wasIntersection = true;

                                        if (neighbourCandidate == null)
                                        {
                                            neighbourWasMoved = true;
                                            neighbourCandidate = element;
                                            neighbourCandidateSize = element.rescaleObject.sizeDelta;
                                            element.rescaleObject.sizeDelta = new Vector2(neighbourCandidateSize.x / 2, neighbourCandidateSize.y);
                                            neighbourCheckerSize = sChecker.rescaleObject.sizeDelta;
                                            sChecker.rescaleObject.sizeDelta = new Vector2(neighbourCheckerSize.x / 2 - 5, neighbourCheckerSize.y);
                                            sChecker.trans.anchoredPosition = new Vector2(page.GetMiddleX() + 5, element.trans.anchoredPosition.y);
                                            gridCheckerPosition = sChecker.trans.anchoredPosition;
                                            trans.sizeDelta = new Vector2(sChecker.rescaleObject.sizeDelta.x + 20, sChecker.rescaleObject.sizeDelta.y + 20);
                                            break;
                                        }
                                    }
                                }
                            }
                            // When a Shift-drag no longer overlaps anything, the pairing is undone
                            // and both sizes are restored. If sChecker started left of the page
                            // middle it returns to its start; otherwise it goes to the page's left
                            // x on its current row.
                            if (!wasIntersection && neighbourWasMoved)
                            {
                                neighbourCandidate.rescaleObject.sizeDelta = neighbourCandidateSize;
                                sChecker.rescaleObject.sizeDelta = neighbourCheckerSize;
                                if (initialCheckerPosition.x < page.GetMiddleX())
                                {
                                    sChecker.trans.anchoredPosition = initialCheckerPosition;
                                }
                                else
                                {
                                    sChecker.trans.anchoredPosition = new Vector2(page.GetLeftX(), sChecker.trans.anchoredPosition.y);
                                }
                                trans.sizeDelta = new Vector2(sChecker.rescaleObject.sizeDelta.x + 20, sChecker.rescaleObject.sizeDelta.y + 20);
                                neighbourWasMoved = false;
                                neighbourCandidate = null;
                            }
                        }
                    }
                    break;
                // Right edge: width follows delta.x. A text field narrowed until its wrapped text
                // needs more height grows by the shortfall, held in diff. An image keeps its
                // texture's aspect ratio: a 200 by 100 texture dragged to width 300 gives height
                // 150, so from a height of 100 diff is 50. The frame takes both changes, and
                // ResizeByY applies diff.
                case State.Right:
                    {
                        float newHeight = sChecker.rescaleObject.sizeDelta.y;
                        float newWidth = sChecker.rescaleObject.sizeDelta.x + delta.x;
                        float diff = 0;
                        if (sChecker.type == ElementType.TextField)
                        {
                            if (delta.x < 0)
                            {
                                Text text = sChecker.rescaleObject.GetComponent<Text>();
                                if (text.preferredHeight > newHeight)
                                {
                                    diff = text.preferredHeight - newHeight;
                                    newHeight = text.preferredHeight;
                                }
                            }
                            sChecker.rescaleObject.sizeDelta = new Vector2(newWidth, sChecker.rescaleObject.sizeDelta.y);
                        }
                        if (sChecker.type == ElementType.Image)
                        {
                            RawImage img = sChecker.rescaleObject.GetComponent<RawImage>();
                            float tX = newWidth / img.texture.width;
                            newHeight = img.texture.height * tX;
                            diff = newHeight - sChecker.rescaleObject.sizeDelta.y;
                        }

                        trans.sizeDelta = new Vector2(trans.sizeDelta.x + delta.x, trans.sizeDelta.y + diff);
                        sChecker.ResizeByY(diff);
                        
                    }
                    break;
                // Left edge: width changes by minus delta.x and x by delta.x, so the right edge
                // stays still. Dragging 10 units left gives width +10 and x -10.
                case State.Left:
                    {
                        if (sChecker.rescaleObject)
                        {
                            trans.sizeDelta = new Vector2(trans.sizeDelta.x - delta.x, trans.sizeDelta.y);
                            sChecker.rescaleObject.sizeDelta = new Vector2(sChecker.rescaleObject.sizeDelta.x - delta.x, sChecker.rescaleObject.sizeDelta.y);
                            sChecker.trans.anchoredPosition = new Vector2(sChecker.trans.anchoredPosition.x + delta.x, sChecker.trans.anchoredPosition.y);
                        }
                        else
                        {
                            Debug.Log("UnassignedReferenceException: The variable rescaleObject of UIElement has not been assigned.");
                        }
                    }
                    break;
                // Bottom edge: screen y grows upward, so dragging down makes delta.y negative and
                // -delta.y adds height. Any width change ResizeByY makes is measured and added to
                // the frame as well.
                case State.Bottom:
                    {
                        try
                        {
                            float oldWidth = sChecker.rescaleObject.sizeDelta.x;
                            sChecker.ResizeByY(-delta.y);
                            float diff = sChecker.rescaleObject.sizeDelta.x - oldWidth;
                            trans.sizeDelta = new Vector2(trans.sizeDelta.x + diff, trans.sizeDelta.y - delta.y);
                        }
                        catch (Exception e)
                        {
                            Debug.Log(e);
                        }
                    }
                    break;
                case State.Top:
                    // Top and corner handles work only on Free pages; on other templates they do
                    // nothing.
                    if (page.template != PageTemplate.Free)
                        break;
                    // Height grows by delta.y while y rises by the same amount, so the bottom edge
                    // stays fixed.
                    trans.sizeDelta = new Vector2(trans.sizeDelta.x, trans.sizeDelta.y + delta.y);
                    sChecker.rescaleObject.sizeDelta = new Vector2(sChecker.rescaleObject.sizeDelta.x, sChecker.rescaleObject.sizeDelta.y + delta.y);
                    sChecker.trans.anchoredPosition = new Vector2(sChecker.trans.anchoredPosition.x, sChecker.trans.anchoredPosition.y + delta.y);
                    break;
                // Combines the Top and Left rules: the top and left edges follow the pointer and
                // the bottom-right corner stays fixed.
                case State.TopLeft:
                    if (page.template != PageTemplate.Free)
                        break;
                    trans.sizeDelta = new Vector2(trans.sizeDelta.x, trans.sizeDelta.y + delta.y);
                    sChecker.rescaleObject.sizeDelta = new Vector2(sChecker.rescaleObject.sizeDelta.x, sChecker.rescaleObject.sizeDelta.y + delta.y);
                    sChecker.trans.anchoredPosition = new Vector2(sChecker.trans.anchoredPosition.x, sChecker.trans.anchoredPosition.y + delta.y);
                    trans.sizeDelta = new Vector2(trans.sizeDelta.x - delta.x, trans.sizeDelta.y);
                    sChecker.rescaleObject.sizeDelta = new Vector2(sChecker.rescaleObject.sizeDelta.x - delta.x, sChecker.rescaleObject.sizeDelta.y);
                    sChecker.trans.anchoredPosition = new Vector2(sChecker.trans.anchoredPosition.x + delta.x, sChecker.trans.anchoredPosition.y);
                    break;
                // The Top rule plus a width change with no x shift, so the bottom-left corner
                // stays fixed.
                case State.TopRight:
                    if (page.template != PageTemplate.Free)
                    break;
                    trans.sizeDelta = new Vector2(trans.sizeDelta.x, trans.sizeDelta.y + delta.y);
                    sChecker.rescaleObject.sizeDelta = new Vector2(sChecker.rescaleObject.sizeDelta.x, sChecker.rescaleObject.sizeDelta.y + delta.y);
                    sChecker.trans.anchoredPosition = new Vector2(sChecker.trans.anchoredPosition.x, sChecker.trans.anchoredPosition.y + delta.y);
                    trans.sizeDelta = new Vector2(trans.sizeDelta.x + delta.x, trans.sizeDelta.y);
                    sChecker.rescaleObject.sizeDelta = new Vector2(sChecker.rescaleObject.sizeDelta.x + delta.x, sChecker.rescaleObject.sizeDelta.y);
                    break;
                // Height changes by -delta.y with no y shift, plus the Left-edge rule, so the
                // top-right corner stays fixed.
                case State.BottomLeft:
                    if (page.template != PageTemplate.Free)
                        break;
                    trans.sizeDelta = new Vector2(trans.sizeDelta.x, trans.sizeDelta.y - delta.y);
                    sChecker.rescaleObject.sizeDelta = new Vector2(sChecker.rescaleObject.sizeDelta.x, sChecker.rescaleObject.sizeDelta.y - delta.y);
                    trans.sizeDelta = new Vector2(trans.sizeDelta.x - delta.x, trans.sizeDelta.y);
                    sChecker.rescaleObject.sizeDelta = new Vector2(sChecker.rescaleObject.sizeDelta.x - delta.x, sChecker.rescaleObject.sizeDelta.y);
                    sChecker.trans.anchoredPosition = new Vector2(sChecker.trans.anchoredPosition.x + delta.x, sChecker.trans.anchoredPosition.y);
                    break;
                // Only sizes change, so the top-left position stays fixed while the pointer drags
                // the opposite corner.
                case State.BottomRight:
                    if (page.template != PageTemplate.Free)
                        break;
                    trans.sizeDelta = new Vector2(trans.sizeDelta.x, trans.sizeDelta.y - delta.y);
                    sChecker.rescaleObject.sizeDelta = new Vector2(sChecker.rescaleObject.sizeDelta.x, sChecker.rescaleObject.sizeDelta.y - delta.y);
                    trans.sizeDelta = new Vector2(trans.sizeDelta.x + delta.x, trans.sizeDelta.y);
                    sChecker.rescaleObject.sizeDelta = new Vector2(sChecker.rescaleObject.sizeDelta.x + delta.x, sChecker.rescaleObject.sizeDelta.y);
                    break;

            }

        }
        else
        {
            // Hover sorting: the mouse is mapped into the frame's local space, and y is negated so
            // it counts downward. Each edge strip is 10 units deep, and the side strips leave out
            // the top and bottom 10 units, so corner squares keep the current state. Example: in a
            // 220 by 120 frame, x 5 and y 60 give Left, and x 100 and y 115 give Bottom.
            Vector2 pos = transform.InverseTransformPoint(Input.mousePosition);
            if (trans.rect.Contains(pos))
            {
                pos.y = -pos.y;
                if (pos.x > 0 && pos.x <= 10)
                {
                    if (!(pos.y > 0 && pos.y <= 10))
                    {
                        if (!(pos.y < trans.rect.height && pos.y >= trans.rect.height - 10))
                        {
                            Cursor.SetCursor(left, new Vector2(16, 16), CursorMode.Auto);
                            state = State.Left;
                        }
                    }
                }
                else
                {
                    if (pos.x < trans.rect.width && pos.x >= trans.rect.width - 10)
                    {
                        if (!(pos.y > 0 && pos.y <= 10))
                        {
                            if (!(pos.y < trans.rect.height && pos.y >= trans.rect.height - 10))
                            {
                                // The right edge uses the same cursor texture as the left edge.
                                Cursor.SetCursor(left, new Vector2(16, 16), CursorMode.Auto);
                                state = State.Right;
                            }
                        }

                    }
                    else
                    {
                        // The top strip is a move grip only for text fields and tables, whose
                        // insides are Caret and None below rather than Move.
                        if (pos.y > 0 && pos.y <= 10)
                        {
                            if (sChecker.type == ElementType.TextField || sChecker.type == ElementType.Table)
                            {
                                Cursor.SetCursor(move, new Vector2(16, 16), CursorMode.Auto);
                                state = State.Move;
                            }
                        }
                        else
                        {
                            if (pos.y < trans.rect.height && pos.y >= trans.rect.height - 10)
                            {
                                Cursor.SetCursor(top, new Vector2(16, 16), CursorMode.Auto);
                                state = State.Bottom;
                            }

                            else
                            {
                                // Inside the frame: text fields get the plain cursor and Caret so
                                // a press starts editing, tables get None, and other types can be
                                // dragged from anywhere inside. While text is being edited, the
                                // inside gives None.
                                if (moveEnabled)
                                {
                                    if (sChecker.type == ElementType.TextField)
                                    {
                                        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
                                        state = State.Caret;
                                    }
                                    else if (sChecker.type == ElementType.Table)
                                    {
                                        state = State.None;
                                    }
                                    else
                                    {
                                        Cursor.SetCursor(move, new Vector2(16, 16), CursorMode.Auto);
                                        state = State.Move;
                                    }
                                }
                                else
                                {
                                    Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
                                    state = State.None;
                                }
                            }
                        }
                    }
                }

            }
            else
            {
                // Leaving the frame resets the cursor and state only if a handle was active, so
                // the cursor is not reset on every frame.
                if (state != State.None)
                {
                    Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
                    state = State.None;
                }
            }
        }


    }

}
