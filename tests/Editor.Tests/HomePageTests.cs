/*
 * Drives the opened editor through World's text commands, saves, and reads back the layout.json
 * written under the server directory for World.Key. It then restarts the scene and checks that the
 * home page's banner, pictures, widgets, accessibility panel, map and orientation layouts are
 * rebuilt from that file. Each test calls Open first, acts through Do, Chooser, DialogResult and
 * direct field writes, and calls Save, which waits for the status window before reading the file.
 * Reopen replaces the scene, so the edit and home fields are rebound to new objects and any
 * component fetched earlier has to be fetched again.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using PagedRect = UI.Pagination.PagedRect;
using static Newtonsoft.Json.Formatting;

/// <summary>The home page's settings (issue 9) in the opened editor: each result saved to the server stand-in and reopened.</summary>
[Collection("Engine")]
public class HomePageTests : IDisposable
{
    /// <summary>
    /// The paths are absolute from Canvas, so every command string built from C, M or W names one
    /// object. W is the picture chooser window shared by the banner, logo, background and map
    /// buttons, and Apply confirms whatever it holds.
    /// </summary>
    const string C = "Canvas/Constructor/", M = C + "EditContent/MainPageSettings/", W = C + "ChooseButtonBackgroundWindow/";
    const string Apply = "click " + W + "ApplyButton";
    /// <summary>
    /// xUnit makes a new class instance for each test, so each test gets its own World, and Dispose
    /// tears it down. The Engine collection keeps these tests from running in parallel.
    /// </summary>
    readonly World w = new World();
    /// <summary>
    /// Set by Open and replaced on every Reopen, so references taken before a reopen still point
    /// into the old scene.
    /// </summary>
    EditContent edit;
    MainPageSettings home;

    public void Dispose() => w.Dispose();

    // The editor opened as a licensed install has it; an earlier save is loaded from the server.
    void Open()
    {
        // Every helper below reads edit or home, so this must run before any of them.
        edit = w.OpenEditor();
        home = edit.mainPageSettings;
    }

    // Input commands; ~ stands for the editor's root, @ for MainPageSettings, % for the accessibility panel's settings.
    void Do(params string[] commands) => w.Input(commands.Select(c => c.Replace("~", C).Replace("@", M).Replace("%", C + "AvailableMediumSettings/")).ToArray());

    void Reopen()
    {
        // Restart comes first so that Open binds edit and home to the new scene rather than the
        // closed one.
        w.Restart();
        Open();
    }

    JObject Save()
    {
        Do("click ~EditorMenu/SaveButton");
        // The save only counts once the status window is up. Until returning false on timeout
        // fails the test here instead of reading a stale file.
        Assert.True(w.Until(() => edit.statusWindow.activeSelf));
        // Lifts the mask the status window raises so the next commands reach the editor.
        edit.UIMaskWindow.DisableMask();
        // Reads the exact file the save wrote, so the assertions see what a later load will read.
        return JObject.Parse(File.ReadAllText(Path.Combine(w.ServerDir, "keys", World.Key, "layout.json")));
    }

    // A picture file as a user picks it; the file dialog's result handler is where the test starts.
    string Png(string name)
    {
        // Each call writes a fresh 4x2 PNG into the test directory and returns its full path,
        // which the handlers and FileChosen receive as the chosen file.
        string path = Path.Combine(w.Dir, name);
        File.WriteAllBytes(path, new Texture2D(4, 2).EncodeToPNG());
        return path;
    }

    /// <summary>
    /// Calls a non-public handler by name with the file name and the path of a freshly written PNG.
    /// If the handler is renamed, GetMethod returns null and the Invoke call throws.
    /// </summary>
    void DialogResult(string handler, string file) =>
        typeof(MainPageSettings).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(home, new object[] { file, Png(file) });

    /// <summary>
    /// For example, Library(2) clicks Picture2 in the chooser's library; the saved layout then
    /// names that picture library2.png.
    /// </summary>
    static string Library(int i) => "click " + W + "NoImage/Library/Picture" + i;
    /// <summary>
    /// Looked up on every use, so after Reopen it returns the new scene's chooser.
    /// </summary>
    ChooseLogoDynamic Chooser => Constructor.instance.transform.Find("ChooseButtonBackgroundWindow").GetComponent<ChooseLogoDynamic>();
    /// <summary>
    /// Null when nothing is loaded, so an Equal against a saved name fails until the picture
    /// arrives.
    /// </summary>
    string Name(RawImage image) => image.texture ? image.texture.name : null;
    /// <summary>
    /// For example, anchoredPosition (0,-329) with sizeDelta (649,82) gives "0,-329 649x82".
    /// </summary>
    static string Place(RectTransform t) => $"{t.anchoredPosition.x},{t.anchoredPosition.y} {t.sizeDelta.x}x{t.sizeDelta.y}";

    [Fact]
    public void TheBannerAndTheSliderPagesWithTheirLanguagesComeBackOnReopening()
    {
        Open();
        // Sets the main banner through the dialog handler, before any slider page is touched.
        DialogResult("FileDialogResult", "banner.png");
        const string S = M + "BannerSlider/";
        var slider = home.transform.Find("BannerSlider").GetComponent<PagedRect>();
        const string add = "click " + S + "Pagination/AddPage";
        // Page count and names are checked right after, so add and remove must keep the names
        // consecutive.
        Do(add, add, add, "click " + S + "Pagination/RemovePage");
        Assert.Equal(new[] { "Page 1", "Page 2" }, slider.Pages.Select(p => p.name));
        Assert.Equal(2, slider.CurrentPage);
        Do("click " + S + "Page 2/BannerButton");
        // Page 2 is current after the clicks above, so this file goes to its banner. Its language
        // is then set to Langs value 1 while it is still current.
        Chooser.FileChosen(Png("page.png"));
        Do(Apply, "select " + S + "Pagination/Langs 1");
        // Page 1 takes a library picture and keeps its default language, which the saved pair
        // below expects.
        slider.ShowFirstPage();
        Do("click " + S + "Page 1/BannerButton", Library(1), Apply);
        var saved = Save();
        // The uploaded banner is stored as its base name, a dash, eight word characters and .png.
        Assert.Matches("^banner-\\w{8}\\.png$", (string)saved["banner"]["name"]);
        // Splitting on the dash drops the suffix added to uploaded files. library1.png contains no
        // dash and stays whole, while the uploaded page picture reduces to "page".
        Assert.Equal(new[] { "library1.png|Русский", "page|English" }, saved["slider"]["banners"].Select(b => ((string)b["name"]).Split('-')[0] + "|" + b["lang"]));

        Reopen();
        slider = home.transform.Find("BannerSlider").GetComponent<PagedRect>();
        // Pictures load after the scene starts, so this waits for the banner and every slider
        // page's RawImage, inactive ones included.
        Assert.True(w.Until(() => home.bannerButton.texture && slider.Pages.All(p => p.GetComponentInChildren<RawImage>(true).texture)));
        Assert.Equal((string)saved["banner"]["name"], Name(home.bannerButton));
        Assert.Equal(new[] { "Русский", "English" }, slider.Pages.Select(p => p.GetComponentInChildren<BannerButton>(true).lang));
        var langs = slider.Pagination.transform.Find("Langs").GetComponent<Dropdown>();
        // Making page 2 current should move the language dropdown to that page's saved language,
        // index 1.
        slider.SetCurrentPage(2);
        Assert.Equal(1, langs.value);

        // The museum-guide slider: a horizontal screen with its banner on in the interface elements.
        const string G = M + "BannerSliderMuseumGid/";
        // A horizontal screen with the museum-guide banner switched on hides the ordinary slider.
        Do("click ~EditorMenu/HorizontalButton", "click ~EditorMenu/InterfaceElementsButton",
            "click ~InterfaceElements/BannerMuseumGidToggle", "click ~InterfaceElements/SaveButton");
        Assert.False(slider.gameObject.activeSelf);
        // One page is added to the museum-guide slider, given library picture 2, and set to
        // language 1.
        Do("click " + G + "Pagination/AddPage", "click " + G + "Page 1/BannerButton", Library(2), Apply, "select " + G + "Pagination/Langs 1");
        // The slider key now holds only the museum-guide page; the two earlier pages are not in
        // it.
        Assert.Equal("[{\"name\":\"library2.png\",\"lang\":\"English\"}]", Save()["slider"]["banners"].ToString(None));
        Reopen();
        // Re-fetched because the earlier slider reference belongs to the closed scene.
        var museum = home.transform.Find("BannerSliderMuseumGid").GetComponent<PagedRect>();
        Assert.True(museum.gameObject.activeSelf);
        Assert.Equal("English", museum.Pages.Single().GetComponentInChildren<BannerButton>(true).lang);
    }

    [Fact]
    public void LogoBackgroundAndMapPicturesComeFromAFileTheLibraryOrASiteAddress()
    {
        Open();
        // The custom logo goes through its own dialog handler. The save later reports it under
        // logoCustom with loaded true.
        DialogResult("FileDialogResultLogoCustom", "logo.png");
        Do("click @Background/ChooseButton");
        // The site-address option is offered for the background only; the logo chooser below hides
        // it.
        Assert.True(Chooser.noImage.transform.Find("SiteAsBg").gameObject.activeSelf);
        Chooser.FileChosen(Png("bg.png"));
        // Choosing a file hides the chooser's no-image panel.
        Assert.False(Chooser.noImage.activeSelf);
        // After the file is applied, the chooser is reopened and given a site address. The texture
        // stays the file's (bg- prefix), while the address is saved separately under background
        // url.
        Do(Apply, "click @Background/ChooseButton", "type " + W + "NoImage/SiteAsBg/SiteAsBgInputField https://museum.example", Apply);
        Assert.StartsWith("bg-", Name(home.background));
        Do("click @LogoButton");
        Assert.False(Chooser.noImage.transform.Find("SiteAsBg").gameObject.activeSelf);
        Do(Library(2), Apply, "click ~EditContent/DynamicMap/ChooseMapButton", Library(1), Apply);
        // A chosen logo marks logoLoaded, turns the button white, and hides its first child.
        Assert.Equal((true, Color.white, false), (home.logoLoaded, home.logoButton.color, home.logoButton.transform.GetChild(0).gameObject.activeSelf));
        var saved = Save();
        Assert.Equal("https://museum.example", (string)saved["background"]["url"]);
        Assert.Equal(("library2.png", "library1.png", true), ((string)saved["logo"]["name"], (string)saved["DynamicMap"]["map"], (bool)saved["logoCustom"]["loaded"]));

        Reopen();
        var map = edit.DynamicMap.GetComponent<MapSettings>().background;
        // Waits for all four pictures to load. The background is compared with LightTheme.png so
        // that the theme's default picture does not count as loaded.
        Assert.True(w.Until(() => home.logoCustomButton.texture && home.background.texture.name != "LightTheme.png" && home.logoButton.texture && map.texture));
        Assert.Equal(new[] { (string)saved["logoCustom"]["name"], (string)saved["background"]["name"], "library2.png", "library1.png" },
            new[] { Name(home.logoCustomButton), Name(home.background), Name(home.logoButton), Name(map) });
        // The stored site address is put back in the chooser's input field on load.
        Assert.Equal("https://museum.example", Chooser.noImage.GetComponentInChildren<InputField>(true).text);
    }

    [Fact]
    public void WidgetSettingsAreSavedAndShownAgainOnReopening()
    {
        Open();
        // Fills the ticker, date, time, weather and currency windows in turn. Currency is only
        // switched on and then closed, not saved through a button.
        Do("click @DateTimeTicker/Ticker", "type ~TickerSettings/Text Добро пожаловать", "type ~TickerSettings/EngText Welcome",
            "select ~TickerSettings/Speed 40", "click ~TickerSettings/SaveButton",
            "click @DateTimeTicker/Date", "click ~DateSettings/OnButton", "select ~DateSettings/Format 2", "click ~DateSettings/SaveButton",
            "click @DateTimeTicker/Time", "click ~TimeSettings/OnButton", "select ~TimeSettings/UTC 5", "click ~TimeSettings/SaveButton",
            "click @CurrencyWeather/Weather", "click ~WeatherSettings/OnButton", "type ~WeatherSettings/City Казань",
            "type ~WeatherSettings/EngCity Kazan", "type ~WeatherSettings/CityId 551487", "click ~WeatherSettings/SaveButton",
            "click @CurrencyWeather/Currency", "click ~CurrencySettings/OnButton", "click ~CurrencySettings/CloseButton");
        var saved = Save();
        // The ticker object also holds the weather city fields. The speed is written as the float
        // 40.0 and the city id as a string.
        Assert.Equal("{\"text\":\"Добро пожаловать\",\"eng_text\":\"Welcome\",\"speed\":40.0,\"city\":\"Казань\",\"engCity\":\"Kazan\",\"cityId\":\"551487\"}",
            saved["ticker"].ToString(None));
        // The format dropdown is saved as its format string, not as index 2. The UTC dropdown at
        // index 5 is saved as 7, and reopening sets the dropdown back to 5.
        Assert.Equal("{\"date\":{\"enable\":true,\"FormatDate\":\"dddd, dd MMMM\"},\"time\":{\"enable\":true,\"UTCTime\":7}}", saved["datetime"].ToString(None));
        // Currency is saved as enabled even though its window was left through CloseButton.
        Assert.True((bool)saved["currency"]["enable"] && (bool)saved["weather"]["enable"]);

        Reopen();
        // Opening the two windows shows the fields the assertions below read.
        Do("click @DateTimeTicker/Ticker", "click @CurrencyWeather/Weather");
        Assert.Equal(("Добро пожаловать", "Welcome", 40f), (edit.tickerSettings.tickerText.text, edit.tickerSettings.tickerEngText.text, edit.tickerSettings.slider.value));
        Assert.Equal(("Казань", "Kazan", "551487"), (edit.weatherSettings.cityText.text, edit.weatherSettings.cityEngText.text, edit.weatherSettings.cityIdText.text));
        Assert.Equal((true, 2, true, 5, true, true), (edit.dateSettings.isOn, edit.dateSettings.dropdown.value, edit.timeSettings.isOn, edit.timeSettings.dropdown.value,
            edit.currencySettings.isOn, edit.weatherSettings.isOn));
        // Turning the date off shows the WidgetDisable cover and saves enable as false.
        Do("click @DateTimeTicker/Date", "click ~DateSettings/OffButton");
        Assert.True(edit.dateSettings.transform.Find("WidgetDisable").gameObject.activeSelf);
        Assert.False((bool)Save()["datetime"]["date"]["enable"]);
    }

    [Fact]
    public void AccessibilityPanelSettingsPositionWidthAndSchemesAreSavedAndLoaded()
    {
        Open();
        var medium = home.availableMedium.GetComponent<AvailableMedium>();
        // Dragging the resizer by 100 leaves sizeDelta.x at -380, while the save records the width
        // as the string "380".
        Do("drag @AvailableMedium/Resizer 100 0");
        Assert.Equal(-380, home.availableMedium.sizeDelta.x);
        // Turns three modules on, enables free positioning, sets icon size 1.5, and drags the
        // panel to (-100, 200). It then fills the MGN and loupe windows, adds two color schemes,
        // and selects the second one, ToggleNew(Clone)[1].
        Do("click @AvailableMedium", "click %MGNToggle", "click %ZoomToggle", "click %SpeakToggle",
            "click %FreePositionToggle", "select %IconSize 1.5", "drag @AvailableMedium -100 200",
            "click %MGNButton", "type %MGN/ScrollbarWidth 30", "type %MGN/ContentHeight 90", "click %MGN/SaveButton",
            "click %LoupeButton", "type %Loupe/Width 400", "type %Loupe/Height 300", "select %Loupe/FactorSlider 3", "click %Loupe/SaveButton",
            "click %ColorSchemesButton", "click %ColorSchemes/AddButton", "click %ColorSchemes/AddButton",
            "click %ColorSchemes/Schemes/ToggleNew(Clone)[1]");
        var schemes = medium.availableMediumSettings.ColorSchemes;
        // The pickers are set directly. Saving the schemes stores red and blue for the selected
        // scheme and white for the other.
        schemes.bgPicker.color = Color.red;
        schemes.fgPicker.color = Color.blue;
        Do("click %ColorSchemes/SaveButton", "click %SaveButton");
        // Icon size 1.5 scales the MGN icon on x and y and leaves z at 1.
        Assert.Equal(new Vector3(1.5f, 1.5f, 1), medium.MGN.Find("Icon").localScale);
        Assert.Equal((false, true), (medium.help.gameObject.activeSelf, medium.speak.gameObject.activeSelf));
        var saved = (JObject)Save()["availableMedium"];
        // An exact string, so key order matters. The width and iconScale values are strings, while
        // positions, sizes and the factor are numbers.
        Assert.Equal("{\"isMGNEnable\":true,\"isZoomEnable\":true,\"isMonohrEnable\":false,\"isEarEnable\":false,\"isHelpEnable\":false,\"isLangEnable\":false,\"isSpeakEnable\":true,"
            + "\"ColorSchemes\":{\"bgColors\":[\"#FFFFFF\",\"#FF0000\"],\"fgColors\":[\"#FFFFFF\",\"#0000FF\"]},\"MGN\":{\"scrollbarWidth\":30,\"contentHeightPercent\":90},"
            + "\"Loupe\":{\"loupeWidth\":400,\"loupeHeight\":300,\"loupeFactor\":3},\"freePosition\":true,\"xPosition\":-100,\"yPosition\":200,\"width\":\"380\",\"iconScale\":\"1.5\",\"oldOrientation\":\"Vertical\"}",
            saved.ToString(None));

        Reopen();
        medium = home.availableMedium.GetComponent<AvailableMedium>();
        // All but the width, which the modules set again on a saved layout (see the orientation test).
        var loaded = JObject.Parse(medium.SaveJson().ToString());
        saved.Remove("width");
        loaded.Remove("width");
        Assert.Equal(saved.ToString(None), loaded.ToString(None));
        Assert.Equal(new Vector3(1.5f, 1.5f, 1), medium.MGN.Find("Icon").localScale);
    }

    [Fact]
    public void SchemesStayBetweenOneAndSixDefaultsFillEmptyFieldsAndALoadReplacesTheSchemes()
    {
        Open();
        var medium = home.availableMedium.GetComponent<AvailableMedium>();
        var settings = medium.availableMediumSettings;
        var schemes = settings.ColorSchemes;
        // Defaults before any edit: MGN 20 and 85, loupe 360 by 360 with factor 2, and no color
        // schemes.
        Assert.Equal("{\"scrollbarWidth\":20,\"contentHeightPercent\":85}", settings.MGN.SaveJson().ToString());
        Assert.Equal("{\"loupeWidth\":360,\"loupeHeight\":360,\"loupeFactor\":2}", settings.Loupe.SaveJson().ToString());
        Assert.Empty(schemes.bgColors);

        Do("click @AvailableMedium", "click %ColorSchemesButton");
        // Seven adds against a limit of six, so the last click is refused and AddButton is
        // disabled.
        for (int i = 0; i < 7; i++) Do("click %ColorSchemes/AddButton");
        (int, bool, bool) Limits() => (schemes.colorSchemesGroup.GetComponentsInChildren<Toggle>().Length, schemes.AddButton.interactable, schemes.DeleteButton.interactable);
        Assert.Equal((6, false, true), Limits());
        // Each round selects the first remaining scheme and deletes it. Six rounds leave one
        // scheme, and DeleteButton is disabled so that one cannot be removed.
        for (int i = 0; i < 6; i++) Do("click %ColorSchemes/Schemes/ToggleNew(Clone)", "click %ColorSchemes/DeleteButton");
        Assert.Equal((1, true, false), Limits());
        Do("click %ColorSchemes/SaveButton");

        // Empty fields: the MGN defaults; a loupe height alone sets both sides; nothing at all gives 360.
        Do("click %MGNButton", "type %MGN/ScrollbarWidth ", "type %MGN/ContentHeight ", "click %MGN/SaveButton",
            "click %LoupeButton", "type %Loupe/Width ", "type %Loupe/Height 250", "click %Loupe/SaveButton");
        // Empty MGN fields fall back to the defaults.
        Assert.Equal("{\"scrollbarWidth\":20,\"contentHeightPercent\":85}", settings.MGN.SaveJson().ToString());
        // With only the height given as 250, the loupe takes 250 for both sides.
        Assert.Equal("{\"loupeWidth\":250,\"loupeHeight\":250,\"loupeFactor\":2}", settings.Loupe.SaveJson().ToString());
        Do("click %LoupeButton", "type %Loupe/Width ", "type %Loupe/Height ", "click %Loupe/SaveButton");
        // With both sides empty, the loupe falls back to 360.
        Assert.Equal("{\"loupeWidth\":360,\"loupeHeight\":360,\"loupeFactor\":2}", settings.Loupe.SaveJson().ToString());

        // A layout loaded again (as Cancel renders it) replaces the schemes instead of adding to them.
        var json = medium.SaveJson();
        // Loading the same JSON twice must leave one scheme; adding to the list instead would give
        // two.
        medium.LoadJson(json);
        medium.LoadJson(json);
        Assert.Single(schemes.bgColors);
    }

    [Fact]
    public void MapTerminalsDescriptionsAndRoutesAreSavedAndRebuiltOnReopening()
    {
        Open();
        const string D = C + "EditContent/DynamicMap/";
        var map = edit.DynamicMap.GetComponent<MapSettings>().background;
        // Fixes the map picture's size before editing; the save records it as w and h, and
        // reopening restores it.
        map.rectTransform.sizeDelta = new Vector2(800, 600);
        // Each drag on the map adds a terminal at the drag offset, and the typed description goes
        // to the terminal just added. The third terminal gets no description, so its point has no
        // Description key.
        Do("click " + D + "ChooseMapButton", Library(1), Apply,
            "drag " + D + "Map -200 100", "type " + D + "Description Вход", "drag " + D + "Map 300 -150", "type " + D + "Description Касса", "drag " + D + "Map 0 -250");
        // Lets a frame pass so that the terminals exist before they are clicked.
        w.Frames(1);
        // Clicking a terminal, dragging through (50,50), and clicking the second terminal records
        // one route from the first terminal through that point to the second.
        Do("click " + D + "Map/Terminal(Clone)", "drag " + D + "Map 50 50", "click " + D + "Map/Terminal(Clone)[1]");
        var saved = Save()["DynamicMap"];
        Assert.Equal((800, 600), ((int)saved["w"], (int)saved["h"]));
        string points = "{\"Points\":[{\"x\":-200.0,\"y\":100.0,\"Description\":\"Вход\"},{\"x\":300.0,\"y\":-150.0,\"Description\":\"Касса\"},{\"x\":0.0,\"y\":-250.0}],"
            + "\"Lines\":[[{\"x\":-200.0,\"y\":100.0},{\"x\":50.0,\"y\":50.0},{\"x\":300.0,\"y\":-150.0}]]}";
        Assert.Equal(points, saved["PointTerminals"].ToString(None));

        Reopen();
        map = edit.DynamicMap.GetComponent<MapSettings>().background;
        Assert.Equal(new Vector2(800, 600), map.rectTransform.sizeDelta);
        // Three terminals and two route segments come back, one segment for each leg of the
        // three-point line.
        Assert.Equal(3, map.GetComponentsInChildren<TerminalClick>().Length);
        Assert.Equal(2, map.transform.Find("Route").childCount);
        // SaveMap on the rebuilt map must give the same points and lines as the first save.
        Assert.Equal(points, JObject.Parse(ClickMap.instance.SaveMap().ToString()).ToString(None));

        // The pointer over a terminal marks it for the map; a click there selects it for its description.
        Do("hover " + D + "Map/Terminal(Clone)[1]");
        Assert.True(ClickMap.instance.isTerminal);
        Do("click " + D + "Map/Terminal(Clone)[1]");
        Assert.Equal("Касса", edit.DynamicMap.transform.Find("Description").GetComponent<InputField>().text);
    }

    [Fact]
    public void OrientationsPlaceTheHomePageAndTheMuseumGuideAndBrailleModulesMoveIt()
    {
        Open();
        RectTransform banner = home.bannerButton.rectTransform, info = home.infoScreen, ticker = home.dateTimeTicker, currency = home.currencyWeather,
            background = home.background.rectTransform, medium = home.availableMedium;
        // Each format asks for the modules again: the Braille panel shows when they are applied.
        void Format(string button)
        {
            Do("click ~EditorMenu/" + button);
            Assert.True(w.Until(() => home.tactilePanel.gameObject.activeSelf));
        }
        Format("VerticalButton");
        // Vertical worked example: the banner is 329 high, so the ticker starts at -329, and 649 +
        // 431 fills the 1080 width.
        Assert.Equal(("0,0 1080x329", "0,-329 649x82", "649,-329 431x82"), (Place(banner), Place(ticker), Place(currency)));
        Assert.Equal(("0,289 1080x289", "0,-926 1080x1030", "0,100 1080x189"), (Place(info), Place(background), Place(medium)));
        // inset is 411, the banner's 329 plus the ticker's 82, and size equals the background's
        // height of 1030.
        Assert.Equal((411f, 1030f), (home.inset, home.size));

        Format("HorizontalButton");
        // Horizontal worked example: the banner is 463 high and the currency strip 36, so the
        // ticker sits at -499 = -(463 + 36).
        Assert.Equal(("0,0 532x463", "0,-499 532x64", "0,-463 532x36"), (Place(banner), Place(ticker), Place(currency)));
        // The background starts at x = 532, the left column's width, and spans 1920 - 532 = 1388.
        // The panel's x of 266 is half of 532.
        Assert.Equal(("0,100 532x417", "532,0 1388x891", "266,100 1388x189"), (Place(info), Place(background), Place(medium)));
        Assert.Equal(("0,0 532x418", false), (Place(home.logoCustomButton.rectTransform), home.transform.Find("BannerSlider").gameObject.activeSelf));

        Format("Horizontal54Button");
        // On 5:4, 649 + 631 fills the 1280 width, and the banner and info screen are hidden.
        Assert.Equal(("0,0 649x82", "649,0 631x82", "0,-80 1280x756", "0,100 -336x189"), (Place(ticker), Place(currency), Place(background), Place(medium)));
        Assert.Equal((false, false), (banner.gameObject.activeSelf, info.gameObject.activeSelf));
        Format("HorizontalButton");
        // Saves in horizontal format so that the reopen below loads that layout with the
        // museum-guide module on.
        Save();

        // The museum-guide kiosk with the Braille panel: fixed places, the panel's tools locked.
        string modules = Path.Combine(w.ServerDir, "modules.json");
        // Flips the flag by plain text replacement, so this only works while modules.json contains
        // that exact spacing.
        File.WriteAllText(modules, File.ReadAllText(modules).Replace("\"museumGID\": false", "\"museumGID\": true"));
        Reopen();
        Assert.True(w.Until(() => home.tactilePanel.gameObject.activeSelf));
        Assert.Equal(("0,289 532x228", "-694,100 532x189", "532,0 1388x1080"), (Place(home.infoScreen), Place(home.availableMedium), Place(home.background.rectTransform)));
        var settings = home.availableMedium.GetComponent<AvailableMedium>().availableMediumSettings;
        // The museum-guide kiosk forces zoom on and MGN off, and locks the MGN toggle.
        Assert.Equal((true, false, false), (settings.ZoomToggle.isOn, settings.MGNToggle.isOn, settings.MGNToggle.interactable));
        Assert.False(home.infoScreen.Find("Horizontal/Logo").gameObject.activeSelf);
    }
}
