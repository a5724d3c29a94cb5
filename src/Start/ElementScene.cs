// Part of the start: builds the page elements' prefabs, the selection rectangle with its handles, the text toolbar, the context menus and the table, as the main scene file would hold them.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static SceneBuilder;

public static class ElementScene
{
    // The text toolbar's fonts in its dropdown order: TextEditToolbar.Start keeps 6-8 and 9-10 only for some keys.
    static readonly string[] FontNames = { "Arial", "Times New Roman", "Verdana", "Tahoma", "Georgia", "Courier New", "Font 6", "Font 7", "Font 8", "Font 9", "Font 10" };
    static readonly string[] Langs = { "Русский", "English" };
    static readonly Color[] Swatches = { Color.black, Color.white, Color.red, Color.blue, Color.gray };

    public static void Build(Constructor constructor, EditContent edit)
    {
        var c = constructor.transform;
        var fonts = Array.ConvertAll(FontNames, n => new Font(n));
        CompletePage(edit);
        BuildColorPicker(c);
        BuildToolbar(c, edit, fonts);
        BuildSelection(constructor, edit, fonts);
        BuildPrefabs(c, edit, c.Find("Prefabs"), fonts);
        BuildPageLook(edit);
        BuildLinkSample(c, fonts[0]);
    }

    // What the page prefab lacks for its elements: Page.getElements reads a UIElement on every page child (the icon and
    // the left menu take no place), and cell borders and the selection picker reach the ScrollRect over Content/Viewport.
    static void CompletePage(EditContent edit)
    {
        var page = edit.pageOne.GetComponent<Page>();
        foreach (var part in new[] { page.IconSmall, page.pageLeftMenu.gameObject })
        {
            if (part.GetComponent<UIElement>()) continue;
            var special = part.AddComponent<UIElement>();
            special.type = ElementType.Special;
            special.selectable = false;
        }
        var view = page.container;
        if (view.content.parent != view.transform) return;
        var viewport = (RectTransform)Node("Viewport", view.transform).transform;
        viewport.anchorMin = Vector2.zero;
        viewport.anchorMax = Vector2.one;
        viewport.sizeDelta = Vector2.zero;
        view.content.SetParent(viewport, false);
    }

    // The colour picker asset: the scripts add Apply's listeners; the hex field stands for the asset's own controls.
    static void BuildColorPicker(Transform c)
    {
        var picker = Add<uCPf.ColorPicker>("ColorPicker", c, false);
        Shows(Button("Apply", picker.transform, "OK"), picker.gameObject, false);
        Shows(Button("Cancel", picker.transform, "X"), picker.gameObject, false);
        Field("Hex", picker.transform).onEndEdit.AddListener(hex => { if (ColorUtility.TryParseHtmlString("#" + hex, out Color color)) picker.color = color; });
    }

    static void BuildToolbar(Transform c, EditContent edit, Font[] fonts)
    {
        var bar = Add<TextEditToolbar>("TextEditToolbar", c, false);
        var t = bar.transform;
        edit.textEditToolbar = bar.gameObject;
        bar.fonts = fonts;
        UnityEventTools.AddPersistentListener(Dropdown("Fonts", t, FontNames).onValueChanged, bar.onFontChanged);
        bar.sizes = Dropdown("Sizes", t, "10", "12", "14", "16", "18", "20", "24", "28", "32", "36", "48", "72");
        UnityEventTools.AddPersistentListener(bar.sizes.onValueChanged, (UnityAction<int>)bar.onTextSizeChanged);
        var size = Field("InputField", bar.sizes.transform);
        UnityEventTools.AddPersistentListener(size.onEndEdit, (UnityAction<string>)bar.onTextSizeChanged);
        // A size chosen in the list is written into the field, which applies it; a typed one applies at the end of the edit.
        size.onValueChanged.AddListener(value => { if (!size.isFocused) bar.onTextSizeChanged(value); });
        bar.alignLeft = Toggle("AlignLeft", t, true, bar.onAlignLeft);
        bar.alignCenter = Toggle("AlignCenter", t, false, bar.onAlignCenter);
        bar.alignRight = Toggle("AlignRight", t, false, bar.onAlignRight);
        bar.langs = Dropdown("Langs", t, Langs);
        UnityEventTools.AddPersistentListener(bar.langs.onValueChanged, bar.onLangChanged);
        Row("Colors", bar.onColorChanged);
        Button("OtherColor", t, "...", bar.onChooseAnotherColor);
        Row("ColorsBackground", bar.onBackgroundColorChanged);
        Button("OtherBackgroundColor", t, "...", bar.onChooseBackgroundColor);
        bar.input_hyperlink = Field("Hyperlink", t);
        Button("InsertHyperlink", t, "Ссылка", bar.insertHyperlink);

        // A swatch history: toggles whose "Color" child holds the colour.
        void Row(string name, UnityAction<Image> onChange)
        {
            var row = Node(name, t).transform;
            for (int i = 0; i < Swatches.Length; i++)
            {
                var toggle = Toggle("Swatch" + i, row, i == 0);
                var image = Image("Color", toggle.transform);
                image.color = Swatches[i];
                UnityEventTools.AddObjectPersistentListener(toggle.onValueChanged, onChange, image);
            }
        }
    }

    // The selection frame under EditContent (SelectRect.Update reads its 10-unit edge bands as handles: hovering
    // Left/Right/Top/Bottom puts the pointer on one), its input field, and the element menus it opens.
    static void BuildSelection(Constructor constructor, EditContent edit, Font[] fonts)
    {
        var c = constructor.transform;
        var frame = Add<SelectRect>("SelectRect", edit.transform);
        TopLeft(frame.transform, 0, 0);
        var field = frame.gameObject.AddComponent<SelectionInputField>();
        field.lineType = InputField.LineType.MultiLineNewline;
        field.enabled = false;
        Band("Left", Vector2.zero, Vector2.up, new Vector2(5, 0), new Vector2(10, -20));
        Band("Right", new Vector2(1, 0), Vector2.one, new Vector2(-5, 0), new Vector2(10, -20));
        Band("Top", Vector2.up, Vector2.one, new Vector2(0, -5), new Vector2(-20, 10));
        Band("Bottom", Vector2.zero, new Vector2(1, 0), new Vector2(0, 5), new Vector2(-20, 10));
        frame.deleteButton = Outside(Button("DeleteButton", frame.transform, "X", edit.deleteElement), 0).gameObject;
        frame.deleteButton.SetActive(false);

        var menu = Add<EditMenu>("EditMenu", c, false);
        var context = menu.gameObject.AddComponent<EditContextMenu>();
        Shows(Outside(Button("MenuButton", frame.transform, "..."), -30), menu.gameObject);
        Button("DeleteButton", menu.transform, "Удалить", context.deleteElement);
        Button("DuplicateButton", menu.transform, "Дублировать", edit.duplicateElement);
        Button("ForwardButton", menu.transform, "Вперёд", edit.moveForward);
        Button("BackwardButton", menu.transform, "Назад", edit.moveBackward);
        Shows(Button("CloseButton", menu.transform, "X"), menu.gameObject, false);

        var text = Add<TextEditContextMenu>("TextMenu", menu.transform, false);
        Shows(Button("TextButton", menu.transform, "Текст"), text.gameObject);
        text.fonts = fonts;
        text.fontDropList = Dropdown("Fonts", text.transform);
        UnityEventTools.AddVoidPersistentListener(text.fontDropList.onValueChanged, text.onFontEditEnd);
        text.sizeField = Field("Size", text.transform);
        UnityEventTools.AddObjectPersistentListener(text.sizeField.onEndEdit, text.onTextSizeEditEnd, text.sizeField);
        text.colorField = Field("Color", text.transform);
        UnityEventTools.AddObjectPersistentListener(text.colorField.onEndEdit, text.onColorEditEnd, text.colorField);

        edit.containerEditMenu = Add<EditContainerMenu>("ContainerEditMenu", c, false).gameObject;

        void Band(string name, Vector2 min, Vector2 max, Vector2 position, Vector2 size)
        {
            var band = (RectTransform)Node(name, frame.transform).transform;
            band.anchorMin = min;
            band.anchorMax = max;
            band.anchoredPosition = position;
            band.sizeDelta = size;
        }
    }

    // Beside the frame's top right corner, outside its handle bands.
    static Button Outside(Button button, float y)
    {
        var rt = TopLeft(button.transform, 20, 20);
        rt.anchorMin = rt.anchorMax = Vector2.one;
        rt.anchoredPosition = new Vector2(5, y);
        return button;
    }

    // The element prefabs EditContent instantiates (anchored and pivoted top left, as Page.addElement places them),
    // and their create buttons under the components toolbar's tools.
    static void BuildPrefabs(Transform c, EditContent edit, Transform prefabs, Font[] fonts)
    {
        edit.textBox = TextElement("Text", prefabs, fonts[0], "Текст").gameObject;

        var box = Add<ScrollRect>("Container", prefabs);
        box.gameObject.AddComponent<Image>();
        TopLeft(box.transform, 400, 200);
        box.content = (RectTransform)Node("Content", Node("Viewport", box.transform).transform).transform;
        box.gameObject.AddComponent<UIContainer>();
        edit.containerBox = box.gameObject;

        var widget = Element<UIElement>("Widget", prefabs, ElementType.Widget, 400, 200);
        widget.gameObject.AddComponent<Image>();
        edit.widgetBox = widget.gameObject;
        edit.markBox = Element<UIMark>("Mark", prefabs, ElementType.Mark, 150, 150);
        edit.markBox.gameObject.AddComponent<Image>();
        edit.tableBox = BuildTable(prefabs, fonts[0]).gameObject;

        var tools = c.Find("ComponentsTool");
        Create(tools.Find("TextBlock"), "Text", edit, edit.textBox);
        Create(tools.Find("Tables"), "Table", edit, edit.tableBox);
        Create(tools.Find("TypicalForms"), "Widget", edit, edit.widgetBox);
    }

    static RectTransform TopLeft(Transform t, float w, float h)
    {
        var rt = (RectTransform)t;
        rt.anchorMin = rt.anchorMax = rt.pivot = Vector2.up;
        rt.sizeDelta = new Vector2(w, h);
        return rt;
    }

    // A text element: its Text is a TextWithEvents, so <a href> links in it get link areas.
    static UIElement TextElement(string name, Transform parent, Font font, string caption)
    {
        var element = Element<UIElement>(name, parent, ElementType.TextField, 400, 40);
        var text = element.gameObject.AddComponent<TextWithEvents>();
        text.font = font;
        text.fontSize = 24;
        text.color = Color.black;
        text.text = caption;
        return element;
    }

    // The table element: a toggle showing its EditingPanel (first Toggle, as EditingPanel.Hide finds it), the selection
    // with its picker (child 0), and the cell and merged-cell prefabs with their right and bottom borders.
    static NTable BuildTable(Transform prefabs, Font font)
    {
        var element = Element<UIElement>("Table", prefabs, ElementType.Table, 400, 200);
        element.gameObject.AddComponent<Image>();
        var table = element.gameObject.AddComponent<NTable>();
        var t = table.transform;
        UnityEventTools.AddPersistentListener(Toggle("EditToggle", t).onValueChanged, table.ShowPanel);
        var panel = table.editingPanel = Add<EditingPanel>("EditingPanel", t, false);
        var p = panel.transform;
        table.inputCols = (panel.colsInputField = Field("Cols", p)).textComponent;
        table.inputRows = (panel.rowsInputField = Field("Rows", p)).textComponent;
        panel.colsInputField.contentType = panel.rowsInputField.contentType = InputField.ContentType.IntegerNumber;
        panel.InvisibleEdges = Toggle("InvisibleEdges", p);
        UnityEventTools.AddVoidPersistentListener(panel.InvisibleEdges.onValueChanged, panel.InvisibleEdge);
        Button("CreateButton", p, "OK", panel.CreateFromInputFields);
        Button("AddColumnButton", p, "+", panel.AddColumn);
        Button("AddRowButton", p, "+", panel.AddRow);
        Button("RemoveColumnButton", p, "-", panel.RemoveLastCol);
        Button("RemoveRowButton", p, "-", panel.RemoveLastRow);
        Button("MergeButton", p, "Объединить", panel.MergeCells);
        Button("DivideButton", p, "Разделить", panel.Divide);
        Button("CloseButton", p, "X", panel.Hide);
        table.selection = Add<NSelection>("Selection", t);
        table.selection.gameObject.AddComponent<Image>();
        TopLeft(table.selection.transform, 0, 0);
        Add<SelectionPicker>("Picker", table.selection.transform).gameObject.AddComponent<Image>();

        var cell = Cell<Cell>("Cell", prefabs, "TableCell", font);
        Border<CellBorder>(cell, true).borderType = CellBorder.BorderType.right;
        Border<CellBorder>(cell, false).borderType = CellBorder.BorderType.down;
        table.cellPrefab = cell;
        var united = Cell<UnitedCell>("UnitedCell", prefabs, "TableUnitedCell", font);
        Border<UnitedCellBorder>(united, true).borderType = UnitedCellBorder.BorderType.right;
        Border<UnitedCellBorder>(united, false).borderType = UnitedCellBorder.BorderType.down;
        table.unitedCellPrefab = united;
        return table;
    }

    // A cell: its Image is the edge (tagged for InvisibleEdge), a BackgroundPanel fill, and the input field with its text.
    static GameObject Cell<T>(string name, Transform prefabs, string tag, Font font) where T : Component
    {
        var cell = Add<T>(name, prefabs).gameObject;
        cell.tag = tag;
        cell.AddComponent<Image>();
        TopLeft(cell.transform, 100, 40);
        Stretch(Add<BackgroundPanel>("BackgroundPanel", cell.transform).gameObject.AddComponent<Image>().transform);
        var field = Field("InputField", cell.transform);
        field.gameObject.AddComponent<Image>();
        field.gameObject.AddComponent<CellInputField>();
        field.textComponent.font = font;
        field.textComponent.color = Color.black;
        Stretch(field.transform);
        return cell;
    }

    static T Border<T>(GameObject cell, bool right) where T : Component
    {
        var border = Add<T>(right ? "RightBorder" : "BottomBorder", cell.transform);
        border.gameObject.AddComponent<Image>();
        var rt = (RectTransform)border.transform;
        rt.anchorMin = right ? new Vector2(1, 0) : Vector2.zero;
        rt.anchorMax = right ? Vector2.one : new Vector2(1, 0);
        rt.sizeDelta = right ? new Vector2(6, 0) : new Vector2(0, 6);
        return border;
    }

    static void Stretch(Transform t)
    {
        var rt = (RectTransform)t;
        rt.anchorMin = Vector2.zero;
        rt.anchorMax = Vector2.one;
        rt.sizeDelta = Vector2.zero;
    }

    // The page-look controls on the page mask. The margin and template handlers read no page of their own;
    // OnChangeAllBackground opens the picker with its page's colour, so the button calls it on the current page.
    static void BuildPageLook(EditContent edit)
    {
        var page = edit.pageOne.GetComponent<Page>();
        var image = edit.pageMask.transform.Find("Image");
        UnityEventTools.AddPersistentListener(image.Find("NarrowMarginToggle").GetComponent<Toggle>().onValueChanged, page.OnChangeAllBackgroundMargin);
        UnityEventTools.AddPersistentListener(image.Find("TemplatePageToggle").GetComponent<Toggle>().onValueChanged, page.OnChangeTemplatePage);
        Button("BackgroundButton", image, "Фон").onClick.AddListener(() => edit.getCurrentPage().OnChangeAllBackground());
    }

    // The hyperlink sample (ExampleInputText): its input, on end of edit, fills a TextWithEvents whose links link1 and
    // link2 each have a HyperButton.
    static void BuildLinkSample(Transform c, Font font)
    {
        var sample = Node("LinkSample", c, false).transform;
        var input = Field("Input", sample);
        var example = input.gameObject.AddComponent<ExampleInputText>();
        var output = example.output_text = Add<TextWithEvents>("Output", sample);
        output.font = font;
        TopLeft(output.transform, 600, 100);
        UnityEventTools.AddVoidPersistentListener(input.onEndEdit, example.Out);
        foreach (var name in new[] { "link1", "link2" }) Add<HyperButton>(name, output.transform).gameObject.AddComponent<Image>();
    }
}
