// Part of the start: builds the home page's settings (MainPageSettings with its banner and sliders, logo,
// background, info screen, widgets and their panels, the accessibility panel with its settings, the picture
// chooser and the dynamic map), as the main scene file would hold them.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static SceneBuilder;

/// <summary>
/// Each helper below creates objects under the transform it is given and assigns the references the
/// runtime scripts read, so Build's call order decides which objects already exist when a listener
/// or field points at them.
/// </summary>
public static class HomeScene
{
    /// <summary>
    /// Builds the home page's settings under edit's transform, while the chooser, the widget panels
    /// and the accessibility panel go under the constructor. The chooser is built before any
    /// picture whose click passes that picture to chooser.Show, and the map is built last.
    /// </summary>
    public static void Build(Constructor constructor, EditContent edit)
    {
        var c = constructor.transform;
        var settings = Add<MainPageSettings>("MainPageSettings", edit.transform);
        // edit keeps this component as its mainPageSettings, although the object itself sits under
        // edit's own transform.
        edit.mainPageSettings = settings;
        // Built first because the logo button, the slider page template and the map wiring below
        // all target chooser methods, so the chooser must exist before those listeners are added.
        var chooser = BuildChooser(c);

        settings.background = RawImage("Background", settings.transform);
        // The choose button is a child of the background picture, so hiding the background also
        // hides the button.
        Button("ChooseButton", settings.background.transform, "Выбрать фон", settings.ChooseBackground);
        var buttonsSettings = Image("ButtonsSettings", settings.background.transform).transform;
        Image("Border", buttonsSettings);
        Label("Text", buttonsSettings);
        settings.logoCustomButton = RawImage("LogoCustomButton", settings.transform);
        Label("Title", settings.logoCustomButton.transform);
        Clickable(settings.logoCustomButton, settings.ShowLogoSettings);
        settings.logoButton = RawImage("LogoButton", settings.transform);
        Label("Text", settings.logoButton.transform, "Логотип");
        // The listener carries logoButton itself as its argument, so chooser.Show learns which
        // RawImage the chosen picture is for. The button comes from Clickable with no action, so
        // the click has only this call.
        UnityEventTools.AddObjectPersistentListener(Clickable(settings.logoButton).onClick, chooser.Show, settings.logoButton);
        settings.tactilePanel = (RectTransform)Node("TactilePanel", settings.transform, false).transform;
        // An x of 0 in sizeDelta makes the width equal the span between the anchors; only the
        // height is fixed, at 100.
        settings.tactilePanel.sizeDelta = new Vector2(0, 100);

        settings.infoScreen = Image("InfoScreen", settings.transform).rectTransform;
        var horizontal = Node("Horizontal", settings.infoScreen).transform;
        Image("Logo", horizontal);
        Label("TorriZo", horizontal);
        Label("Sigma-Media", horizontal);
        // The Vertical node under the info screen starts inactive, while the Horizontal row with
        // the logo and the two labels is shown.
        Node("Vertical", settings.infoScreen, false);

        // The banner, and the slider pages each with a language, chosen in the picture chooser.
        var banner = settings.bannerButton = RawImage("BannerButton", settings.transform);
        // The Border image sits inside the Background image, which in turn sits inside the banner,
        // so the border draws over the background.
        Image("Border", Image("Background", banner.transform).transform);
        Label("Title", banner.transform);
        Label("Suggestion", banner.transform);
        Clickable(banner, settings.ShowBannerSettings);
        foreach (var name in new[] { "BannerSlider", "BannerSliderMuseumGid" })
        {
            // Only the object named "BannerSlider" starts active; the third argument is false for
            // the other one.
            var slider = Add<UI.Pagination.PagedRect>(name, settings.transform, name == "BannerSlider");
            // The page template is inactive. Its picture gets a BannerButton and the same
            // chooser.Show wiring as the logo, with the picture as the argument.
            slider.NewPageTemplate = Add<UI.Pagination.Page>("PageTemplate", slider.transform, false);
            var picture = RawImage("BannerButton", slider.NewPageTemplate.transform);
            picture.gameObject.AddComponent<BannerButton>();
            UnityEventTools.AddObjectPersistentListener(Clickable(picture).onClick, chooser.Show, picture);
            slider.Pagination = Node("Pagination", slider.transform);
            var langs = Dropdown("Langs", slider.Pagination.transform, "Русский", "English");
            // The dropdown index goes to onLangChanged: 0 for "Русский" and 1 for "English". Both
            // sliders' dropdowns report to the same settings method.
            UnityEventTools.AddPersistentListener<int>(langs.onValueChanged, settings.onLangChanged);
            Button("AddPage", slider.Pagination.transform, "+", settings.DynamicPageExample_AddPage);
            Button("RemovePage", slider.Pagination.transform, "-", settings.DynamicPageExample_RemoveLastPage);
            // Unlike the listeners above, this one is added with AddListener, so it is a runtime
            // listener rather than a persistent one.
            slider.PageChangedEvent.AddListener(settings.onPageChanged);
        }

        BuildWidgets(c, edit, settings);
        BuildAvailableMedium(c, settings);

        // The dynamic map: shown from the scene's start (ClickMap's instance is needed to load a
        // layout's terminals) until the modules say whether the kiosk has it.
        var map = edit.DynamicMap;
        map.SetActive(true);
        var mapSettings = map.AddComponent<MapSettings>();
        var mapImage = mapSettings.background = RawImage("Map", map.transform);
        // The map picture is fixed at 1000 × 1000.
        mapImage.rectTransform.sizeDelta = new Vector2(1000, 1000);
        var clickMap = mapImage.gameObject.AddComponent<ClickMap>();
        Button("ChooseMapButton", map.transform, "Карта", mapSettings.ChooseMap);
        clickMap.descriptionField = Field("Description", map.transform);
        // The description field exists from the start but stays hidden until the map code shows
        // it.
        clickMap.descriptionField.gameObject.SetActive(false);
        // c.Find only searches direct children, so the constructor must already have a child named
        // "Prefabs" when this runs. If it does not, Find returns null.
        var terminal = Add<TerminalClick>("Terminal", c.Find("Prefabs"));
        // The terminal prefab has no visible part apart from this 24 × 24 Image.
        terminal.gameObject.AddComponent<Image>().rectTransform.sizeDelta = new Vector2(24, 24);
        clickMap.terminalPrefab = terminal.gameObject;
    }

    // The picture chooser (file, library pictures, site address) that background, logo, map and slider pages share.
    static ChooseLogoDynamic BuildChooser(Transform c)
    {
        // The window starts hidden under the constructor's transform.
        var chooser = Add<ChooseLogoDynamic>("ChooseButtonBackgroundWindow", c, false);
        chooser.previewImage = RawImage("Preview", chooser.transform);
        // The file button, the library pictures and the site-address field are all children of
        // noImage, so that one node holds every source.
        chooser.noImage = Node("NoImage", chooser.transform);
        Button("FileButton", chooser.noImage.transform, "Файл", chooser.OpenFile);
        var library = Node("Library", chooser.noImage.transform).transform;
        for (int i = 1; i <= 2; i++)
        {
            var picture = RawImage("Picture" + i, library);
            // Each library picture gets its own 2 × 2 texture named "library1.png" or
            // "library2.png". The picture is passed to ChooseLibraryImage on click.
            picture.texture = new Texture2D(2, 2) { name = "library" + i + ".png" };
            UnityEventTools.AddObjectPersistentListener(Clickable(picture).onClick, chooser.ChooseLibraryImage, picture);
        }
        // The site-address input sits inside a SiteAsBg node that starts inactive.
        Field("SiteAsBgInputField", Node("SiteAsBg", chooser.noImage.transform, false).transform);
        Button("ApplyButton", chooser.transform, "OK", chooser.Apply);
        return chooser;
    }

    // The ticker, date, time, currency and weather widgets on the home page; a click opens each one's settings panel.
    static void BuildWidgets(Transform c, EditContent edit, MainPageSettings settings)
    {
        settings.dateTimeTicker = Image("DateTimeTicker", settings.transform).rectTransform;
        settings.currencyWeather = Image("CurrencyWeather", settings.transform).rectTransform;
        // The ticker, date and time buttons are placed on the dateTimeTicker strip, and the
        // currency and weather buttons on the currencyWeather strip.
        var ticker = edit.tickerSettings = Panel<TickerSettings>("TickerSettings", c, Button("Ticker", settings.dateTimeTicker, ""));
        ticker.tickerText = Field("Text", ticker.transform);
        ticker.tickerEngText = Field("EngText", ticker.transform);
        // The speed slider runs from 1 to 100.
        ticker.slider = Slider("Speed", ticker.transform, 1, 100);
        Button("SaveButton", ticker.transform, "OK", ticker.Save);

        var date = edit.dateSettings = Panel<DateSettings>("DateSettings", c, Button("Date", settings.dateTimeTicker, null));
        Switches(date, date.SwitchOn, date.SwitchOff);
        date.dateFormatValues = new[] { "dd.MM.yyyy", "dd MMMM yyyy", "dddd, dd MMMM" };
        // The dropdown shows the format strings themselves, so option i selects
        // dateFormatValues[i]. For example, option 0 is "dd.MM.yyyy", which formats to two-digit
        // day, month and four-digit year.
        date.dropdown = Dropdown("Format", date.transform, date.dateFormatValues);
        Button("SaveButton", date.transform, "OK", date.Save);

        var time = edit.timeSettings = Panel<TimeSettings>("TimeSettings", c, Button("Time", settings.dateTimeTicker, null));
        Switches(time, time.SwitchOn, time.SwitchOff);
        time.shiftUTCValues = new[] { 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 };
        // The captions must match shiftUTCValues index for index: 11 entries each, where index 0
        // is 2 ("+2") and index 10 is 12 ("+12"). Adding a shift means adding it to both lists in
        // the same place.
        time.dropdown = Dropdown("UTC", time.transform, "+2", "+3", "+4", "+5", "+6", "+7", "+8", "+9", "+10", "+11", "+12");
        Button("SaveButton", time.transform, "OK", time.Save);

        var currency = edit.currencySettings = Panel<CurrencySettings>("CurrencySettings", c, Button("Currency", settings.currencyWeather, null));
        Switches(currency, currency.SwitchOn, currency.SwitchOff);
        // The currency panel has no Save. Its OK button only hides the panel again.
        Shows(Button("CloseButton", currency.transform, "OK"), currency.gameObject, false);

        var weather = edit.weatherSettings = Panel<WeatherSettings>("WeatherSettings", c, Button("Weather", settings.currencyWeather, null));
        Switches(weather, weather.SwitchOn, weather.SwitchOff);
        weather.cityText = Field("City", weather.transform);
        weather.cityEngText = Field("EngCity", weather.transform);
        weather.cityIdText = Field("CityId", weather.transform);
        Button("SaveButton", weather.transform, "OK", weather.Save);
    }

    // The accessibility panel (a click opens its settings, the left edge resizes it) and its settings
    // with the colour schemes, MGN and loupe panels. Its width is kept as a negative sizeDelta.x; the
    // scene's 280 is the share of a vertical screen that the code turns into 532 on a horizontal one.
    static void BuildAvailableMedium(Transform c, MainPageSettings settings)
    {
        var medium = Add<AvailableMedium>("AvailableMedium", settings.transform);
        settings.availableMedium = (RectTransform)medium.transform;
        settings.availableMedium.sizeDelta = new Vector2(-280, 189);
        medium.width = 280;
        // oldOrientation, width and the sizeDelta all describe the same vertical layout, so change
        // them together.
        medium.oldOrientation = Orientation.Vertical;
        var panel = medium.availableMediumSettings = Add<AvailableMediumSettings>("AvailableMediumSettings", c, false);
        var p = panel.transform;
        // The Image gives the component a graphic to receive clicks, and Clickable turns it into a
        // button. A click anywhere on the component then opens the settings panel.
        Shows(Clickable(medium.gameObject.AddComponent<Image>()), panel.gameObject);
        // The cast to RectTransform relies on Node giving its objects a RectTransform, as the
        // other UI casts here do.
        RectTransform Tool(string name)
        {
            var tool = Node(name, medium.transform).transform;
            Label("Text", tool);
            Image("Icon", tool);
            return (RectTransform)tool;
        }
        medium.MGN = Tool("MGN");
        medium.zoom = Tool("Zoom");
        medium.monohr = Tool("Monohr");
        medium.ear = Tool("Ear");
        medium.help = Tool("Help");
        medium.lang = Tool("Lang");
        medium.speak = Tool("Speak");
        // The Resizer is added after the seven tools, so it is the last child and is drawn over
        // them.
        Add<AvailableMediumResizer>("Resizer", medium.transform);

        // The toggles are created in the same order as the tools above, one per tool, followed by
        // the free-position toggle.
        panel.MGNToggle = Toggle("MGNToggle", p);
        panel.ZoomToggle = Toggle("ZoomToggle", p);
        panel.MonohrToggle = Toggle("MonohrToggle", p);
        panel.EarToggle = Toggle("EarToggle", p);
        panel.HelpToggle = Toggle("HelpToggle", p);
        panel.LangToggle = Toggle("LangToggle", p);
        panel.SpeakToggle = Toggle("SpeakToggle", p);
        panel.freePositionToggle = Toggle("FreePositionToggle", p);
        var iconSize = Slider("IconSize", p, 0.5f, 2);
        // The value is set to 1 before the listener is added, so this assignment does not call
        // OnIconSizeChanged.
        iconSize.value = 1;
        // The slider's float value is passed straight to the medium, anywhere from 0.5 to 2.
        UnityEventTools.AddPersistentListener<float>(iconSize.onValueChanged, medium.OnIconSizeChanged);
        Button("SaveButton", p, "OK", panel.Save);

        var schemes = panel.ColorSchemes = Add<AvailableMediumColorSchemes>("ColorSchemes", p, false);
        Shows(Button("ColorSchemesButton", p, "Цветовые схемы"), schemes.gameObject);
        var group = schemes.colorSchemesGroup = Add<ToggleGroup>("Schemes", schemes.transform);
        // The toggle is a hidden template in the group, wired to OnSchemeSelected and kept as
        // ToggleNew.
        var scheme = Toggle("ToggleNew", group.transform, false, schemes.OnSchemeSelected);
        scheme.group = group;
        Image("Background", scheme.transform);
        Label("Text", scheme.transform, "Текст");
        scheme.gameObject.SetActive(false);
        schemes.ToggleNew = scheme.transform;
        schemes.bgPicker = Add<uCPf.ColorPicker>("BgPicker", schemes.transform);
        // The void listener ignores the picker's colour argument, so ApplyBGColor is called with
        // no value. ApplyFGColor below is wired the same way.
        UnityEventTools.AddVoidPersistentListener(schemes.bgPicker.onValueChanged, schemes.ApplyBGColor);
        schemes.fgPicker = Add<uCPf.ColorPicker>("FgPicker", schemes.transform);
        UnityEventTools.AddVoidPersistentListener(schemes.fgPicker.onValueChanged, schemes.ApplyFGColor);
        schemes.AddButton = Button("AddButton", schemes.transform, "+", schemes.OnAddColorScheme);
        schemes.DeleteButton = Button("DeleteButton", schemes.transform, "-", schemes.OnDeleteColorScheme);
        Button("SaveButton", schemes.transform, "OK", schemes.Save);

        var mgn = panel.MGN = Add<AvailableMediumMgn>("MGN", p, false);
        Shows(Button("MGNButton", p, "МГН"), mgn.gameObject);
        mgn.scrollbarWidthInputField = Field("ScrollbarWidth", mgn.transform);
        mgn.contentHeightPercentInputField = Field("ContentHeight", mgn.transform);
        Button("SaveButton", mgn.transform, "OK", mgn.Save);

        var loupe = panel.Loupe = Add<AvailableMediumLoupe>("Loupe", p, false);
        Shows(Button("LoupeButton", p, "Лупа"), loupe.gameObject);
        loupe.loupeWidthInputField = Field("Width", loupe.transform);
        loupe.loupeHeightInputField = Field("Height", loupe.transform);
        loupe.loupeFactorText = Label("Factor", loupe.transform);
        loupe.loupeFactorSlider = Slider("FactorSlider", loupe.transform, 1, 5);
        // With whole numbers on, the factor can only take the values 1, 2, 3, 4 or 5.
        loupe.loupeFactorSlider.wholeNumbers = true;
        Button("SaveButton", loupe.transform, "OK", loupe.Save);
    }

    // A widget's settings panel, hidden until its widget on the home page is clicked.
    static T Panel<T>(string name, Transform parent, Button widget) where T : Component
    {
        // The panel is created inactive; the widget's button is then wired to show it.
        var panel = Add<T>(name, parent, false);
        Shows(widget, panel.gameObject);
        return panel;
    }

    // On/off buttons with their backgrounds, and the cover over the settings while the widget is off.
    static void Switches(Component panel, UnityAction on, UnityAction off)
    {
        Button("OnButton", panel.transform, "Вкл", on);
        Button("OffButton", panel.transform, "Выкл", off);
        Node("OnBackground", panel.transform, false);
        // At build time the off background is shown and the on background is hidden.
        Node("OffBackground", panel.transform);
        // Set takes the field by its name as a string, so a rename of widgetDisable in the panel
        // classes must be matched here.
        Set(panel, "widgetDisable", Node("WidgetDisable", panel.transform));
    }

    static Slider Slider(string name, Transform parent, float min, float max)
    {
        var slider = Add<Slider>(name, parent);
        // The minimum is set before the maximum.
        slider.minValue = min;
        slider.maxValue = max;
        return slider;
    }

    // A picture on the home page that a click acts on, as a Button wired in the scene.
    static Button Clickable(Graphic graphic, UnityAction onClick = null)
    {
        var button = graphic.gameObject.AddComponent<Button>();
        // Setting the graphic as targetGraphic makes the button's state transitions act on the
        // clicked picture.
        button.targetGraphic = graphic;
        // When no action is given the button has no listener yet. The button is returned so that
        // callers can add listeners that carry an argument.
        if (onClick != null) Listen(button.onClick, onClick);
        return button;
    }
}
