// Part of the start: builds the editor's objects (the Constructor root, EditContent and the windows,
// panels and prefabs the editor's scripts look up), as the main scene file would hold them.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static SceneBuilder;

/// <summary>
/// Builds the editor's object tree under a given root and wires its buttons, toggles and fields to
/// handlers, either with persistent UnityEvent listeners or with the Listen and Shows helpers.
/// </summary>
public static class EditorScene
{
    /// <summary>The editor's root: hidden until the editor button opens it.</summary>
    public static Constructor Build(Transform root)
    {
        // The whole editor hangs under this object, and every later step looks things up beneath
        // it, either through constructor.transform or through Find on it.
        var constructor = Add<Constructor>("Constructor", root, false);
        var c = constructor.transform;
        // Prefabs of every editor area go under this inactive holder (Constructor/Prefabs).
        var prefabs = Node("Prefabs", c, false).transform;

        // EditContent is the hub that nearly every step below writes into, so it is created before
        // any area is built.
        var edit = Add<EditContent>("EditContent", c);
        constructor.editContent = edit;
        edit.orientation = Orientation.Vertical;
        ((RectTransform)edit.transform).sizeDelta = new Vector2(1080, 1920);
        // DynamicMap and PageMask are created inactive.
        edit.DynamicMap = Node("DynamicMap", edit.transform, false);
        edit.pageMask = Node("PageMask", edit.transform, false);
        // The mask image is the parent of both page-look toggles; LayOutVertical and
        // ElementScene.BuildPageLook find it and them again by the paths Image,
        // Image/NarrowMarginToggle and Image/TemplatePageToggle.
        var maskImage = Image("Image", edit.pageMask.transform).transform;
        Toggle("NarrowMarginToggle", maskImage);
        Toggle("TemplatePageToggle", maskImage);
        // The mask window has to exist before BuildPages and BuildWindows run, because their OK
        // and close buttons register edit.UIMaskWindow.DisableMask.
        edit.UIMaskWindow = Add<UIMaskWindow>("Mask", c, false);
        // Every editor menu button from the builders below goes under this single node.
        var menu = Node("EditorMenu", c).transform;

        // BuildPages creates Constructor/ComponentsTool, the PageOne prefab and edit.pageOne.
        // ElementScene.Build reads all of these, so it has to run afterwards.
        BuildPages(constructor, edit, prefabs, menu);
        BuildMainButtons(constructor, edit, prefabs, menu);
        BuildWindows(constructor, edit, prefabs, menu);

        // None of these methods assigns edit.mainPageSettings. BuildThemes and LayOutVertical both
        // read it, so they are called after HomeScene.Build.
        HomeScene.Build(constructor, edit);
        BuildThemes(edit, menu);
        ElementScene.Build(constructor, edit);
        MediaElementScene.Build(constructor, edit);
        WidgetScene.Build(constructor, edit);
        // The layout runs last, once the page prefab, the settings objects and the mask toggles
        // all exist.
        LayOutVertical(edit);
        return constructor;
    }

    // The scene's first state: the vertical format with every interface element on, as EditContent.Vertical lays
    // it out. The banner (329) and the widget row (82) above the page and the accessibility panel (189) and info
    // screen (290) below it leave the page, its mask image and the background 1030 high at 411 from the top.
    static void LayOutVertical(EditContent edit)
    {
        var s = edit.mainPageSettings;
        // The inset is the banner and widget row above the page, 329 + 82 = 411. The size is what
        // remains of 1920 once that inset, the 189 panel and the 290 info screen are taken off:
        // 1920 - 411 - 189 - 290 = 1030.
        s.inset = 411;
        s.size = 1030;
        var mask = (RectTransform)edit.pageMask.transform;
        mask.sizeDelta = new Vector2(1080, 1920);
        // The template-page toggle is hidden in this format and NarrowMarginToggle stays visible.
        mask.Find("Image/TemplatePageToggle").gameObject.SetActive(false);
        var page = (RectTransform)edit.pageOne.transform;
        page.anchoredPosition = new Vector2(-40, 0);
        // The page is 80 narrower than the 1080 mask image. A height of 0 is fine here, because
        // the next loop sets it to 1030.
        page.sizeDelta = new Vector2(1000, 0);
        var maskImage = (RectTransform)mask.Find("Image");
        // SetInsetAndSizeFromParentEdge only changes the vertical axis: it anchors to the top
        // edge, 411 down, 1030 high. The page therefore keeps the 1000 width set above.
        foreach (var rt in new[] { maskImage, page, s.background.rectTransform })
            rt.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, s.inset, s.size);
        // The wide margin: the mask image is 80 wider than the page (NarrowMarginToggle takes the 80 off).
        maskImage.sizeDelta = s.background.rectTransform.sizeDelta = new Vector2(1080, 1030);
        // These are the same 952 x 872 that BuildPages gives the page's Scroll View.
        var container = (RectTransform)edit.pageOne.GetComponent<Page>().container.transform;
        container.anchoredPosition = new Vector2(43, -86);
        container.sizeDelta = new Vector2(952, 872);
        s.bannerButton.rectTransform.sizeDelta = new Vector2(1080, 329);
        // The ticker (649) and the currency/weather widget (431) together fill the full 1080
        // width, in the 82-high row just under the 329 banner.
        Place(s.dateTimeTicker, 0, -329, 649, 82);
        Place(s.currencyWeather, 649, -329, 431, 82);
        Place(s.infoScreen, 0, 189, 1080, 290);
        // Find returns null when the child is missing, so the info screen needs children named
        // Vertical and Horizontal, or these calls throw.
        s.infoScreen.Find("Vertical").gameObject.SetActive(true);
        s.infoScreen.Find("Horizontal").gameObject.SetActive(false);
        s.logoButton.rectTransform.anchoredPosition = new Vector2(46, -71);
        Place(s.logoCustomButton.rectTransform, 394, 0, 324, 290);
        ((RectTransform)s.background.transform.Find("ButtonsSettings")).anchoredPosition = new Vector2(0, -154.5f);
        ((RectTransform)s.background.transform.Find("ChooseButton")).anchoredPosition = new Vector2(0, -88);

        // Sets position and size together and leaves the anchors unchanged.
        void Place(RectTransform rt, float x, float y, float w, float h)
        {
            rt.anchoredPosition = new Vector2(x, y);
            rt.sizeDelta = new Vector2(w, h);
        }
    }

    // The page list, the components toolbar, the page prefab with its left menu, and the template chooser.
    static void BuildPages(Constructor constructor, EditContent edit, Transform prefabs, Transform menu)
    {
        var c = constructor.transform;
        var paginator = Add<Paginator>("PageMenu", c);
        edit.pageMenu = paginator.gameObject;
        paginator.pageSidebar = Node("Sidebar", paginator.transform);
        // The add-page entry is a live SwitchButton in the sidebar. PageItem, by contrast, is only
        // a prefab under Prefabs.
        paginator.addPageItem = Switch("AddPage", paginator.pageSidebar.transform).gameObject;
        var item = Switch("PageItem", prefabs);
        Field("Name", item.transform);
        // The argument is the prefab's own GameObject. Instantiate remaps references that point
        // inside the copied hierarchy, so each cloned item passes itself to deletePage.
        UnityEventTools.AddObjectPersistentListener<GameObject>(Button("DeleteButton", item.transform, "X").onClick, edit.deletePage, item.gameObject);
        paginator.pageItemPrefab = item.gameObject;

        // One tool per e_ComponentsTool, in its order: the areas put their create buttons under them. Each is hidden
        // until a page shows it.
        var tools = Node("ComponentsTool", c);
        // ElementScene.BuildPrefabs finds the TextBlock, Tables and TypicalForms tools by these
        // enum names. If a name changes, that Find returns null.
        foreach (string tool in Enum.GetNames(typeof(e_ComponentsTool))) Node(tool, tools.transform, false);

        // This is the left-menu entry prefab: its three buttons act on the entry itself.
        var leftButton = Add<LeftMenuBotton>("LeftMenuButton", prefabs);
        leftButton.url = "";
        leftButton.text = Label("Text", leftButton.transform).gameObject.AddComponent<UIElement>();
        leftButton.text.rescaleObject = (RectTransform)leftButton.text.transform;
        Button("EditButton", leftButton.transform, null, leftButton.EditMenuItem);
        Button("WebButton", leftButton.transform, null, leftButton.AttachWebPage);
        Button("DeleteButton", leftButton.transform, null, leftButton.DeleteMenuItem);
        edit.leftMenuButton = leftButton.gameObject;

        // PageOne is a prefab under Prefabs, not a live page. ElementScene.CompletePage later adds
        // UIElements and a Viewport to it.
        var page = Add<Page>("PageOne", prefabs);
        edit.pageOne = page.gameObject;
        Set(page, "_componentsToolMenu", tools);
        var view = Add<ScrollRect>("Scroll View", page.transform);
        // Unity only accepts tags declared in the project's tag list, and throws for anything
        // else.
        view.tag = "ScrollView";
        view.gameObject.AddComponent<Image>();
        // Content sits directly under the Scroll View here. CompletePage moves it under a new
        // Viewport only while it is in this position.
        view.content = (RectTransform)Node("Content", view.transform).transform;
        view.gameObject.AddComponent<UIContainer>();
        page.container = view;
        ((RectTransform)view.transform).sizeDelta = new Vector2(952, 872);
        var textBox = Add<UIElement>("TextBox", page.transform);
        // The page's text box is kept out of selection.
        textBox.selectable = false;
        textBox.rescaleObject = Label("Text", textBox.transform).rectTransform;
        page.TextBox = textBox.gameObject;
        page.IconSmall = Node("IconSmall", page.transform);
        var left = page.pageLeftMenu = Add<PageLeftMenu>("PageLeftMenu", page.transform, false);
        left.containers = new List<UIContainer>();
        left.leftMenuItems = new List<UIButton>();
        var add = Button("MenuButton", left.transform, "+");
        // The argument is the LeftMenuButton prefab, which lies outside the page hierarchy. It is
        // not remapped on Instantiate, so every page adds copies of that same prefab.
        UnityEventTools.AddObjectPersistentListener<GameObject>(add.onClick, page.AddLeftMenuButton, leftButton.gameObject);
        (left.menuButton = (RectTransform)add.transform).sizeDelta = new Vector2(180, 20);
        left.logo = RawImage("Logo", left.transform);
        var buttons = Add<ScrollRect>("ButtonScrollView", left.transform);
        buttons.content = (RectTransform)Node("Content", buttons.transform).transform;
        page.buttonScrollView = buttons.gameObject;

        // The page-template chooser: a button's new page (toggles of the allowed templates) or an existing page.
        var attach = Add<AttachPage>("ChoosePageTemplate", c, false);
        // The template chooser is reachable from both EditContent and Constructor.
        edit.attachPage = constructor.choosePageTemplate = attach;
        var group = attach.gameObject.AddComponent<ToggleGroup>();
        attach.windowBackground = (RectTransform)attach.transform;
        attach.paginator = paginator;
        // The label starts in the off colour, matching NewPageToggle, which starts off.
        attach.on = Color.black;
        attach.off = Color.gray;
        attach.toggleLabel = Label("NewPageLabel", attach.transform, "Новая страница");
        attach.toggleLabel.color = attach.off;
        Toggle("NewPageToggle", attach.transform, false, attach.SwitchNewPage);
        attach.createNewPage = Node("CreateNewPage", attach.transform, false);
        // There is one toggle per PageTemplate, each named after its value. All share the
        // chooser's ToggleGroup, so only one template is on at a time, and Grid is on to begin
        // with.
        foreach (PageTemplate t in Enum.GetValues(typeof(PageTemplate)))
        {
            var toggle = Toggle(t.ToString(), attach.createNewPage.transform, t == PageTemplate.Grid);
            toggle.gameObject.AddComponent<PageTemplateToggle>().template = t;
            toggle.group = group;
        }
        attach.dropdown = Dropdown("PageDropdown", attach.transform);
        // SaveExistAttached takes no argument, so the chosen dropdown index is not passed to it.
        UnityEventTools.AddVoidPersistentListener(attach.dropdown.onValueChanged, attach.SaveExistAttached);
        attach.url = Field("Url", attach.transform);
        // Saving a chosen page also closes the mask window.
        Listen(Button("SaveButton", attach.transform, "OK", attach.SaveAttached).onClick, edit.UIMaskWindow.DisableMask);
        var web = Button("SaveWebButton", attach.transform, "OK");
        // The Url field itself is passed to SaveWebAttached on each click.
        UnityEventTools.AddObjectPersistentListener(web.onClick, attach.SaveWebAttached, attach.url);
        Listen(web.onClick, edit.UIMaskWindow.DisableMask);
    }

    // The home page's button rows (Button and Tile views), their prefabs and the add/edit window.
    static void BuildMainButtons(Constructor constructor, EditContent edit, Transform prefabs, Transform menu)
    {
        // The Button view's rows start active and the Tile view's rows start inactive.
        edit.mainButtons = Rows("MainButtons", edit.transform, true);
        edit.modernMainButtons = Rows("ModernMainButtons", edit.transform, false);

        var add = Add<AddMainButton>("AddButtonWindow", constructor.transform, false);
        edit.addButtonWindow = add;
        constructor.addButtonWindow = add.gameObject;
        add.buttonName = Field("ButtonName", add.transform);
        add.buttonEngName = Field("ButtonEngName", add.transform);
        var icons = Node("Icons", add.transform).transform;
        // The four selectable icons are named icon0 to icon3 and are collected in add.icons.
        for (int i = 0; i < 4; i++) add.icons.Add(Icon("icon" + i, icons, add));
        add.exclusiveIcons = Node("ExclusiveIcons", add.transform);
        // exclusive0 is wired to SelectIcon like the others, but it is not added to add.icons.
        Icon("exclusive0", add.exclusiveIcons.transform, add);
        Button("SaveButton", add.transform, "OK", add.Save);
        Button("AddMainButton", menu, "+", add.AddButton);
        // The view button calls ReButton with a fixed 0.
        UnityEventTools.AddIntPersistentListener(Button("ViewButton", menu, "Вид").onClick, edit.ReButton, 0);

        // The Button-view prefab gets its own Image, an icon in ImageBox and a label in TextBox.
        // The tile prefab gets its RawImage and label inside MainButton instead.
        var icon = MainButton("IconButton", prefabs, false);
        icon.gameObject.AddComponent<Image>();
        icon.icon = RawImage("Image", Add<UIElement>("ImageBox", icon.transform).transform);
        icon.buttonName = Label("Text", Add<UIElement>("TextBox", icon.transform).transform);
        edit.iconButtonBox = icon.gameObject;
        var tile = MainButton("ModernButton", prefabs, true);
        edit.modernButtonBox = tile.gameObject;
    }

    /// <summary>
    /// Builds a main-menu button prefab tagged with its own name, so the IconButton and
    /// ModernButton tags must exist in the project.
    /// </summary>
    static MainMenuBotton MainButton(string name, Transform prefabs, bool tile)
    {
        var button = Add<MainMenuBotton>(name, prefabs);
        button.gameObject.tag = name;
        button.selectable = false;
        button.selectedColor = Color.blue;
        if (tile)
        {
            button.gameObject.AddComponent<RawImage>();
            button.buttonName = Label("Text", button.transform);
        }
        // The toggle's bool reaches SwitchMenuButton as a dynamic argument. No group is set here.
        var toggle = button.gameObject.AddComponent<Toggle>();
        UnityEventTools.AddPersistentListener(toggle.onValueChanged, button.SwitchMenuButton);
        // The edit, link and delete actions sit under an inactive Actions node.
        button.actions = Node("Actions", button.transform, false);
        Button("EditButton", button.actions.transform, null, button.EditMainMenuButton);
        Button("LinkButton", button.actions.transform, null, button.ShowAttachPage);
        Button("DeleteButton", button.actions.transform, null, button.DeleteMainMenuButton);
        return button;
    }

    static GameObject Rows(string name, Transform parent, bool active)
    {
        var rows = Add<ToggleGroup>(name, parent, active);
        // With switch-off allowed, every button in the row can be off at once.
        rows.allowSwitchOff = true;
        ((RectTransform)rows.transform).sizeDelta = new Vector2(0, 192);
        Add<HorizontalLayoutGroup>("Row", rows.transform);
        return rows.gameObject;
    }

    static Image Icon(string name, Transform parent, AddMainButton window)
    {
        var button = Button(name, parent, null);
        // This cast assumes the Button helper gives the button an Image as its target graphic.
        var image = (Image)button.targetGraphic;
        // Each icon is a 4x4 texture shown in full (pivot at zero). The texture and the sprite
        // both carry the icon's name.
        image.sprite = Sprite.Create(new Texture2D(4, 4) { name = name }, new Rect(0, 0, 4, 4), Vector2.zero);
        image.sprite.name = name;
        // A click hands this Image to the window's SelectIcon.
        UnityEventTools.AddObjectPersistentListener(button.onClick, window.SelectIcon, image);
        return image;
    }

    static SwitchButton Switch(string name, Transform parent)
    {
        var button = Add<SwitchButton>(name, parent);
        // A fresh SwitchButton gets an empty, non-null OnPress event.
        button.OnPress = new UnityEvent();
        return button;
    }

    // The editor's menu: save, revert, history, screen format, interface elements, canvas tools; and its windows.
    static void BuildWindows(Constructor constructor, EditContent edit, Transform prefabs, Transform menu)
    {
        var c = constructor.transform;
        var mask = edit.UIMaskWindow;
        // Saving runs AddOperation and also edit.saveLayout.
        var save = Button("SaveButton", menu, "Сохранить", edit.AddOperation);
        Listen(save.onClick, edit.saveLayout);
        Button("CancelButton", menu, "Отменить", edit.CancelOperation);
        // The status window starts hidden and is closed through the mask window.
        edit.statusWindow = Node("StatusWindow", c, false);
        Label("Text", edit.statusWindow.transform, "Сохранено");
        Button("CloseButton", edit.statusWindow.transform, "OK", mask.DisableMask);

        // The history list starts hidden. Its Content is shared with EditContent as
        // viewHistoryContent, and its close button hides it again.
        var history = edit.viewHistory = Add<ScrollRect>("History", c, false);
        history.content = edit.viewHistoryContent = (RectTransform)Node("Content", history.transform).transform;
        Shows(Button("CloseButton", history.transform, "X"), history.gameObject, false);
        // Each history entry is a 300 x 40 button prefab with no caption.
        edit.ButtonViewHistory = (RectTransform)Button("HistoryEntry", prefabs, "").transform;
        edit.ButtonViewHistory.sizeDelta = new Vector2(300, 40);
        // The history button both calls edit.History and shows the list.
        var open = Button("HistoryButton", menu, "История", edit.History);
        Shows(open, history.gameObject);

        // The three screen formats are picked with these buttons. LayOutVertical sets up the same
        // 9:16 state that VerticalButton selects.
        Button("HorizontalButton", menu, "16:9", edit.Horizontal);
        Button("Horizontal54Button", menu, "5:4", edit.Horizontal54);
        Button("VerticalButton", menu, "9:16", edit.Vertical);
        Button("NavigationButton", menu, "Навигация", edit.OpenNavigationSession);
        // The canvas tools share one group, so one of arrow, hand, zoom in and zoom out is active
        // at a time; the arrow starts on.
        var tools = Add<ToggleGroup>("Tools", menu);
        Toggle("ArrowToggle", tools.transform, true, edit.SetArrowState).group = tools;
        Toggle("HandToggle", tools.transform, false, edit.SetHandState).group = tools;
        Toggle("ZoomInToggle", tools.transform, false, edit.SetZoomInState).group = tools;
        Toggle("ZoomOutToggle", tools.transform, false, edit.SetZoomOutState).group = tools;

        var ie = constructor.interfaceElements = Add<InterfaceElements>("InterfaceElements", c, false);
        // All four flags start true, matching the four toggles below, which start on.
        ie.isBannerEnable = ie.isInfoWidgetsEnable = ie.isDeveloperWidgetsEnable = ie.isAvailableMediumEnable = true;
        ie.bannerToggle = Toggle("BannerToggle", ie.transform, true);
        ie.infoWidgetsToggle = Toggle("InfoWidgetsToggle", ie.transform, true);
        ie.developerWidgetsToggle = Toggle("DeveloperWidgetsToggle", ie.transform, true);
        ie.availableMediumToggle = Toggle("AvailableMediumToggle", ie.transform, true);
        ie.bannerMuseumGidToogle = Toggle("BannerMuseumGidToggle", ie.transform);
        // OK saves the window's state and then notifies EditContent.
        Listen(Button("SaveButton", ie.transform, "OK", ie.Save).onClick, edit.OnInterfaceElementsChanged);
        Shows(Button("InterfaceElementsButton", menu, "Элементы"), ie.gameObject);

        // The left-menu item window reuses AddMainButton but gets only a name field and an OK
        // button that closes the mask window.
        var item = constructor.leftMenuItemWindow = Add<AddMainButton>("LeftMenuItemWindow", c, false).gameObject;
        item.GetComponent<AddMainButton>().buttonName = Field("ButtonName", item.transform);
        Button("OkButton", item.transform, "OK", mask.DisableMask);
        var web = constructor.attachWebPageWindow = Add<AttachWebPage>("AttachWebPageWindow", c, false);
        web.url = Field("Url", web.transform);
        var ok = Button("OkButton", web.transform, "OK");
        // As with the chooser's web button, the Url field is passed on click, and the same click
        // closes the mask window.
        UnityEventTools.AddObjectPersistentListener(ok.onClick, web.SaveWebAttached, web.url);
        Listen(ok.onClick, mask.DisableMask);
    }

    // The colour themes under MainPageSettings/ColorThemes (the first is the default), with a button each.
    static void BuildThemes(EditContent edit, Transform menu)
    {
        // The themes' child order follows the Theme calls below, so LightTheme comes first.
        var themes = Node("ColorThemes", edit.mainPageSettings.transform).transform;
        var buttons = Node("Themes", menu).transform;
        Theme("LightTheme", new Color(0.9f, 0.9f, 0.9f), Color.black);
        Theme("DarkTheme", new Color(0.2f, 0.2f, 0.25f), Color.white);
        Theme("BlueTheme", new Color(0.1f, 0.3f, 0.6f), Color.white);
        Theme("CustomTheme", new Color(0.5f, 0.2f, 0.2f), Color.white);

        // Derives every colour of one theme from a background and a text colour and adds a menu
        // button that applies it.
        void Theme(string name, Color bg, Color text)
        {
            var theme = Add<ColorTheme>(name, themes);
            // Colour addition works per channel and the 0 alpha term leaves alpha unchanged. For
            // DarkTheme, (0.2, 0.2, 0.25) becomes (0.3, 0.3, 0.35).
            theme.bannerBgColor = bg + new Color(0.1f, 0.1f, 0.1f, 0);
            theme.bannerBgBorderColor = theme.tickerBgBorderColor = theme.mainButtonBgBorderColor = text;
            theme.tickerBgColor = theme.availableMediumBgColor = theme.mainButtonBgColor = theme.workingAreaTextColor = theme.infoScreenBgColor = bg;
            theme.currencyBgColor = bg + new Color(0.2f, 0.2f, 0.2f, 0);
            theme.bannerBgTextColor = theme.bannerBgSuggTextColor = theme.tickerTextColor = theme.availableMediumIconColor
                = theme.availableMediumTextColor = theme.availableMediumSuggTextColor = theme.mainButtonTextColor = text;
            // The texture is 2 x 2, so the four colours fill every pixel with the background.
            var background = new Texture2D(2, 2) { name = name + ".png" };
            background.SetPixels(new[] { bg, bg, bg, bg });
            theme.background = background;
            // The button is named and captioned after the theme and passes that theme to
            // SetColorTheme.
            UnityEventTools.AddObjectPersistentListener(Button(name, buttons, name).onClick, edit.SetColorTheme, theme);
        }
    }
}
