/*
 * These tests drive the page editor end to end through a World harness. Start activates the editor
 * root and waits for EditContent.instance and its pages. Open adds a Grid page and shows it. After
 * that, each step is a text command ("click", "hover", "key", "type", "select") naming a scene
 * path, passed to w.Input, with frames advanced where the editor needs time to react. The fields
 * edit and page are set by Start and Open, so every test calls one of them first; Dispose tears
 * the world down after each test.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>Page elements (issue 7): the editor opened behind the licence check, elements on a new page.</summary>
[Collection("Engine")]
public class PageElementsTests : System.IDisposable
{
    /// <summary>
    /// C prefixes every path inside the constructor; Bar is its text toolbar and Menu its context
    /// menu, both built on C.
    /// </summary>
    const string C = "Canvas/Constructor/", Bar = C + "TextEditToolbar/", Menu = C + "EditMenu/";
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets a fresh World, which Dispose
    /// releases.
    /// </summary>
    readonly World w = new World();
    EditContent edit;
    Page page;

    public void Dispose() => w.Dispose();

    // The editor opened as a licensed install has it (its root activated), `pages` pages loaded.
    void Start(int pages = 1)
    {
        w.Start().transform.Find("Constructor").gameObject.SetActive(true);
        // The lambda assigns edit as it polls, so edit is ready once Until succeeds. The index
        // check needs the page at pages - 1 to exist, so Start(2) waits for a second, saved page.
        // Unity's object truthiness turns a missing or destroyed entry false.
        Assert.True(w.Until(() => (edit = EditContent.instance) && edit.pages.Count >= pages && edit.pages[pages - 1]));
        // Three more frames pass before any test sends input.
        w.Frames(3);
    }

    void Open()
    {
        Start();
        // CreateNewPage returns the new page's index, and Show hands it back unchanged, so it can
        // index edit.pages directly. The opened page is therefore pages[1], after the one Start
        // loaded.
        page = edit.pages[Show(edit.CreateNewPage(PageTemplate.Grid))];
        w.Frames(2);
    }

    // A page opened from its item in the page list (same index without left-menu pages).
    int Show(int id) { edit.ActivatePageItem(id); return id; }

    /// <summary>
    /// Builds the full hierarchy path recursively, e.g. "Canvas/Constructor/ComponentsTool", which
    /// is the form the input commands take. This only names an object uniquely when sibling names
    /// are unique, which is why Create and the Cell helpers rename what they make.
    /// </summary>
    static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
    /// <summary>
    /// The selection frame is reparented under whatever is selected (see the first handle test), so
    /// this path changes with every selection.
    /// </summary>
    static string Frame => Path(SelectRect.instance.transform);
    static InputField Field => SelectRect.instance.GetComponent<SelectionInputField>();
    void In(params string[] commands) => w.Input(commands);
    void Click(Component c) => In("click " + Path(c.transform));
    void Hover(string path) { In("hover " + path); w.Frames(2); }

    // A create button of the components toolbar; the new element is selected.
    UIElement Create(string tool, string name)
    {
        In("click " + C + "ComponentsTool/" + tool);
        // Creating an element selects it, so sChecker is the new element; the rename gives it a
        // path later clicks can find.
        SelectRect.sChecker.name = name;
        return SelectRect.sChecker;
    }

    UIElement Text(string name) => Create("TextBlock/Text", name);

    // Holds the mouse on a frame handle past the 0.1 s click, moves it over the targets, releases.
    void Drag(string handle, bool shift, params Component[] targets)
    {
        // Shift stays held for the whole drag and is released at the end even when it was never
        // pressed.
        if (shift) In("key LeftShift down");
        Hover(Frame + "/" + handle);
        In("key Mouse0 down");
        // Ten frames of holding make the press count as a drag rather than a click.
        w.Frames(10);
        // Each target is hovered in turn with two frames between, so the release lands on the last
        // one.
        foreach (var t in targets) Hover(Path(t.transform));
        In("key Mouse0 up");
        w.Frames(2);
        In("key LeftShift up");
    }

    // Click selects, a second click in the text edits it.
    void EditText(UIElement text)
    {
        // The two clicks are two frames apart, so the second counts as a click on an already
        // selected text.
        for (int i = 0; i < 2; i++) { Click(text); w.Frames(2); }
    }

    [Fact]
    public void CreateButtonsStackFullWidthElementsAndToolsFollowTheTemplate()
    {
        Open();
        var content = page.container.content;
        float height = content.sizeDelta.y, y = Page.INITIAL_TOP_OFFSET;
        var tools = new[] { "TextBlock/Text", "Tables/Table", "Images/ImageButton", "TypicalForms/Widget", "Navigation/ButtonButton" };
        // Each tool appends its element as the content's last child, which is where the new
        // element is read from.
        var made = tools.Select(t => { In("click " + C + "ComponentsTool/" + t); return content.GetChild(content.childCount - 1).GetComponent<UIElement>(); }).ToList();
        // The element types differ from the tool names, e.g. TextBlock/Text makes a TextField.
        Assert.Equal("TextField Table Image Widget Button", string.Join(" ", made.Select(e => e.type)));
        foreach (var e in made)
        {
            // Each element sits at x 0, spans the page width and starts at the running y,
            // beginning at INITIAL_TOP_OFFSET.
            Assert.Equal((0, y, page.GetWidth()), (e.trans.anchoredPosition.x, e.trans.anchoredPosition.y, e.rescaleObject.sizeDelta.x));
            // The next element goes below by this one's height plus a 5 gap: a 40-high element
            // moves y down by 45.
            y -= e.rescaleObject.sizeDelta.y + 5;
        }
        // The content grows by the whole stacked run, so its height is the old height plus
        // INITIAL_TOP_OFFSET minus the final y.
        Assert.Equal(height + Page.INITIAL_TOP_OFFSET - y, content.sizeDelta.y);

        var toolbar = GameObject.Find(C + "ComponentsTool").transform;
        // Returns the indices of the components toolbar's active children.
        int[] On() => Enumerable.Range(0, toolbar.childCount).Where(i => toolbar.GetChild(i).gameObject.activeSelf).ToArray();
        // A Grid page shows every tool whose index is below Feedback.
        Assert.Equal(Enumerable.Range(0, (int)e_ComponentsTool.Feedback), On());
        // Page item 0 shows no create tools at all.
        edit.ActivatePageItem(0);
        Assert.Empty(On());
        Show(edit.CreateNewPage(PageTemplate.Feedback));
        Assert.Equal(new[] { (int)e_ComponentsTool.TextBlock, (int)e_ComponentsTool.Feedback }, On());

        // A left-menu page takes elements into its active sub-page.
        var left = edit.pages[Show(edit.CreateNewPage(PageTemplate.GridWithLeftMenu))].pageLeftMenu;
        // The menu button opens the left menu, after which new elements go into its first
        // container.
        In("click " + Path(left.transform) + "/MenuButton");
        Assert.Same(left.containers[0].container, Text("L").transform.parent);
    }

    [Fact]
    public void ClickSelectsAndTheHandlesMoveAndResize()
    {
        Open();
        var a = Text("A");
        var b = Text("B");
        var image = (UIImage)Create("Images/ImageButton", "I");
        Click(a);
        Assert.Same(a.transform, SelectRect.instance.transform.parent);
        // The frame is 20 wider and 20 taller than the element it surrounds.
        Assert.Equal(a.rescaleObject.sizeDelta + new Vector2(20, 20), SelectRect.instance.trans.sizeDelta);
        Drag("Top", false, b); // a text moves by its top band: onto B's centre, 70 lower
        Assert.Equal(new Vector2(0, -112), a.trans.anchoredPosition);

        // Narrowed by the right edge in two steps: the preferred height at the width it had.
        a.GetComponent<Text>().text = new string('x', 100);
        // The right handle is pressed and held, then moved in two hovers.
        Hover(Frame + "/Right");
        In("key Mouse0 down");
        w.Frames(10);
        Hover(Frame + "/Top");
        // The preferred height is read between the two hovers, so it belongs to the width reached
        // after the first one.
        float preferred = a.GetComponent<Text>().preferredHeight;
        Hover(Frame + "/Top");
        In("key Mouse0 up");
        w.Frames(2);
        // After the release the text is narrower than half the page.
        Assert.True(a.rescaleObject.sizeDelta.x < page.GetWidth() / 2);
        // Sizes are rounded to two decimals; the element takes the preferred height and the frame
        // stays 20 taller.
        Assert.Equal((R(preferred), R(preferred + 20)), (R(a.rescaleObject.sizeDelta.y), R(SelectRect.instance.trans.sizeDelta.y)));

        image.rescaleObject.GetComponent<RawImage>().texture = new Texture2D(400, 300);
        // With a 400x300 picture, height = width * 0.75, so a width of 300 gives 225.
        Click(image); // an image keeps the aspect of its picture (400x300)
        Drag("Right", false, b);
        var size = image.rescaleObject.sizeDelta;
        Assert.Equal(R(size.x * 0.75f), R(size.y));
    }

    [Fact]
    public void ShiftDragOntoAnotherElementPairsThemHalvingBothWidths()
    {
        Open();
        var a = Text("A");
        var b = Text("B");
        Click(b);
        Drag("Top", true, a);
        // With a page width of 1000, A takes 500 and B takes 495, leaving a 5 gap.
        Assert.Equal((page.GetWidth() / 2, page.GetWidth() / 2 - 5), (a.rescaleObject.sizeDelta.x, b.rescaleObject.sizeDelta.x));
        // B moves to the middle plus the gap, on A's row.
        Assert.Equal(new Vector2(page.GetMiddleX() + 5, a.trans.anchoredPosition.y), b.trans.anchoredPosition);
        // Each element of the pair records the other as its neighbour.
        Assert.Equal((b, a), (a.neighbour, b.neighbour));
    }

    [Fact]
    public void DeleteClosesUpWithShiftDuplicateAndOrder()
    {
        Open();
        var a = Text("A");
        var table = Create("Tables/Table", "T");
        var b = Text("B");
        // Positions are taken before the delete so the shift can be measured.
        float tableY = table.trans.anchoredPosition.y, bY = b.trans.anchoredPosition.y;
        Click(a);
        // Holding Shift while deleting closes the gap, and the assertion below expects the later
        // elements to rise by 45.
        In("key LeftShift down", "click " + Frame + "/DeleteButton", "key LeftShift up");
        w.Frames(1);
        // Unity's bool conversion is false for a destroyed object.
        Assert.False(a);
        Assert.Equal((tableY + 45, bY + 45), (table.trans.anchoredPosition.y, b.trans.anchoredPosition.y));

        // The context menu's delete; the frame goes back to EditContent.
        Click(table);
        In("click " + Frame + "/MenuButton", "click " + Menu + "DeleteButton");
        w.Frames(1);
        Assert.False(table);
        // Once its element is deleted, the selection frame is parented back under EditContent.
        Assert.Same(edit.transform, SelectRect.instance.transform.parent);

        Click(b);
        // After Duplicate, the copy is selected, and Backward acts on it.
        In("click " + Frame + "/MenuButton", "click " + Menu + "DuplicateButton", "click " + Menu + "BackwardButton");
        var copy = SelectRect.sChecker;
        // The copy carries the default Russian text, sits 45 below B and ends up as the content's
        // first sibling after Backward.
        Assert.Equal(("Текст", b.trans.anchoredPosition.y - 45, 0), (copy.langs["Русский"], copy.trans.anchoredPosition.y, copy.transform.GetSiblingIndex()));
        Click(b);
        // The context menu is still open from the last click, so only its buttons are sent;
        // Backward then Forward leave B as the last child.
        In("click " + Menu + "BackwardButton", "click " + Menu + "ForwardButton");
        Assert.Equal(page.container.content.childCount - 1, b.transform.GetSiblingIndex());
    }

    [Fact]
    public void TextGoesIntoEditModeAndLeavesItWhenTheMenuCloses()
    {
        Open();
        var a = Text("A");
        var b = Text("B");
        EditText(a);
        // Edit mode shows the text toolbar and enables the selection input field.
        Assert.True(edit.textEditToolbar.activeSelf && Field.enabled);
        In("type \"" + Frame + "\" Привет");
        w.Frames(2);
        // Typing updates both the shown text and the Russian entry in langs.
        Assert.Equal(("Привет", "Привет"), (a.GetComponent<Text>().text, a.langs["Русский"]));

        EditText(b); // another text keeps its own text
        // Editing B loads B's own default text into the shared field.
        Assert.Equal(("Текст", "Текст"), (b.GetComponent<Text>().text, Field.text));
        In("click " + Frame + "/MenuButton", "click " + Menu + "CloseButton");
        // Closing the menu leaves edit mode: the field is disabled and the toolbar hidden.
        Assert.False(Field.enabled || edit.textEditToolbar.activeSelf);
    }

    [Fact]
    public void ToolbarAndContextMenuSetFontSizeAlignColourLinkAndLanguage()
    {
        Open();
        var a = Text("A");
        var text = a.GetComponent<Text>();
        EditText(a);
        In("type \"" + Frame + "\" Привет мир");
        w.Frames(2);
        Assert.Equal(6, GameObject.Find(Bar + "Fonts").GetComponent<Dropdown>().options.Count); // fonts 6-10 need other keys
        In("select " + Bar + "Fonts 2", "type " + Bar + "Sizes/InputField 36", "click " + Bar + "AlignCenter");
        // Font option 2 is Verdana, and the size and alignment apply to the whole text.
        Assert.Equal(("Verdana", 36, TextAnchor.UpperCenter), (text.font.name, text.fontSize, text.alignment));
        // The selection runs from 0 to 6, covering "Привет", so the next size is applied only to
        // that part.
        Field.selectionFocusPosition = 6;
        Field.selectionAnchorPosition = 0;
        In("type " + Bar + "Sizes/InputField 10");
        // A partial size becomes a size tag around the selection, while the text's own fontSize
        // stays 36.
        Assert.Equal(("<size=10>Привет</size> мир", 36), (text.text, text.fontSize));
        w.Frames(2);
        In("click " + C + "EditorMenu/SaveButton"); // the tag on a part is stored as it is shown
        Assert.True(w.Until(() => edit.statusWindow.activeSelf));
        // The layout is read back from the server directory under the World's key. pages[1] is the
        // opened page, and layout[0].content[0] is the text.
        var saved = Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(w.ServerDir, "keys", World.Key, "layout.json")));
        Assert.Equal("<size=10>Привет</size> мир", (string)saved["pages"][1]["layout"][0]["content"][0]["langs"]["Русский"]);
        // The mask left by the save status is removed so later clicks reach the editor.
        edit.UIMaskWindow.DisableMask();

        // A swatch colours the whole text; a picked colour goes first in the swatch history.
        Field.selectionFocusPosition = 0;
        In("click " + Bar + "Colors/Swatch2");
        Assert.Equal(Color.red, text.color);
        In("click " + Bar + "OtherColor", "type " + C + "ColorPicker/Hex 00FF00", "click " + C + "ColorPicker/Apply");
        var swatches = GameObject.Find(Bar + "Colors").GetComponentsInChildren<Toggle>();
        // The text colour is prepended to the first three swatches, so the picked colour must be
        // both the text colour and the first swatch, with the earlier history pushed after it.
        Assert.Equal("00FF00 00FF00 000000 FFFFFF", string.Join(" ", swatches.Take(3).Select(t => t.transform.Find("Color").GetComponent<Image>().color).Prepend(text.color).Select(Hex)));
        Assert.True(swatches[0].isOn);

        int at = text.text.IndexOf("мир");
        // The anchor is set after the focus, so the selection runs backwards over "мир" and still
        // covers all three letters.
        Field.selectionAnchorPosition = at + 3;
        Field.selectionFocusPosition = at;
        In("type " + Bar + "Hyperlink example.org", "click " + Bar + "InsertHyperlink");
        Assert.EndsWith(" <color=#00D8D8FF><a href=http://example.org>мир</a></color>", text.text);
        Assert.Single(((TextWithEvents)text).linksList["http://example.org"]);
        w.Frames(2);
        // Two frames later the Russian entry holds the linked text as well.
        Assert.Equal(text.text, a.langs["Русский"]);

        // Langs 1 shows English, which is still empty for this text.
        In("select " + Bar + "Langs 1");
        Assert.Equal("", text.text);
        In("type \"" + Frame + "\" Hello");
        w.Frames(2);
        In("select " + Bar + "Langs 0");
        // The English text is kept per language, and switching back to 0 shows the Russian text
        // again.
        Assert.Equal(("Hello", a.langs["Русский"]), (a.langs["English"], text.text));

        // The text context menu shows size and colour, and sets them and the font.
        In("click " + Frame + "/MenuButton", "click " + Menu + "TextButton");
        var fields = GameObject.Find(Menu + "TextMenu").GetComponentsInChildren<InputField>();
        // The text menu's fields are read in order as size then colour.
        Assert.Equal("36 00FF00", string.Join(" ", fields.Select(f => f.text)));
        In("type " + Menu + "TextMenu/Size 30", "type " + Menu + "TextMenu/Color 0000FF", "select " + Menu + "TextMenu/Fonts 4");
        Assert.Equal((30, Color.blue, "Georgia"), (text.fontSize, text.color, text.font.name));
    }

    [Fact]
    public void LinksOfATextGetTheirCharacterRangesAndAHitOnOneMarksItClicked()
    {
        Open();
        var sample = edit.transform.parent.Find("LinkSample");
        // LinkSample is a sibling of EditContent; it renders what is typed into its Input in its
        // Output.
        sample.gameObject.SetActive(true);
        w.Frames(2);
        In("type " + C + "LinkSample/Input Go <a href=link1>here</a> or <a href=link2>there</a>");
        var output = sample.Find("Output").GetComponent<TextWithEvents>();
        var verts = output.cachedTextGenerator.verts;
        // Each shown character has four vertices, so the count proves the a-tags are not drawn.
        Assert.Equal("Go here or there".Length * 4, verts.Count); // shown without the a-tags
        // Each link records its start and end character indices: "here" spans 3 to 7 and "there"
        // 11 to 16.
        Assert.Equal(new[] { 3, 7, 11, 16 }, output.linksList["link1"][0].linkStartAt.Concat(output.linksList["link2"][0].linkStartAt));

        // The centre of character i is the midpoint of its quad's first and third vertices, turned
        // into world space.
        Vector2 Char(int i) => output.rectTransform.TransformPoint((verts[4 * i].position + verts[4 * i + 2].position) / 2);
        var button = sample.Find("Output/link2").GetComponent<HyperButton>();
        // lastClickedIndex is static, so it is reset before the checks that read it.
        TextWithEvents.lastClickedIndex = -1;
        // Character 0 ("G") lies outside link2, so the hit is refused and the index is left at -1.
        Assert.Equal((false, -1), (button.IsRaycastLocationValid(Char(0), null), TextWithEvents.lastClickedIndex));
        // Character 13 lies inside "there", so the hit counts and lastClickedIndex becomes 0.
        Assert.Equal((true, 0), (button.IsRaycastLocationValid(Char(13), null), TextWithEvents.lastClickedIndex));
    }

    // A table made through its EditingPanel with the typed numbers of columns and rows.
    NTable Table(int cols, int rows)
    {
        var table = Create("Tables/Table", "T").GetComponent<NTable>();
        string panel = Path(table.transform) + "/EditingPanel/";
        // The toggle opens the EditingPanel before the counts are typed.
        In("click " + Path(table.transform) + "/EditToggle", $"type \"{panel}Cols\" {cols}", $"type \"{panel}Rows\" {rows}");
        // A 3 by 2 table reports cols 2 and rows 1, the last zero-based indices.
        Panel(table, "CreateButton");
        return table;
    }

    void Panel(NTable table, string button)
    {
        In("click " + Path(table.transform) + "/EditingPanel/" + button);
        w.Frames(3);
    }

    // A press held across frames (the stand-in's click and drag release at once).
    static void Press(Component c, bool down)
    {
        // Sending the down and up events straight to the object keeps the press held while Hover
        // moves the pointer between them.
        if (down) ExecuteEvents.Execute(c.gameObject, new PointerEventData(null), ExecuteEvents.pointerDownHandler);
        else ExecuteEvents.Execute(c.gameObject, new PointerEventData(null), ExecuteEvents.pointerUpHandler);
    }

    static string Hex(Color c) => ColorUtility.ToHtmlStringRGB(c);
    /// <summary>
    /// Rounding to two decimals lets computed layout floats be compared.
    /// </summary>
    static float R(float f) => (float)System.Math.Round(f, 2);

    [Fact]
    public void TablesAreMadeResizedSelectedMergedAndKeepTextPerLanguage()
    {
        Open();
        var table = Table(3, 2);
        // Each of the three columns is a third of the table's width.
        Assert.Equal((2, 1, table.size.x / 3), (table.cols, table.rows, table.GetCell(2, 1).size.x));
        Panel(table, "AddColumnButton");
        Panel(table, "AddRowButton");
        Assert.Equal((3, 2), (table.cols, table.rows));
        Panel(table, "RemoveColumnButton");
        Panel(table, "RemoveRowButton");
        Assert.Equal((2, 1), (table.cols, table.rows));

        // Click, Shift-click, and a drag from the selection; merge and divide.
        Cell Cell(int c, int r) { var cell = table.GetCell(c, r); cell.name = $"C{c}{r}"; return cell; }
        Click(Cell(0, 0).inputField);
        In("key LeftShift down");
        w.Frames(1);
        Click(Cell(1, 1).inputField);
        In("key LeftShift up");
        w.Frames(1);
        // Shift-click keeps the first cell and moves the last one.
        Assert.Equal((Cell(0, 0), Cell(1, 1)), (table.selection.firstCell, table.selection.lastCell));
        Click(Cell(2, 0).inputField);
        // Dragging from the selection's picker extends it to the cell under the pointer at
        // release.
        Press(table.selection.picker, true);
        Hover(Path(Cell(2, 1).inputField.transform));
        Press(table.selection.picker, false);
        Assert.Equal((Cell(2, 0), Cell(2, 1)), (table.selection.firstCell, table.selection.lastCell));
        Panel(table, "MergeButton");
        var merged = table.selection.unitedCell;
        // The merged cell spans the first to the last cell, and the cells it covers are hidden.
        Assert.Equal(NTable.GetSizeFromStartEndCells(Cell(2, 0), Cell(2, 1)), merged.size);
        Assert.False(Cell(2, 1).gameObject.activeSelf);
        Panel(table, "DivideButton");
        // Dividing destroys the merged cell and shows the covered cells again.
        Assert.False(merged);
        Assert.True(Cell(2, 1).gameObject.activeSelf);

        // A right border dragged to the middle of the next column.
        var border = Cell(0, 0).transform.Find("RightBorder");
        float w0 = Cell(0, 0).size.x, w1 = Cell(1, 0).size.x;
        Hover(Path(border));
        Press(border, true);
        Hover(Path(Cell(1, 0).inputField.transform));
        Press(border, false);
        // With w0 = w1 = 100, column 0 becomes 150 and column 1 becomes 50, starting at 150. Row 1
        // is checked, so the border moves for the whole column.
        Assert.Equal((R(w0 + w1 / 2), R(w1 / 2), R(w0 + w1 / 2)), (R(Cell(0, 1).size.x), R(Cell(1, 1).size.x), R(Cell(1, 1).position.x)));

        In("click " + Path(table.transform) + "/EditingPanel/InvisibleEdges");
        // Invisible edges clear the cells' image colour.
        Assert.Equal(Color.clear, Cell(1, 1).GetComponent<Image>().color);

        // Per-language text of a cell, switched from the toolbar.
        string field = "\"" + Path(Cell(1, 1).inputField.transform) + "\"";
        Click(Cell(1, 1).inputField);
        In("type " + field + " Да", "select " + Bar + "Langs 1", "type " + field + " Yes", "select " + Bar + "Langs 0");
        // The Russian text is the cell's value, and the English text sits in its input field's
        // langs.
        Assert.Equal(("Да", "Yes"), (Cell(1, 1).cellValue, Cell(1, 1).GetComponentInChildren<CellInputField>().langs["English"]));
    }

    [Fact]
    public void AFirstBorderDragPastTheColumnsLeftEdgeKeepsTheColumnsAsTheyWere()
    {
        Open();
        var table = Table(3, 2);
        Cell Cell(int c, int r) { var cell = table.GetCell(c, r); cell.name = $"C{c}{r}"; return cell; }
        (float, float, float) Columns() => (R(Cell(1, 1).size.x), R(Cell(2, 1).size.x), R(Cell(2, 1).position.x));
        var before = Columns();
        void DragOntoFirstColumn(Transform border)
        {
            Hover(Path(border));
            Press(border, true);
            Hover(Path(Cell(0, 0).inputField.transform));
            Press(border, false);
        }
        // Column 1's right border is dropped onto column 0, to the left of column 1's own left
        // edge; the sizes and the position of columns 1 and 2 must not change.
        DragOntoFirstColumn(Cell(1, 0).transform.Find("RightBorder"));
        Assert.Equal(before, Columns());

        // The same on the right border of a merged block in that column.
        Click(Cell(1, 0).inputField);
        // Setting lastCell directly makes the selection span rows 0 and 1 of column 1 before the
        // merge.
        table.selection.lastCell = Cell(1, 1);
        Panel(table, "MergeButton");
        DragOntoFirstColumn(table.selection.unitedCell.transform.Find("RightBorder"));
        Assert.Equal(before, Columns());
    }

    [Fact]
    public void MergedBlockSavesAndLoadsBackAndAColumnUnderTheMinimumIsRefused()
    {
        Open();
        var table = Table(3, 2);
        In($"click {Path(table.GetCell(0, 0).transform)}/InputField"); // the first cell of that name
        table.selection.lastCell = table.GetCell(1, 1);
        Panel(table, "MergeButton");
        In($"type \"{Path(table.selection.unitedCell.inputField.transform)}\" Вместе");
        edit.ActivatePageItem(0); // saved from a hidden page: its cells are inactive
        // The cell JSON is taken before saving so it can be compared with the table after reload.
        string saved = table.CellsJson().ToString();
        In("click " + C + "EditorMenu/SaveButton");
        Assert.True(w.Until(() => edit.statusWindow.activeSelf));

        w.Restart();
        // The restart reloads the saved layout, so Start waits for the second page.
        Start(2);
        // The table is searched with inactive objects included, because its page is not shown yet.
        var loaded = edit.pages[1].GetComponentInChildren<NTable>(true);
        Assert.Equal(saved, loaded.CellsJson().ToString());
        Show(1);
        w.Frames(2);
        var united = loaded.GetComponentInChildren<UnitedCell>();
        Assert.Equal("Вместе", united.cellValue);
        // The covered cell stays hidden after the load.
        Assert.False(loaded.GetCell(1, 1).gameObject.activeSelf);
        united.Kill();
        // Kill restores the covered cell's object and its image.
        Assert.True(loaded.GetCell(1, 1).gameObject.activeSelf && loaded.GetCell(1, 1).GetComponent<Image>().enabled);

        // 60 wide: 1 column, 2 of 30, 3 of 20; a 4th would leave 15.
        var narrow = Table(1, 1);
        // CreateButton rebuilds the table at the new 60 width.
        narrow.size = new Vector2(60, narrow.size.y);
        Panel(narrow, "CreateButton");
        for (int i = 0; i < 4; i++) Panel(narrow, "AddColumnButton");
        // cols holds the last index, so 2 means three columns of 20; the fourth add is refused.
        Assert.Equal((2, 20), (narrow.cols, narrow.GetCell(2, 0).size.x));
    }

    [Fact]
    public void PageLookSetsAllBackgroundsMarginsAndTemplateWidth()
    {
        Open();
        var other = edit.pages[Show(edit.CreateNewPage(PageTemplate.Grid))];
        string mask = C + "EditContent/PageMask/Image/";
        In("click " + mask + "BackgroundButton", "type " + C + "ColorPicker/Hex 336699", "click " + C + "ColorPicker/Apply");
        // One background pick colours every page's container.
        Assert.Equal(("336699", "336699"), (Hex(page.container.GetComponent<Image>().color), Hex(other.container.GetComponent<Image>().color)));

        var image = (RectTransform)edit.pageMask.transform.Find("Image");
        (float, float, float) Sizes() => (image.sizeDelta.x, ((RectTransform)other.transform).sizeDelta.x, ((RectTransform)other.container.transform).anchoredPosition.x);
        var wide = Sizes();
        In("click " + mask + "NarrowMarginToggle");
        // Narrow margins make the mask image 80 narrower, the page 40 narrower and move the
        // container 40 left.
        Assert.Equal((wide.Item1 - 80, wide.Item2 - 40, wide.Item3 - 40), Sizes());
        In("click " + C + "EditorMenu/HorizontalButton", "click " + mask + "TemplatePageToggle");
        // In horizontal mode, the template toggle sets the container width to 1140, and toggling
        // again sets the other page to 1220.
        Assert.Equal(1140, ((RectTransform)page.container.transform).sizeDelta.x);
        In("click " + mask + "TemplatePageToggle");
        Assert.Equal(1220, ((RectTransform)other.container.transform).sizeDelta.x);
    }
}
