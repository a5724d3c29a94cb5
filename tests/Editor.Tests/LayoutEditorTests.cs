/*
 * Tests the layout editor's pages, home buttons, views, screen formats, themes, canvas tools,
 * navigation data, history and revert. Each test works through World input and the files under
 * ServerDir. Open waits for the editor and binds edit and menu, Save returns the raw stored text
 * so a test can match substrings or parse it, and Reopen restarts the scene and rebinds both
 * fields. AddButton and AttachNewPage wrap the window sequences that create a home button and link
 * it to a new page. Some tests write layout.json or modules.json before Open so that the load
 * starts from given data.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The layout editor (issue 6): opened behind the licence check, against the server stand-in.</summary>
[Collection("Engine")]
public class LayoutEditorTests : IDisposable
{
    const string C = "Canvas/Constructor/";
    readonly World w = new World();
    /// <summary>
    /// Rebound on each Open, so references from before a Reopen belong to the old scene.
    /// </summary>
    EditContent edit;
    Paginator menu;

    public void Dispose() => w.Dispose();

    // Opens the editor as a licensed install has it (its root activated) and waits for the layout.
    EditContent Open()
    {
        edit = w.OpenEditor(30);
        // pageItems follows the side menu. Index 0 is the home page, and sub-page items sit among
        // the page items.
        menu = edit.pageMenu.GetComponent<Paginator>();
        return edit;
    }

    // The program started again: a new scene against the same server data.
    EditContent Reopen()
    {
        w.Restart();
        return Open();
    }

    /// <summary>
    /// Reads the file without saving, so a test can check that an action wrote nothing.
    /// </summary>
    string Stored => File.ReadAllText(System.IO.Path.Combine(w.ServerDir, "keys", World.Key, "layout.json"));

    string Save()
    {
        w.Input("click " + C + "EditorMenu/SaveButton");
        // Waits for the status window before reading the file, then lifts the mask so later input
        // reaches the editor.
        Assert.True(w.Until(() => edit.statusWindow.activeSelf, 30));
        edit.UIMaskWindow.DisableMask();
        return Stored;
    }

    /// <summary>
    /// Each label is the text of the first InputField in a menu item, in pageItems order.
    /// </summary>
    string[] Labels => menu.pageItems.Select(i => i.GetComponentInChildren<InputField>().text).ToArray();
    /// <summary>
    /// Switches the page by calling the pointer-down handler with a null event instead of sending
    /// real input.
    /// </summary>
    void Press(int item) => Item(menu.pageItems[item]).OnPointerDown(null);
    static SwitchButton Item(GameObject item) => item.GetComponent<SwitchButton>();

    // A home-page button made through the AddMainButton window, in the current view.
    MainMenuBotton AddButton(string name, string icon = "icon1")
    {
        w.Input("click " + C + "EditorMenu/AddMainButton", "type " + C + "AddButtonWindow/ButtonName " + name,
            "click " + C + "AddButtonWindow/Icons/" + icon, "click " + C + "AddButtonWindow/SaveButton");
        // Relies on the new button being appended at the end of iconMainButtons.
        return edit.iconMainButtons.Last();
    }

    // A new page for a home button through its link action and the template chooser.
    void AttachNewPage(MainMenuBotton button, PageTemplate template)
    {
        // Selecting the button shows its actions, so the LinkButton path exists.
        button.GetComponent<Toggle>().isOn = true;
        w.Input("click " + Path(button.actions.transform) + "/LinkButton");
        // The template chooser may open on another tab, so NewPageToggle is clicked only while the
        // create-new panel is hidden.
        if (!edit.attachPage.createNewPage.activeSelf) w.Input("click " + C + "ChoosePageTemplate/NewPageToggle");
        // The template's enum name is the name of its toggle under CreateNewPage.
        w.Input("click " + C + "ChoosePageTemplate/CreateNewPage/" + template, "click " + C + "ChoosePageTemplate/SaveButton");
        // Deselects the button so that later clicks start from an unselected state.
        button.GetComponent<Toggle>().isOn = false;
    }

    /// <summary>
    /// Builds the full hierarchy path, for example Canvas/Constructor/..., for cloned objects that
    /// have no fixed path.
    /// </summary>
    static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;

    [Fact]
    public void NothingStoredOpensOneLockedHomePageThatSavesAndOpensAgainAsSaved()
    {
        Open();
        Assert.Equal((1, 1, "ГЛАВНАЯ"), (edit.pages.Count, menu.pageItems.Count, Labels[0]));
        // The home page's name field is disabled, and its item has no buttons, so it cannot be
        // renamed or deleted.
        Assert.False(menu.pageItems[0].GetComponentInChildren<InputField>().enabled);
        Assert.Empty(menu.pageItems[0].GetComponentsInChildren<Button>());
        Assert.Contains("\"pages\":[{\"name\":\"ГЛАВНАЯ\",\"layout\":[]}]", Save());

        w.Input("click " + C + "EditorMenu/HorizontalButton");
        AttachNewPage(AddButton("Музей"), PageTemplate.Grid);
        menu.pageItems[1].GetComponentInChildren<InputField>().text = "Залы";
        string first = Save();
        Assert.Contains("\"name\":\"\\u0417\\u0430\\u043B\\u044B\",\"template\":\"Grid\"", first);

        Reopen();
        Assert.Equal(Orientation.Horizontal, edit.orientation);
        Assert.Equal(("Залы", "Музей"), (Labels[1], edit.iconMainButtons.Single().buttonName.text));
        // After reopening, the button's link is the restored menu item itself, not a copy.
        Assert.Same(menu.pageItems[1], edit.iconMainButtons[0].pageLink);
        // The save made after reopening must equal the first one, apart from the panel.
        Assert.Equal(WithoutPanel(first), WithoutPanel(Save()));
    }

    // The accessibility panel's own width rule is issue 9's; the rest must come back as saved.
    static string WithoutPanel(string json)
    {
        var o = JObject.Parse(json);
        // Removes the accessibility panel, whose width is set again on load, so the rest can be
        // compared as text.
        o.Remove("availableMedium");
        return o.ToString();
    }

    [Fact]
    public void HistoryListsOneTwoAndThreeSavesAndAnEntryRestoresItsSave()
    {
        Open();
        var entries = edit.viewHistoryContent;
        for (int saves = 1; saves <= 3; saves++)
        {
            AddButton("Кнопка" + saves);
            Save();
            w.Input("click " + C + "EditorMenu/HistoryButton");
            // Each save adds one history entry, so after n saves the list shows n entries.
            Assert.True(w.Until(() => entries.childCount == saves), "entries after " + saves + " saves");
        }
        // Each entry is labelled with a date and a time to the second.
        Assert.All(entries.GetComponentsInChildren<Text>(), t => Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d$", t.text));

        // The first entry is the first save, when there was one button and one page.
        w.Input("click " + C + "History/Content/HistoryEntry(Clone)");
        Assert.True(w.Until(() => edit.iconMainButtons.Count == 1 && edit.pages.Count == 1 && edit.pages[0]));
        // Two more frames let the restored menu and buttons finish rebuilding before they are
        // read.
        w.Frames(2);
        Assert.Equal(("Кнопка1", 1), (edit.iconMainButtons[0].buttonName.text, menu.pageItems.Count));
    }

    [Fact]
    public void HomeButtonsAreMadeEditedLinkedSwitchedBetweenViewsAndDeleted()
    {
        Open();
        var rows = (RectTransform)edit.mainButtons.transform;
        MainMenuBotton first = AddButton("Музей"), second = AddButton("Залы", "icon2");
        // Two buttons fill one 192-high row; the third starts a second row, giving 384 and two row
        // children.
        Assert.Equal(new Vector2(626, 192), rows.sizeDelta);
        AddButton("Карта");
        Assert.Equal((2, new Vector2(626, 384), "icon2"), (rows.childCount, rows.sizeDelta, second.icon.texture.name));

        // Edit mode shows the actions in place of the icon; the window edits name and icon.
        w.Input("click " + Path(first.transform));
        // Clicking a button puts it in edit mode, where its actions replace the icon.
        Assert.True(first.actions.activeSelf && !first.icon.gameObject.activeSelf);
        w.Input("click " + Path(first.actions.transform) + "/EditButton");
        Assert.Equal("Музей", edit.addButtonWindow.buttonName.text);
        w.Input("type " + C + "AddButtonWindow/ButtonName Музей истории", "click " + C + "AddButtonWindow/Icons/icon3",
            "click " + C + "AddButtonWindow/SaveButton", "click " + Path(first.transform));
        Assert.Equal(("Музей истории", "icon3"), (first.buttonName.text, first.icon.texture.name));
        AttachNewPage(first, PageTemplate.Grid);
        Assert.Same(menu.pageItems[1], first.pageLink);
        // The address is set directly, with no UI; the view switches below must carry it along.
        first.url = "http://example.org";

        // Tile view and back: each button keeps its name, link and address.
        w.Input("click " + C + "EditorMenu/ViewButton");
        w.Frames(2);
        Assert.Equal(MainButtonViewType.Tile, edit.addButtonWindow.viewType);
        // In tile view every button is tagged ModernButton, and names and the page link keep their
        // order.
        Assert.All(edit.iconMainButtons, b => Assert.Equal("ModernButton", b.tag));
        Assert.Equal(new[] { "Музей истории", "Залы", "Карта" }, edit.iconMainButtons.Select(b => b.buttonName.text));
        Assert.Same(menu.pageItems[1], edit.iconMainButtons[0].pageLink);
        Assert.Equal(2, edit.modernMainButtons.transform.childCount);
        Save();
        // Operations holds the saved text for each save, and the last one records the Tile view.
        Assert.Contains("\"viewType\":\"Tile\"", edit.Operations.Last().save);
        w.Input("click " + C + "EditorMenu/ViewButton");
        w.Frames(2);
        var back = edit.iconMainButtons;
        // Switching back restores the name, the icon and the address set only on the tile's source
        // button.
        Assert.Equal(("Музей истории", "icon3", "http://example.org"), (back[0].buttonName.text, back[0].icon.texture.name, back[0].url));
        Assert.Same(menu.pageItems[1], back[0].pageLink);

        Assert.Contains("\"viewType\":\"Button\"", Save());
        Reopen();
        Assert.Equal(new[] { "Музей истории", "Залы", "Карта" }, edit.iconMainButtons.Select(b => b.buttonName.text));
        Assert.Equal(("icon3", "http://example.org"), (edit.iconMainButtons[0].icon.texture.name, edit.iconMainButtons[0].url));
        Assert.Same(menu.pageItems[1], edit.iconMainButtons[0].pageLink);

        // One through its delete action, the rest one by one: the rows close up.
        rows = (RectTransform)edit.mainButtons.transform;
        var middle = edit.iconMainButtons[1];
        middle.GetComponent<Toggle>().isOn = true;
        w.Input("click " + Path(middle.actions.transform) + "/DeleteButton");
        w.Frames(1);
        // Removing the middle button leaves two, which fit in one row.
        Assert.Equal(new[] { "Музей истории", "Карта" }, edit.iconMainButtons.Select(b => b.buttonName.text));
        Assert.Equal(1, rows.childCount);
        // ToList copies the list first, because the deletes empty iconMainButtons, and a List
        // changed during enumeration throws.
        foreach (var b in edit.iconMainButtons.ToList()) edit.DeleteAllButton(b);
        w.Frames(1);
        Assert.Empty(edit.iconMainButtons);
        Assert.Empty(rows.GetComponentsInChildren<MainMenuBotton>());
    }

    [Fact]
    public void ScreenFormatsAndInterfaceElementsResizeThePagesAndContainers()
    {
        Open();
        AttachNewPage(AddButton("Залы"), PageTemplate.Grid);
        // pages[1] is the Grid page just linked; index 0 is the home page.
        Page page = edit.pages[1];
        var container = (RectTransform)page.container.transform;
        var mask = (RectTransform)edit.pageMask.transform;

        w.Input("click " + C + "EditorMenu/HorizontalButton");
        // 1920 - 1388 = 532, and the mask is offset by half of that, 266.
        Assert.Equal((new Vector2(1920, 1080), new Vector2(1388, 1080), new Vector2(266, 0)), (edit.trans.sizeDelta, mask.sizeDelta, mask.anchoredPosition));
        Assert.Equal((new Vector2(1308, 891), new Vector2(1220, 697)), (((RectTransform)page.transform).sizeDelta, container.sizeDelta));
        w.Input("click " + C + "EditorMenu/Horizontal54Button");
        Assert.Equal((new Vector2(1280, 1024), new Vector2(1280, 1024)), (edit.trans.sizeDelta, mask.sizeDelta));
        Assert.Equal((new Vector2(1200, 753), new Vector2(1032, 626)), (((RectTransform)page.transform).sizeDelta, container.sizeDelta));
        // Switching to 5:4 also turns the banner toggle off.
        Assert.False(Constructor.instance.interfaceElements.bannerToggle.isOn);
        w.Input("click " + C + "EditorMenu/VerticalButton");
        Assert.Equal(new Vector2(1080, 1920), edit.trans.sizeDelta);
        // In vertical format, with the banner and developer widgets off, the container gains 329 +
        // 290 over its 872.
        Assert.Equal(new Vector2(952, 872 + 329 + 290), container.sizeDelta);

        // The dialog: every element on, then the accessibility panel off too.
        w.Input("click " + C + "EditorMenu/InterfaceElementsButton", "click " + C + "InterfaceElements/BannerToggle",
            "click " + C + "InterfaceElements/DeveloperWidgetsToggle", "click " + C + "InterfaceElements/SaveButton");
        // Turning those two elements on takes the container back to 872.
        Assert.Equal(new Vector2(952, 872), container.sizeDelta);
        w.Input("click " + C + "EditorMenu/InterfaceElementsButton", "click " + C + "InterfaceElements/AvailableMediumToggle",
            "click " + C + "InterfaceElements/SaveButton");
        // Hiding the accessibility panel adds 189 to the container and hides the panel itself.
        Assert.Equal(new Vector2(952, 872 + 189), container.sizeDelta);
        Assert.False(edit.mainPageSettings.availableMedium.gameObject.activeSelf);
        Assert.Contains("\"isAvailableMediumEnable\":false", Save());
    }

    [Fact]
    public void ColourThemesApplyTheirColoursAndTheCustomThemeComesBackAsSaved()
    {
        Open();
        var settings = edit.mainPageSettings;
        var dark = settings.transform.Find("ColorThemes/DarkTheme").GetComponent<ColorTheme>();
        w.Input("click " + C + "EditorMenu/Themes/DarkTheme");
        Assert.Same(dark, edit.colorTheme);
        // A theme applies its colours and picture to the ticker, the banner background and the
        // main background.
        Assert.Equal(dark.tickerBgColor, settings.dateTimeTicker.GetComponent<Image>().color);
        Assert.Equal(dark.bannerBgColor, settings.bannerButton.transform.Find("Background").GetComponent<Image>().color);
        Assert.Same(dark.background, settings.background.texture);
        Assert.Contains("\"colorTheme\":\"DarkTheme\"", Save());
        Reopen();
        Assert.Equal("DarkTheme", edit.colorTheme.name);

        var custom = edit.mainPageSettings.transform.Find("ColorThemes/CustomTheme").GetComponent<ColorTheme>();
        custom.bannerBgColor = new Color(0.5f, 0.25f, 0.75f);
        custom.bannerBgTextColor = new Color(1, 1, 0);
        // The custom theme's colours are set and applied before it is chosen, so the save holds
        // the new colours.
        custom.ChangeCustomTheme();
        w.Input("click " + C + "EditorMenu/Themes/CustomTheme");
        string saved = Save();
        Reopen();
        Assert.Equal("CustomTheme", edit.colorTheme.name);
        // The custom banner text colour also colours the ticker text.
        Assert.Equal(new Color(1, 1, 0), edit.mainPageSettings.dateTimeTicker.Find("Ticker/Text").GetComponent<Text>().color);
        Assert.Equal(WithoutPanel(saved), WithoutPanel(Save()));
    }

    [Fact]
    public void CanvasToolsZoomByWheelAndClickAndPanInHandMode()
    {
        Open();
        var t = edit.trans;
        foreach (int wheel in new[] { 1, -1 })
        {
            w.Input("scroll " + C + "EditContent " + wheel);
            w.Frames(1);
            // One wheel step up gives 1.15, and one step down returns to 1.
            Assert.Equal(1 + (wheel > 0 ? 0.15f : 0), EditContent.zoomFactor, 3);
        }

        w.Input("click " + C + "EditorMenu/Tools/ZoomInToggle", "click " + C + "EditContent");
        Assert.Equal(1.15f, EditContent.zoomFactor, 3);
        w.Input("click " + C + "EditorMenu/Tools/ZoomOutToggle", "click " + C + "EditContent", "click " + C + "EditContent");
        // The zoom tools step by 0.15 from the current value: 1.15, then two zoom-out clicks give
        // 0.85.
        Assert.Equal(0.85f, EditContent.zoomFactor, 3);

        w.Input("click " + C + "EditorMenu/Tools/HandToggle", "hover " + C + "EditContent");
        Vector3 from = Input.mousePosition;
        w.Input("key Mouse0 down");
        w.Frames(2);
        Vector2 before = t.anchoredPosition;
        ((RectTransform)Constructor.instance.transform.Find("EditorMenu/SaveButton")).anchoredPosition = new Vector2(300, 200);
        w.Input("hover " + C + "EditorMenu/SaveButton");
        Vector3 to = Input.mousePosition;
        w.Frames(1);
        w.Input("key Mouse0 up");
        w.Frames(2);
        Assert.NotEqual(from, to);
        // While Mouse0 is held in hand mode, the canvas moves by exactly the pointer's movement.
        Assert.Equal(before + (Vector2)(to - from), t.anchoredPosition);
        w.Input("click " + C + "EditorMenu/Tools/ArrowToggle");
        Assert.Equal(EditContent.MouseState.arrow, EditContent.currState);
    }

    [Fact]
    public void ThePassportTemplatesPictureKeepsItsSizeOnAZoomedCanvas()
    {
        Open();
        // Zooms the canvas first, so the page below is built on a scaled canvas.
        w.Input("scroll " + C + "EditContent 1");
        w.Frames(1);
        // CreateNewPage returns the new page's index. The picture keeps scale one and its fixed
        // size and offset regardless of the zoom.
        var image = (RectTransform)edit.pages[edit.CreateNewPage(PageTemplate.PasportZENROREL)].transform.Find("image");
        Assert.Equal((Vector3.one, new Vector2(350, 440), new Vector2(0, -15)), (image.localScale, image.sizeDelta, image.anchoredPosition));
    }

    [Fact]
    public void NavigationPointsSurviveLoadAndSaveAndTheNavigationSceneIsNotThere()
    {
        // NavigationDataHolder is static and outlives scene restarts, so it is reset before the
        // test and cleared at the end.
        NavigationDataHolder.HasChenged = false;
        NavigationDataHolder.FillList(null);
        Open();
        NavigationDataHolder.FillList(new System.Collections.Generic.List<PointInfo> { new PointInfo { x = 1, y = 2, z = 3 }, new PointInfo { x = 4 } });
        NavigationDataHolder.StartPos = new Vector3(5, 6, 7);
        string saved = Save();
        // Cleared before reopening, so the values checked afterwards can only come from the loaded
        // layout.
        NavigationDataHolder.FillList(null);
        NavigationDataHolder.StartPos = Vector3.zero;
        Reopen();
        Assert.Equal((4f, new Vector3(5, 6, 7)), (NavigationDataHolder.ListPoints[1].x, NavigationDataHolder.StartPos));
        Assert.Equal(JObject.Parse(saved)["navigation"].ToString(), JObject.Parse(Save())["navigation"].ToString());

        string stored = Stored;
        // The navigation button leaves the editor active and writes nothing, so the stored file is
        // unchanged.
        w.Input("click " + C + "EditorMenu/NavigationButton");
        w.Frames(2);
        Assert.True(edit && edit.gameObject.activeInHierarchy);
        Assert.Equal(stored, Stored);
        NavigationDataHolder.FillList(null);
    }

    [Fact]
    public void PagesComeFromTheAllowedTemplatesSwitchFromTheMenuAndHoldSubPages()
    {
        // modules.json allows only Feedback among the limited templates, and the choose-template
        // list is awaited to hold just that one.
        File.WriteAllText(System.IO.Path.Combine(w.ServerDir, "modules.json"), "{\"modules\":{\"museumGID\":false,\"pageTemplates\":[\"Feedback\"]}}");
        Open();
        w.Input("click " + C + "EditorMenu/VerticalButton");
        Assert.True(w.Until(() => Constructor.instance.choosePageTemplate.availableTemplates.Count == 1));
        var templates = new[] { PageTemplate.GridWithLeftMenu, PageTemplate.Free, PageTemplate.Grid, PageTemplate.Feedback };
        var buttons = templates.Select(t => AddButton(t.ToString())).ToList();

        // The left-menu page first, with two sub-pages: its second one takes a menu item of its own.
        AttachNewPage(buttons[0], templates[0]);
        Page left = edit.pages[1];
        for (int i = 0; i < 2; i++) left.pageLeftMenu.menuButton.GetComponent<Button>().onClick.Invoke();
        Assert.Equal(new[] { "ГЛАВНАЯ", "", "... / пункт" }, Labels);
        // Taken once; the toggles that are active after the loop are the templates on offer.
        var offered = edit.attachPage.createNewPage.GetComponentsInChildren<PageTemplateToggle>(true);
        for (int i = 1; i < templates.Length; i++)
        {
            AttachNewPage(buttons[i], templates[i]);
            Assert.Equal(templates.Take(i + 1), edit.pages.Skip(1).Select(p => p.template));
            // Each button's page link is the menu item of the page just created.
            Assert.Same(edit.pages[i + 1], Item(buttons[i].pageLink).page);
        }
        Assert.Equal(new[] { "Free", "Grid", "GridWithLeftMenu", "Feedback" }, offered.Where(t => t.gameObject.activeSelf).Select(t => t.name));

        // The menu switches pages; a Feedback page offers only the text and feedback tools.
        var tools = Constructor.instance.transform.Find("ComponentsTool");
        // Item 5 is the Feedback page: the home page stays active and the other pages are hidden.
        Press(5);
        Assert.Equal(new[] { true, false, false, false, true }, edit.pages.Select(p => p.gameObject.activeSelf));
        Assert.Equal(new[] { "TextBlock", "Feedback" }, tools.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));
        Assert.Equal(5, edit.GetActivePageItemId());
        Press(1);
        Assert.Equal(new[] { true, true, false, false, false }, edit.pages.Select(p => p.gameObject.activeSelf));
        Assert.Equal(10, tools.Cast<Transform>().Count(t => t.gameObject.activeSelf));
        // Pressing the left-menu page shows its first sub-page container; its sub-item, item 2,
        // shows the second.
        Assert.True(left.pageLeftMenu.containers[0].gameObject.activeSelf && !left.pageLeftMenu.containers[1].gameObject.activeSelf);
        Press(2);
        Assert.True(left.pageLeftMenu.containers[1].gameObject.activeSelf && !left.pageLeftMenu.containers[0].gameObject.activeSelf);

        // Sub-page names through the item window; a page is renamed in its menu item.
        var sub = (LeftMenuBotton)left.pageLeftMenu.leftMenuItems[1];
        sub.EditMenuItem();
        w.Input("type " + C + "LeftMenuItemWindow/ButtonName Этаж 2", "click " + C + "LeftMenuItemWindow/OkButton");
        // The window's name is shown on the sub-page's menu button.
        Assert.Equal("Этаж 2", sub.text.rescaleObject.GetComponent<Text>().text);
        menu.pageItems[1].GetComponentInChildren<InputField>().text = "Экспозиция";
        string saved = Save();

        Reopen();
        Assert.Equal(templates, edit.pages.Skip(1).Select(p => p.template).ToArray());
        // Pages renamed nowhere come back with empty labels, and the sub-page item shows the name
        // set in the window.
        Assert.Equal(new[] { "ГЛАВНАЯ", "Экспозиция", "... / Этаж 2", "", "", "" }, Labels);
        // Exactly one menu item is marked as switched after the load.
        Assert.Single(menu.pageItems, i => Item(i).switched);
        Assert.Equal(2, edit.pages[1].pageLeftMenu.containers.Count);
        Assert.Equal(WithoutPanel(saved), WithoutPanel(Save()));

        // Deleting the second sub-page takes its menu item away.
        Press(1);
        edit.pages[1].pageLeftMenu.leftMenuItems[1].transform.Find("DeleteButton").GetComponent<Button>().onClick.Invoke();
        w.Frames(1);
        // Deleting the second sub-page removes its menu item, which takes the count from six to
        // five.
        Assert.Equal(5, menu.pageItems.Count);
        Assert.Single(edit.pages[1].pageLeftMenu.containers);

        // A page goes with its menu item, a left-menu page with all of its items.
        menu.pageItems[2].transform.Find("DeleteButton").GetComponent<Button>().onClick.Invoke();
        menu.pageItems[1].transform.Find("DeleteButton").GetComponent<Button>().onClick.Invoke();
        Assert.Equal(new[] { PageTemplate.Grid, PageTemplate.Feedback }, edit.pages.Skip(1).Select(p => p.template).ToArray());
        Assert.Equal(3, menu.pageItems.Count);
        Assert.Same(edit.pages[2], Item(menu.pageItems[2]).page);
    }

    [Fact]
    public void ASubPageAddedAfterLaterPagesStandsRightAfterItsPageAndSavesInPlace()
    {
        Open();
        var templates = new[] { PageTemplate.GridWithLeftMenu, PageTemplate.Feedback, PageTemplate.Free };
        // Pages are created directly, so the left-menu page exists before the two later pages.
        foreach (var t in templates) edit.CreateNewPage(t);
        string[] names = { "План", "Анкета", "Разное" };
        for (int i = 0; i < 3; i++) menu.pageItems[i + 1].GetComponentInChildren<InputField>().text = names[i];
        Press(1);
        // The three clicks add two sub-page items, both of which appear right after "План" rather
        // than at the end.
        for (int i = 0; i < 3; i++) edit.pages[1].pageLeftMenu.menuButton.GetComponent<Button>().onClick.Invoke();
        var shown = new[] { "ГЛАВНАЯ", "План", "... / пункт", "... / пункт", "Анкета", "Разное" };
        Assert.Equal(shown, Labels);
        // The sidebar's child order is the same as pageItems.
        Assert.Equal(menu.pageItems, menu.pageSidebar.transform.Cast<Transform>().Select(t => t.gameObject).Where(menu.pageItems.Contains));
        // Sub-pages are saved inside their page, so the top-level list holds only the four pages.
        Assert.Equal(new[] { "ГЛАВНАЯ", "План", "Анкета", "Разное" }, JObject.Parse(Save())["pages"].Select(p => (string)p["name"]));

        Reopen();
        Assert.Equal(shown, Labels);
        Assert.Equal(templates, edit.pages.Skip(1).Select(p => p.template).ToArray());
    }

    [Fact]
    public void RevertBringsBackTheLayoutAsLoadedWhileSavesKeepSnapshots()
    {
        Open();
        AddButton("Первая");
        Save();
        Reopen();
        var second = AddButton("Вторая");
        AttachNewPage(second, PageTemplate.Grid);
        w.Input("click " + C + "EditorMenu/Themes/DarkTheme");
        second.GetComponent<Toggle>().isOn = true;
        Save();
        // The two saves of this test leave two Operations entries, and the second holds the dark
        // theme.
        Assert.Equal(2, edit.Operations.Count);
        Assert.Contains("\"colorTheme\":\"DarkTheme\"", edit.Operations[1].save);

        // Cancel brings back the layout as last loaded, with one button and one page, not the
        // newer save.
        w.Input("click " + C + "EditorMenu/CancelButton");
        Assert.True(w.Until(() => edit.iconMainButtons.Count == 1 && menu.pageItems.Count == 1));
        w.Frames(2);
        Assert.Equal(("Первая", "ГЛАВНАЯ", 1), (edit.iconMainButtons[0].buttonName.text, Labels[0], edit.pages.Count));
    }

    [Fact]
    public void ElementsTheLoaderCannotRebuildAreSkippedInASubPage()
    {
        string stored = System.IO.Path.Combine(w.ServerDir, "keys", World.Key);
        Directory.CreateDirectory(stored);
        // The sub-page container holds a datetime block, a mark linked to page 1, and a
        // CanteenMenu, all of which the load has to get past.
        File.WriteAllText(System.IO.Path.Combine(stored, "layout.json"), "{\"pages\":[{\"name\":\"Main\",\"layout\":[]}," +
            "{\"name\":\"Plan\",\"template\":\"GridWithLeftMenu\",\"layout\":[],\"sub_pages\":[{\"name\":\"Floor\",\"layout\":[{\"type\":\"container\",\"content\":[" +
            "{\"type\":\"datetime\",\"x\":0,\"y\":0,\"w\":10,\"h\":10},{\"type\":\"mark\",\"link\":1},{\"type\":\"CanteenMenu\"}]}]}]}," +
            "{\"name\":\"After\",\"template\":\"Grid\",\"layout\":[]}]}");
        Open();
        Assert.True(w.Until(() => menu.pageItems.Count == 3));
        Assert.Equal(new[] { "Main", "Plan", "After" }, Labels);
        // None of the three is rebuilt in the sub-page, and the page after it still loads.
        Assert.Empty(edit.pages[1].pageLeftMenu.containers[0].container.GetComponentsInChildren<UIElement>());
        // The home item is switched once loading finishes.
        Assert.True(Item(menu.pageItems[0]).switched);
    }
}
