using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using System.Text.RegularExpressions;
using System;
using System.Linq;
using System.IO;
using System.Globalization;
using System.Threading;
using System.Runtime.InteropServices;
using PygmyMonkey.FileBrowser;
using Newtonsoft.Json;
using UnityEngine.SceneManagement;

public class EditContent : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    /// <summary>
    /// Upper-cased key taken from MediaControlManager in Start. It is sent with every DataTransfer
    /// layout call and compared with fixed key strings in the button and page sizing code, so its
    /// value decides which sizing variant is built.
    /// </summary>
    public string KEY;
    /// <summary>
    /// Folder for cached images, PDFs and audio, set in Start to a "cache" subfolder of
    /// Application.persistentDataPath. Every cache read or write combines a name with it and
    /// rejects the result through IsInCacheDir when it falls outside.
    /// </summary>
    public string cacheDir;
    /// <summary>
    /// RectTransform of this object. It is not serialized, so it is set only in Awake. ZoomIn and
    /// ZoomOut move its pivot and position, Update adds mouse drag to its anchoredPosition, and the
    /// orientation methods set its size.
    /// </summary>
    [NonSerialized]
    public RectTransform trans;
    /// <summary>
    /// Page components in creation order. Index 0 is the main page, which ActivatePage and
    /// ActivatePageItem show under every other page; the serializers skip it and write their own
    /// empty main-page entry. CreateNewPage returns indexes into this list, not menu-item indexes.
    /// </summary>
    public List<Page> pages = new List<Page>();
    /// <summary>
    /// Main-menu buttons in creation order, for both the Button and the Tile view. The row code in
    /// createMainMenuButton, createModernMainMenuButton and the delete methods chooses rows and
    /// padding from this Count, so it has to match the buttons actually placed under mainButtons or
    /// modernMainButtons.
    /// </summary>
    public List<MainMenuBotton> iconMainButtons = new List<MainMenuBotton>();
    /// <summary>
    /// Set in Awake. The static zoom and cursor methods read every field through it, so they work
    /// only after some EditContent has woken up.
    /// </summary>
    public static EditContent instance;
    /// <summary>
    /// Snapshots appended by AddOperation as compact JSON strings. The parameterless
    /// CancelOperation restores element 0, the first one recorded.
    /// </summary>
    public List<OperationsSave> Operations = new List<OperationsSave>();

    /// <summary>
    /// Holds the Paginator whose pageItems are the menu entries for pages and sub-pages. Link
    /// indexes in saved JSON are positions in that list.
    /// </summary>
    public GameObject pageMenu;
    public GameObject upMenu;

    public GameObject textEditToolbar;
    public GameObject imageManager;

    public GameObject buttonEditMenu;
    public GameObject containerEditMenu;

    public GameObject statusWindow;

    public GameObject pdfView;
    public GameObject pdfLink;
    public GameObject pdfEditPanel;

    /// <summary>
    /// Prefab for InteractiveSchelude entries in renderElement. Rebuilding such an entry also hides
    /// m_panelChooseScheludeType.
    /// </summary>
    public GameObject m_prefInteractiveScheludeElement;
    public GameObject m_panelChooseScheludeType;
    public UIInteractiveScheludeEditing m_UIInteractiveScheludeEditing;

    public GameObject m_prefCanteenMenuElement;
    public GameObject m_UIICanteenMenuEditing;
    public UICanteenMenuEditing m_UICanteenMenuEditing;

    /// <summary>
    /// Prefab for 3D model elements, cloned by renderElement and, through createElement, by
    /// Open3dModel.
    /// </summary>
    public GameObject ui3dModel;
    public ModelsContainer modelsContainer;

    public GameObject uiPageVideoElement;
    public UIPageVideoElementEditing uiPageVideoElementEditing;

    public GameObject uiPageAudioElement;

    public GameObject uiPageVideoFeedback;
    public UIPageVideoFeedbackEditing uiPageVideoFeedbackEditing;

    public AttachPage attachPage;

    /// <summary>
    /// Page prefab. CreateNewPage clones it, so the sizes that OnInterfaceElementsChanged writes to
    /// it carry over to pages created afterwards; its Page container is also the reference for
    /// every page's container size and position.
    /// </summary>
    public GameObject pageOne;
    /// <summary>
    /// Element prefabs that renderElement clones by the saved type string: text, image, button,
    /// container content, widget and table.
    /// </summary>
    public GameObject textBox;
    public GameObject imageBox;
    public GameObject buttonBox;
    public GameObject containerBox;
    public GameObject widgetBox;
    public GameObject tableBox;

    /// <summary>
    /// Overlay shown while a page other than the main page is active. Its child "Image" holds
    /// NarrowMarginToggle and TemplatePageToggle, which the serializers and render find by those
    /// names.
    /// </summary>
    public GameObject pageMask;

    /// <summary>
    /// Prefabs for the feedback form parts; renderElement picks one by the saved type
    /// (FeedContactData, FeedComment, FeedName, FeedRating, FeedCategory or FeedBtnPlus).
    /// </summary>
    public GameObject FeedContactData;
    public GameObject FeedComment;
    public GameObject FeedName;
    public GameObject FeedRating;
    public GameObject FeedCategory;
    public GameObject FeedPlusBtn;

    public UIMark markBox;

    public GameObject teachersBox;

    public GameObject newsBox;

    /// <summary>
    /// Current screen layout, written by Horizontal, Horizontal54 and Vertical and saved as its
    /// enum name. OnInterfaceElementsChanged and the teachers case of renderElement branch on it.
    /// </summary>
    public Orientation orientation;
    /// <summary>
    /// Theme currently applied. SetColorTheme and SetCustomTheme do nothing when handed this same
    /// object, and its name is what the JSON stores.
    /// </summary>
    public ColorTheme colorTheme;

    public MainPageSettings mainPageSettings;
    /// <summary>
    /// Holds the main-button view type (Button or Tile) and the icon list; icons[0] is the fallback
    /// icon wherever a saved or copied icon is missing.
    /// </summary>
    public AddMainButton addButtonWindow;

    /// <summary>
    /// Cloned into rows under mainButtons for the Button view. modernButtonBox is cloned into rows
    /// under modernMainButtons for the Tile view, and that container is switched on only while Tile
    /// view is in use.
    /// </summary>
    public GameObject iconButtonBox;
    public GameObject mainButtons;

    public GameObject modernButtonBox;
    public GameObject modernMainButtons;

    /// <summary>
    /// Widget settings read by the serializers and restored by render. The date and time dropdown
    /// indexes map into their value arrays, which is what gets saved.
    /// </summary>
    public TickerSettings tickerSettings;
    public DateSettings dateSettings;
    public TimeSettings timeSettings;
    public CurrencySettings currencySettings;
    public WeatherSettings weatherSettings;

    /// <summary>
    /// Prefab passed to Page.AddLeftMenuButton when render rebuilds the sub-pages of a left-menu
    /// page.
    /// </summary>
    public GameObject leftMenuButton;

    /// <summary>
    /// Turned on when the pointer enters this object and off when it leaves; Update reacts to the
    /// mouse wheel only while it is on.
    /// </summary>
    public bool ZoomOn { get; set; }

    public UIMaskWindow UIMaskWindow;

    /// <summary>
    /// Mouse position from the previous frame of a drag. It is reset on each left or middle press
    /// so the first delta is measured from the press point.
    /// </summary>
    private Vector3 lastPos;
    /// <summary>
    /// Cursor images for the hand, zoom-in and zoom-out tools. SetCursor places their hotspot 16
    /// pixels right of and below the top-left corner.
    /// </summary>
    public Texture2D handCursor;
    public Texture2D zoomInCursor;
    public Texture2D zoomOutCursor;

    // For HistoryView
    [Header("HistoryView")]
    public ScrollRect viewHistory;  // ScrollView
    /// <summary>
    /// Parent of the history buttons that ViewHistory builds; its height is set from the entry
    /// count.
    /// </summary>
    public RectTransform viewHistoryContent;    // Content panel
    /// <summary>
    /// Template cloned once per history entry; its height decides where the first button sits.
    /// </summary>
    public RectTransform ButtonViewHistory;

    // For Dynamic Map
    [Header("Dynamic Map")]
    public GameObject DynamicMap;

    /// <summary>
    /// Tool chosen for the canvas. hand pans on drag, zoomIn and zoomOut zoom on click, and arrow
    /// does neither.
    /// </summary>
    public enum MouseState
    {
        arrow,
        hand,
        zoomIn,
        zoomOut,
    }
    /// <summary>
    /// Static, so one tool state is shared by every EditContent. It starts at arrow.
    /// </summary>
    public static MouseState currState = MouseState.arrow;

    /// <summary>
    /// Only stores the tool; the cursor changes when SetCursor runs.
    /// </summary>
    public static void SetState(MouseState state)
    {
        currState = state;
    }

    /// <summary>
    /// Toggle handler. A call with false is ignored, so only the toggle being switched on changes
    /// the tool, and switching a toggle off never resets it.
    /// </summary>
    public void SetArrowState(bool isOn)
    {
        if (isOn)
            SetState(MouseState.arrow);
    }

    public void SetHandState(bool isOn)
    {
        if (isOn)
            SetState(MouseState.hand);
    }

    public void SetZoomInState(bool isOn)
    {
        if (isOn)
            SetState(MouseState.zoomIn);
    }

    public void SetZoomOutState(bool isOn)
    {
        if (isOn)
            SetState(MouseState.zoomOut);
    }

    /// <summary>
    /// Shows the cursor for the current tool. For arrow nothing is set, so whatever cursor was set
    /// last stays until OnPointerExit restores the system default.
    /// </summary>
    public static void SetCursor()
    {
        switch (currState)
        {
            case MouseState.hand:
                Cursor.SetCursor(instance.handCursor, new Vector2(16f, 16f), CursorMode.Auto);
                break;
            case MouseState.zoomIn:
                Cursor.SetCursor(instance.zoomInCursor, new Vector2(16f, 16f), CursorMode.Auto);
                break;
            case MouseState.zoomOut:
                Cursor.SetCursor(instance.zoomOutCursor, new Vector2(16f, 16f), CursorMode.Auto);
                break;
            case MouseState.arrow:
                break;
        }
    }

    /// <summary>
    /// Zooms in by 0.15 around the mouse point. The pivot moves to the point under the cursor and
    /// the position is shifted to match, so the content under the cursor stays in place while
    /// localScale grows. No upper limit is applied.
    /// </summary>
    public static void ZoomIn()
    {
        // Mouse position in this object's local space, which is measured from the current pivot.
        Vector2 localMousePosition = instance.transform.InverseTransformPoint(Input.mousePosition);
        Vector2 oldPivot = instance.trans.pivot;
        // New pivot as a 0..1 fraction of the rect. Example: width 1000, pivot.x 0.5 and local
        // mouse x 100 give (100 + 500) / 1000 = 0.6.
        instance.trans.pivot = new Vector2((localMousePosition.x + instance.trans.rect.width * instance.trans.pivot.x) / instance.trans.rect.width,
                    (localMousePosition.y + instance.trans.rect.height * instance.trans.pivot.y) / instance.trans.rect.height);
        // Changing the pivot alone would move the drawn rect, so position is shifted back by the
        // pivot change in world units. Continuing the example at scale 1, that is (0.6 - 0.5) *
        // 1000 * 1 = 100 units to the right.
        instance.trans.position = instance.trans.position + new Vector3((instance.trans.pivot.x - oldPivot.x) * instance.trans.rect.width * instance.trans.localScale.x,
                                                (instance.trans.pivot.y - oldPivot.y) * instance.trans.rect.height * instance.trans.localScale.y);
        instance.transform.localScale += new Vector3(0.15f, 0.15f, 0.15f);
    }

    /// <summary>
    /// Same pivot handling as ZoomIn, with a lower bound. Starting at scale 1 the steps go 0.85,
    /// 0.7, 0.55, 0.4, 0.25 and then 0.1. At 0.1 the check at the top stops further zooming, so the
    /// smallest reachable scale is one step below 0.2.
    /// </summary>
    public static void ZoomOut()
    {
        if (instance.transform.localScale.x <= 0.2f)
            return;

        Vector2 localMousePosition = instance.transform.InverseTransformPoint(Input.mousePosition);
        Vector2 oldPivot = instance.trans.pivot;
        instance.trans.pivot = new Vector2((localMousePosition.x + instance.trans.rect.width * instance.trans.pivot.x) / instance.trans.rect.width,
                    (localMousePosition.y + instance.trans.rect.height * instance.trans.pivot.y) / instance.trans.rect.height);
        instance.trans.position = instance.trans.position + new Vector3((instance.trans.pivot.x - oldPivot.x) * instance.trans.rect.width * instance.trans.localScale.x,
                                                (instance.trans.pivot.y - oldPivot.y) * instance.trans.rect.height * instance.trans.localScale.y);
        instance.transform.localScale -= new Vector3(0.15f, 0.15f, 0.15f);
    }

    /// <summary>
    /// Current zoom, read from the x scale. ZoomIn and ZoomOut change all three axes alike, so x
    /// stands for all of them.
    /// </summary>
    public static float zoomFactor
    {
        get { return instance.transform.localScale.x; }
    }

    /// <summary>
    /// Awake runs before any Start in the scene, so instance and trans are ready for this
    /// component's Start and for other components that use them.
    /// </summary>
    void Awake()
    {
        instance = this;
        trans = transform as RectTransform;
    }

    /// <summary>
    /// Sets the culture and the cache folder, then requests the saved layout for KEY, and
    /// DataTransfer calls render with the JSON. If anything in that request throws, a single blank
    /// main page is built instead, the same one render builds when the JSON has no pages.
    /// </summary>
    void Start()
    {
        // Fixes the thread culture to en-US, so number formatting and parsing on this thread use a
        // dot as the decimal separator whatever the system settings.
        Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

        // cacheDir is assigned before the layout load starts, which builds cache paths.
        cacheDir = Path.Combine(Application.persistentDataPath, "cache");
        Debug.Log("Cache DIR: " + cacheDir);

        // Created on first run; the loaders below and DataTransfer read and write files here.
        if (!Directory.Exists(cacheDir))
        {
            Directory.CreateDirectory(cacheDir);
        }

        try
        {
            // ToUpper makes the comparisons with fixed key strings independent of the case the key
            // was stored in.
            KEY = Singleton<MediaControlManager>.Instance.Key.ToUpper();
            DataTransfer.loadLayout(KEY, render);
        }
        catch (Exception ex)
        {
            Debug.Log(ex.Message);

            // Fallback main page: a free page whose menu entry is labeled ГЛАВНАЯ. Its name field
            // is disabled and every button under the entry is destroyed, so the main page cannot
            // be renamed or removed from the menu.
            CreateNewPage(PageTemplate.Free);
            GameObject item = pageMenu.GetComponent<Paginator>().pageItems[0];
            InputField text = item.GetComponentInChildren<InputField>();
            text.text = "ГЛАВНАЯ";
            text.enabled = false;
            foreach (var delButton in item.GetComponentsInChildren<Button>())
            {
                Destroy(delButton.gameObject);
            }
        }

    }

    public void LoadLayout()
    {
    }

    /// <summary>
    /// Per-frame input: wheel zoom while the pointer is over the canvas, the middle button as a
    /// temporary hand tool, and drag panning.
    /// </summary>
    void Update()
    {
        if (ZoomOn)
        {
            // One zoom step per frame for any wheel movement, whatever its size.
            if (Input.mouseScrollDelta.y > 0f)
                ZoomIn();
            else if (Input.mouseScrollDelta.y < 0f)
                ZoomOut();
        }

        // Recorded on press, so a drag that starts now measures its first delta from the press
        // point instead of the end of an older drag.
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(2))
        {
            lastPos = Input.mousePosition;
        }

        // KeyCode.Mouse2 is the middle button. Holding it switches to the hand tool and releasing
        // it goes back to arrow, even if another tool was chosen before.
        if (Input.GetKeyDown(KeyCode.Mouse2))
        {
            SetHandState(true);
            SetCursor();
        }

        if (Input.GetKeyUp(KeyCode.Mouse2))
        {
            SetArrowState(true);
            SetCursor();
        }

        // Pan: the mouse movement since the last frame, in screen pixels, is added unchanged to
        // anchoredPosition. Left drag pans only with the hand tool chosen; middle drag always
        // pans, because its press sets the hand tool.
        if (Input.GetMouseButton(0) || Input.GetMouseButton(2))
        {
            if (currState == MouseState.hand)
            {
                Vector3 pos = Input.mousePosition - lastPos;
                lastPos = Input.mousePosition;
                trans.anchoredPosition = new Vector2(trans.anchoredPosition.x + pos.x, trans.anchoredPosition.y + pos.y);
            }
        }
    }

    /// <summary>
    /// Asks DataTransfer for the saved versions of this key's layout; ViewHistory receives the
    /// list.
    /// </summary>
    public void History()
    {
        Debug.Log("Start history");
        DataTransfer.loadHistoryLayout(KEY, ViewHistory);
    }

    /// <summary>
    /// Rebuilds the history list with one button per entry, stacked downward, each restoring its
    /// own snapshot through CancelOperation.
    /// </summary>
    public void ViewHistory(List<JSONObject> entries)
    {
        // Delete old views
        foreach (Transform child in viewHistoryContent.transform)
        {
            // Destroy takes effect at the end of the frame, so the old buttons still sit in the
            // content during the rest of this call; they are only removed, never reused.
            Destroy(child.gameObject);
        }

        // Create Views
        float height = (42 * entries.Count) - entries.Count;
        // The content height is 41 units per entry: 5 entries give 42 * 5 - 5 = 205.
        viewHistoryContent.sizeDelta = new Vector2(0, height);

        // The first button sits half the height above the content middle, less its own height and
        // a 5 unit gap; with 205 and a 30 high template that is 102.5 - 35 = 67.5. Each following
        // button is 40 lower.
        float curY = (height / 2) - (ButtonViewHistory.sizeDelta.y + 5);
        foreach (var el in entries)
        {
            GameObject newView = Instantiate(ButtonViewHistory.gameObject);
            newView.transform.SetParent(viewHistoryContent, false);

            // Entries without save_datetime still get a positioned button, but with no label and
            // no click action.
            if (el.HasField("save_datetime"))
            {
                // Text
                newView.GetComponentInChildren<Text>().text = el.GetField("save_datetime").str;

                // Action click
                Button button = newView.GetComponent<Button>();
                // foreach gives each iteration its own el, so every listener restores its own
                // entry. Print(false) turns the entry back into the compact string the restore
                // parses.
                button.onClick.AddListener(() =>
                {
                    CancelOperation(new OperationsSave { save = el.Print(false) });
                });
            }

            // Set Position
            var pos = newView.GetComponent<RectTransform>();
            pos.anchoredPosition = new Vector2(0, curY);
            curY -= 40;
        }
    }

    /// <summary>
    /// Records the current layout as an undo snapshot. The JSON matches saveLayout's for the shared
    /// sections, but it has no CustomThemeData, DynamicMap or logoCustom section and its banner
    /// type is "background"; nothing is sent, the string is only appended to Operations.
    /// </summary>
    public void AddOperation() //метод для сохранения действий
    {
        JSONObject state = new JSONObject(JSONObject.Type.OBJECT);
        state.AddField("orientation", orientation.ToString());
        state.AddField("colorTheme", colorTheme.name);

        // Navigation is written only when points exist. Both lists are serialized with Json.NET
        // and stored as strings inside the JSON, so render has to unescape and deserialize them
        // again.
        if (NavigationDataHolder.ListPoints.Count > 0)
        {
            JSONObject navigation = new JSONObject();
            state.AddField("navigation", navigation);

            string listPointsJson = JsonConvert.SerializeObject(NavigationDataHolder.ListPoints);
            string startPointJson = JsonConvert.SerializeObject(NavigationDataHolder.StartPos);

            listPointsJson = StringUtils.inUtfSequence(listPointsJson);
            startPointJson = StringUtils.inUtfSequence(startPointJson);

            navigation.AddField("listPoints", listPointsJson);
            navigation.AddField("startPoint", startPointJson);
        }

        JSONObject interfaceElements = new JSONObject();
        state.AddField("interfaceElements", interfaceElements);
        // Flags are read from Constructor's interfaceElements; render writes them back and calls
        // UpdateUI.
        interfaceElements.AddField("isBannerEnable", Constructor.instance.interfaceElements.isBannerEnable);
        interfaceElements.AddField("isInfoWidgetsEnable", Constructor.instance.interfaceElements.isInfoWidgetsEnable);
        interfaceElements.AddField("isDeveloperWidgetsEnable", Constructor.instance.interfaceElements.isDeveloperWidgetsEnable);
        interfaceElements.AddField("isAvailableMediumEnable", Constructor.instance.interfaceElements.isAvailableMediumEnable);
        interfaceElements.AddField("isMuseumGidBannerEnable", Constructor.instance.interfaceElements.isMuseumGidBannerEnable);
        interfaceElements.AddField("tactilePanelEnable", mainPageSettings.tactilePanelEnable);


        JSONObject ticker = new JSONObject();
        state.AddField("ticker", ticker);
        ticker.AddField("text", StringUtils.inUtfSequence(tickerSettings.text));
        ticker.AddField("eng_text", StringUtils.inUtfSequence(tickerSettings.engText));
        ticker.AddField("speed", tickerSettings.speed);

        JSONObject datetime = new JSONObject();
        state.AddField("datetime", datetime);
        JSONObject dateObj = new JSONObject();
        dateObj.AddField("enable", dateSettings.isOn);
        // The date format and UTC shift are stored as values, not dropdown indexes. render finds
        // the index again with Array.IndexOf, so reordering the value arrays keeps old saves
        // valid, while a value no longer in the array yields -1.
        dateObj.AddField("FormatDate", dateSettings.dateFormatValues[dateSettings.dropdown.value]);
        datetime.AddField("date", dateObj);
        JSONObject timeObj = new JSONObject();
        timeObj.AddField("enable", timeSettings.isOn);
        timeObj.AddField("UTCTime", timeSettings.shiftUTCValues[timeSettings.dropdown.value]);
        datetime.AddField("time", timeObj);

        JSONObject currency = new JSONObject();
        state.AddField("currency", currency);
        currency.AddField("enable", currencySettings.isOn);

        JSONObject weather = new JSONObject();
        state.AddField("weather", weather);
        weather.AddField("enable", weatherSettings.isOn);
        // The city fields go into the ticker object, not weather; render reads them from ticker as
        // well, so both sides have to change together.
        ticker.AddField("city", StringUtils.inUtfSequence(weatherSettings.city));
        ticker.AddField("engCity", StringUtils.inUtfSequence(weatherSettings.engCity));
        ticker.AddField("cityId", weatherSettings.cityId);

        // AvailableMedium serializes itself, and render hands the same object back to its
        // LoadJson.
        state.AddField("availableMedium", mainPageSettings.availableMedium.GetComponent<AvailableMedium>().SaveJson());

        JSONObject background = new JSONObject();
        state.AddField("background", background);

        // The background entry is written as loaded in every case. Its texture is registered with
        // FileManager.addImage, which fills the image list that the upload step reads.
        background.AddField("loaded", true);
        RectTransform rt = mainPageSettings.background.rectTransform;
        background.AddField("type", "background");
        background.AddField("x", rt.anchoredPosition.x);
        background.AddField("y", rt.anchoredPosition.y);
        background.AddField("w", rt.sizeDelta.x);
        background.AddField("h", rt.sizeDelta.y);
        background.AddField("color_r", mainPageSettings.background.GetComponent<RawImage>().color.r);
        background.AddField("color_g", mainPageSettings.background.GetComponent<RawImage>().color.g);
        background.AddField("color_b", mainPageSettings.background.GetComponent<RawImage>().color.b);
        background.AddField("name", mainPageSettings.background.texture.name);
        FileManager.addImage(mainPageSettings.background.texture);

        // Toggle states are found by child name under pageMask, so renaming those objects affects
        // saving and loading alike.
        background.AddField("narrowMargin", pageMask.transform.Find("Image").Find("NarrowMarginToggle").GetComponent<Toggle>().isOn);
        background.AddField("templatePage", pageMask.transform.Find("Image").Find("TemplatePageToggle").GetComponent<Toggle>().isOn);

        // Text of the site-as-background input, reached through a fixed chain of object names
        // under Constructor.
        string backgroundURL = Constructor.instance.transform.Find("ChooseButtonBackgroundWindow").GetComponent<ChooseLogoDynamic>().noImage.transform.Find("SiteAsBg").Find("SiteAsBgInputField").GetComponent<InputField>().text;
        background.AddField("url", StringUtils.inUtfSequence(backgroundURL));

        JSONObject banner = new JSONObject();
        state.AddField("banner", banner);

        // A banner without a texture is marked as not loaded here, so the saved flag does not
        // claim an image that has no texture.
        if (!mainPageSettings.bannerButton.texture)
        {
            mainPageSettings.bannerLoaded = false;
        }

        banner.AddField("loaded", mainPageSettings.bannerLoaded);
        if (mainPageSettings.bannerLoaded)
        {
            rt = mainPageSettings.bannerButton.rectTransform;
            banner.AddField("type", "background");
            banner.AddField("x", rt.anchoredPosition.x);
            banner.AddField("y", rt.anchoredPosition.y);
            banner.AddField("w", rt.sizeDelta.x);
            banner.AddField("h", rt.sizeDelta.y);
            banner.AddField("name", mainPageSettings.bannerButton.texture.name);
            FileManager.addImage(mainPageSettings.bannerButton.texture);
        }

        // Banners come from BannerSlider when it is active, else from BannerSliderMuseumGid when
        // that is active, else from BannerSlider again; render picks its slider the same way.
        UI.Pagination.PagedRect slider;

        if (mainPageSettings.transform.Find("BannerSlider").gameObject.activeSelf)
        {
            slider = mainPageSettings.transform.Find("BannerSlider").GetComponent<UI.Pagination.PagedRect>();
        }
        else if (mainPageSettings.transform.Find("BannerSliderMuseumGid").gameObject.activeSelf)
        {
            slider = mainPageSettings.transform.Find("BannerSliderMuseumGid").GetComponent<UI.Pagination.PagedRect>();
        }
        else
        {
            slider = mainPageSettings.transform.Find("BannerSlider").GetComponent<UI.Pagination.PagedRect>();
        }

        JSONObject carousel = new JSONObject();
        state.AddField("slider", carousel);

        JSONObject banners = new JSONObject(JSONObject.Type.ARRAY);
        carousel.AddField("banners", banners);

        // Every slider page adds an entry, an empty one when the page has no texture, so render
        // recreates the same number of pages and leaves the empty ones blank.
        foreach (UI.Pagination.Page pag in slider.Pages)
        {
            JSONObject jo = new JSONObject(JSONObject.Type.OBJECT);
            banners.Add(jo);
            RawImage back = pag.transform.Find("BannerButton").GetComponent<RawImage>();
            if (back.texture)
            {
                jo.AddField("name", back.texture.name);
                FileManager.addImage(back.texture);
                jo.AddField("lang", back.GetComponent<BannerButton>().lang);
            }
        }

        JSONObject logo = new JSONObject();
        state.AddField("logo", logo);
        logo.AddField("loaded", mainPageSettings.logoLoaded);

        if (mainPageSettings.logoLoaded)
        {
            rt = mainPageSettings.logoButton.rectTransform;
            logo.AddField("type", "background");
            logo.AddField("x", rt.anchoredPosition.x);
            logo.AddField("y", rt.anchoredPosition.y);
            logo.AddField("w", rt.sizeDelta.x);
            logo.AddField("h", rt.sizeDelta.y);
            logo.AddField("name", mainPageSettings.logoButton.texture.name);
            FileManager.addImage(mainPageSettings.logoButton.texture);
        }

        // The pages array is attached now and filled after the buttons. JSONObject keeps the
        // reference, so the later Adds appear in the output.
        JSONObject pages = new JSONObject(JSONObject.Type.ARRAY);
        state.AddField("pages", pages);

        var menuItems = pageMenu.GetComponent<Paginator>().pageItems;

        JSONObject mainButtons = new JSONObject();
        state.AddField("mainButtons", mainButtons);

        mainButtons.AddField("inset", mainPageSettings.inset);
        mainButtons.AddField("size", mainPageSettings.size);
        mainButtons.AddField("viewType", addButtonWindow.viewType.ToString());

        JSONObject buttons = new JSONObject(JSONObject.Type.ARRAY);
        mainButtons.AddField("buttons", buttons);
        // As in saveLayout: a button in edit mode hides its icon, whose colour is read below.
        CloseAllMenus();
        // Each button becomes one object in the order of iconMainButtons, and render recreates
        // buttons in array order.
        foreach (var mainButton in iconMainButtons)
        {
            JSONObject jo = new JSONObject(JSONObject.Type.OBJECT);
            buttons.Add(jo);

            // A button with no icon image gets an empty icon name. render then falls back to
            // icons[0], and in Button view an empty first icon together with a backgroundColor
            // makes render switch to Tile view.
            if (mainButton.iconImage)
            {
                jo.AddField("icon", mainButton.iconImage.sprite.texture.name);
            }
            else // If icon is null
            {
                jo.AddField("icon", string.Empty);
            }

            jo.AddField("text", StringUtils.inUtfSequence(mainButton.buttonName.text));

            // As in saveLayout: a Tile has no Image, and its RawImage is the background.
            if (addButtonWindow.viewType == MainButtonViewType.Button)
            {
                jo.AddField("color_r", mainButton.GetComponent<Image>().color.r);
                jo.AddField("color_g", mainButton.GetComponent<Image>().color.g);
                jo.AddField("color_b", mainButton.GetComponent<Image>().color.b);
                jo.AddField("color_alpha", mainButton.GetComponent<Image>().color.a);


                jo.AddField("textColor_r", mainButton.GetComponentInChildren<RawImage>().color.r);
                jo.AddField("textColor_g", mainButton.GetComponentInChildren<RawImage>().color.g);
                jo.AddField("textColor_b", mainButton.GetComponentInChildren<RawImage>().color.b);
                jo.AddField("textColor_alpha", mainButton.GetComponentInChildren<RawImage>().color.a);
            }

            // A disabled HorizontalLayoutGroup on the button's row marks a button placed by hand;
            // render restores such buttons through loadButtons.
            if (!mainButton.transform.parent.GetComponent<HorizontalLayoutGroup>().enabled) // CustomPosition
            {
                jo.AddField("CustomPosition", true);
            }
            else
            {
                jo.AddField("CustomPosition", false);
            }

            jo.AddField("x", mainButton.GetComponent<RectTransform>().anchoredPosition.x);
            jo.AddField("y", mainButton.GetComponent<RectTransform>().anchoredPosition.y);
            // The link is the position of the button's page item in the menu list, or -1 when
            // pageLink is not in it; render ignores indexes outside the list.
            jo.AddField("link", menuItems.IndexOf(mainButton.pageLink));

            // url and urlEng are written only when set; render treats a missing value and an empty
            // one the same.
            if (mainButton.url != null)
            {
                jo.AddField("url", mainButton.url);
            }

            if (mainButton.urlEng != null)
            {
                jo.AddField("urlEng", mainButton.urlEng);
            }

            jo.AddField("engText", StringUtils.inUtfSequence(mainButton.engText));

            // Modern
            if (mainButton.GetComponent<MainMenuBotton>().NameBackgroundImage != "")
            {
                jo.AddField("backgroundImage", mainButton.GetComponent<MainMenuBotton>().NameBackgroundImage);
            }

            // The tile background color is stored as #RRGGBB, so its alpha is not saved; render
            // parses it back with ColorUtility.TryParseHtmlString.
            if (addButtonWindow.viewType == MainButtonViewType.Tile) // For View Tile
            {
                RawImage rImage = mainButton.GetComponent<RawImage>();

                if (rImage)
                {
                    if (rImage.texture)
                    {
                        Debug.Log("Save bacground image: " + rImage.texture.name);
                    }

                    jo.AddField("backgroundColor", "#" + ColorUtility.ToHtmlStringRGB(rImage.color));
                }
            }
        }

        // The main page is written as a name with an empty layout, and its contents are not saved
        // here. render still creates a page for this entry, which becomes pages[0].
        JSONObject mainPage = new JSONObject();
        mainPage.AddField("name", "ГЛАВНАЯ");
        JSONObject layout = new JSONObject(JSONObject.Type.ARRAY);
        mainPage.AddField("layout", layout);
        pages.Add(mainPage);

        // Walks pages from index 1 while tracking the matching menu item. A page with left-menu
        // containers owns one menu item per container, so the next page's label sits that many
        // items further on. Example: if page 1 has 3 containers it reads item 1, and page 2 then
        // reads item 4.
        int menuItemId = 1;
        for (int i = 1; i < this.pages.Count; i++)
        {
            string label = menuItems[menuItemId].GetComponentInChildren<InputField>().text;
            label = StringUtils.inUtfSequence(label);
            pages.Add(this.pages[i].serialize(label, menuItems));
            if (this.pages[i].pageLeftMenu.containers.Count > 0)
            {
                menuItemId += this.pages[i].pageLeftMenu.containers.Count;
            }
            else
            {
                menuItemId += 1;
            }
        }

        Dictionary<string, byte[]> uploadImages = new Dictionary<string, byte[]>();
        foreach (var image in FileManager.images)
        {
            if (!FileManager.alreadyLoaded.Contains(image))
            {
                byte[] imageBytes = ((Texture2D)image).EncodeToPNG();
                if (!uploadImages.ContainsKey(image.name))
                {
                    uploadImages.Add(image.name, imageBytes);
                }
                else
                {
                    uploadImages[image.name] = imageBytes;
                }
            }
        }

        // Print(false) gives compact JSON, the form CancelOperation and render parse.
        string json = state.Print(false);
        OperationsSave OperationsSave = new OperationsSave();
        OperationsSave.save = json;
        Operations.Add(OperationsSave);
    }

    /// <summary>
    /// Restores the first recorded snapshot. With an empty Operations list the indexer throws here,
    /// before the overload's try block is reached.
    /// </summary>
    public void CancelOperation()
    {
        CancelOperation(this.Operations[0]);
    }

    /// <summary>
    /// Replaces the pages and main buttons with the given snapshot (a history entry too).
    /// </summary>
    void CancelOperation(OperationsSave OperationsSave)
    {
        // Copies, because deletePage, DeleteMainMenuButton and render all change the live lists
        // while these loops run.
        List<MainMenuBotton> iconMainButtons = new List<MainMenuBotton>(this.iconMainButtons);
        List<GameObject> menuItems = new List<GameObject>(pageMenu.GetComponent<Paginator>().pageItems);

        try
        {
            // Empties FileManager.shouldRender before render queues textures for the rebuilt
            // objects.
            FileManager.shouldRender.Clear();
            var mainButtonsJson = new JSONObject(OperationsSave.save).GetField("mainButtons");
            // Target view type: the snapshot's viewType, Button when that field is missing, or the
            // current type when there is no mainButtons section at all.
            MainButtonViewType viewType = this.addButtonWindow.viewType;
            if (mainButtonsJson != null)
            {
                var viewTypeJson = mainButtonsJson.GetField("viewType");
                if (viewTypeJson != null)
                {
                    // Enum.Parse throws on a name that is not a MainButtonViewType member, and the
                    // catch below ends the restore.
                    viewType = (MainButtonViewType)Enum.Parse(typeof(MainButtonViewType), viewTypeJson.str);
                }
                else
                {
                    viewType = MainButtonViewType.Button;
                }

            }

            // deletePage on a sub-page item destroys every item of the same parent page, so later
            // entries in this copy may already be gone; Unity's == null reports destroyed objects
            // as null.
            foreach (var value in menuItems)
            {
                if (value.gameObject != null)
                {
                    deletePage(value.gameObject);
                }
            }

            // Same view: the new buttons are built first and the old ones deleted afterwards.
            // Different view: the Tile container is switched for the target view and the old
            // buttons are deleted before rendering, while addButtonWindow.viewType still holds the
            // old type that the delete code checks.
            if (addButtonWindow.viewType == viewType)
            {
                render(OperationsSave.save);
                foreach (var value in iconMainButtons)
                {
                    Debug.Log(value);
                    DeleteMainMenuButton(value);
                }
            }
            else
            {
                if (viewType == MainButtonViewType.Button)
                {
                    modernMainButtons.SetActive(false);
                }
                else
                {
                    modernMainButtons.SetActive(true);
                }

                foreach (var value in iconMainButtons)
                {
                    Debug.Log(value);
                    DeleteMainMenuButton(value);
                }
                render(OperationsSave.save);
            }
        }
        catch (Exception e)
        {
            // Any exception is logged and swallowed; the steps done before it are not rolled back.
            Debug.Log("Ti debil");
            Debug.Log(e);
        }
        Debug.Log("CancelOperation");

    }

    /// <summary>
    /// Rebuilds every main button in another view. type 0 flips between Button and Tile, type 1
    /// turns objects tagged ModernButton into Button view, and type 2 turns objects tagged
    /// IconButton into Tile view. The new buttons copy page link, URLs, icon, background color and
    /// background image name from the old ones.
    /// </summary>
    public void ReButton(int type)
    {
        // Copy taken before any deletion. Destroy runs at the end of the frame, so the removed
        // buttons' fields are still readable when the new buttons are built below.
        List<MainMenuBotton> iconMainButtons = new List<MainMenuBotton>(this.iconMainButtons);

        // Button ---> Modern
        if (type == 0)
        {
            if (addButtonWindow.viewType == MainButtonViewType.Button)
            {
                foreach (var value in iconMainButtons)
                {
                    DeleteAllButton(value.GetComponent<MainMenuBotton>());
                }

                // viewType is switched only after the deletions, so DeleteAllButton still removes
                // rows by the old view's rule.
                addButtonWindow.viewType = MainButtonViewType.Tile;
                modernMainButtons.SetActive(true);

                foreach (var value in iconMainButtons)
                {
                    MainMenuBotton tButton = value.GetComponent<MainMenuBotton>();
                    // Tiles start with the first icon, then take the old button's iconImage
                    // reference below.
                    var item = createModernMainMenuButton(addButtonWindow.icons[0], tButton.buttonName.text, tButton.engText);

                    MainMenuBotton iButton = item.GetComponent<MainMenuBotton>();
                    iButton.pageLink = tButton.pageLink;
                    iButton.url = tButton.url;
                    iButton.urlEng = tButton.urlEng;
                    iButton.iconImage = tButton.iconImage;

                    iButton.backgroundButton = tButton.backgroundButton;
                    item.GetComponent<RawImage>().color = tButton.backgroundButton;

                    iButton.NameBackgroundImage = tButton.NameBackgroundImage;
                    // A stored background image name is unescaped and queued for FileManager to
                    // load onto the new tile.
                    string imgName = tButton.NameBackgroundImage != "" ? Regex.Unescape(tButton.NameBackgroundImage) : null;
                    if (imgName != null)
                    {
                        Debug.Log("Read image background: " + imgName);
                        FileManager.addToRender(imgName, item.GetComponent<RawImage>());
                    }
                }
            }
            // Modern --> Button
            else
            {
                foreach (var value in iconMainButtons)
                {
                    DeleteAllButton(value.GetComponent<MainMenuBotton>());
                }

                addButtonWindow.viewType = MainButtonViewType.Button;
                modernMainButtons.SetActive(false);

                foreach (var value in iconMainButtons)
                {
                    MainMenuBotton tButton = value.GetComponent<MainMenuBotton>();

                    GameObject item;
                    // Keeps the old icon where there is one, else falls back to icons[0].
                    if (tButton.iconImage)
                    {
                        item = createMainMenuButton(tButton.iconImage, tButton.buttonName.text, tButton.engText);
                    }
                    else
                    {
                        item = createMainMenuButton(addButtonWindow.icons[0], tButton.buttonName.text, tButton.engText);
                    }

                    MainMenuBotton iButton = item.GetComponent<MainMenuBotton>();
                    iButton.pageLink = tButton.pageLink;
                    iButton.url = tButton.url;
                    iButton.urlEng = tButton.urlEng;

                    if (tButton.iconImage)
                    {
                        iButton.iconImage = tButton.iconImage;
                        iButton.icon.texture = tButton.iconImage.sprite.texture;
                    }

                    // The background color is carried only in the field; the Button view's Image
                    // keeps the theme color set by createMainMenuButton.
                    iButton.backgroundButton = tButton.backgroundButton;

                    iButton.NameBackgroundImage = tButton.NameBackgroundImage;
                }
            }
        }
        // Modern ----> Button
        else if (type == 1)
        {
            // FindGameObjectsWithTag finds only active objects. With none found nothing changes,
            // not even the view type.
            GameObject[] oldButtons = GameObject.FindGameObjectsWithTag("ModernButton");

            if (oldButtons.Length != 0)
            {
                foreach (var item in oldButtons)
                {
                    DeleteMainMenuButton(item.GetComponent<MainMenuBotton>());
                }

                addButtonWindow.viewType = MainButtonViewType.Button;
                foreach (var value in iconMainButtons)
                {
                    MainMenuBotton tButton = value.GetComponent<MainMenuBotton>();

                    GameObject item;
                    if (tButton.iconImage)
                    {
                        item = createMainMenuButton(tButton.iconImage, tButton.buttonName.text, tButton.engText);
                    }
                    else
                    {
                        item = createMainMenuButton(addButtonWindow.icons[0], tButton.buttonName.text, tButton.engText);
                    }

                    MainMenuBotton iButton = item.GetComponent<MainMenuBotton>();
                    iButton.pageLink = tButton.pageLink;
                    iButton.url = tButton.url;
                    iButton.urlEng = tButton.urlEng;

                    if (tButton.iconImage)
                    {
                        iButton.iconImage = tButton.iconImage;
                        iButton.icon.texture = tButton.iconImage.sprite.texture;
                    }

                    iButton.backgroundButton = tButton.backgroundButton;
                    iButton.NameBackgroundImage = tButton.NameBackgroundImage;
                }
                // The Tile container is hidden only after the new Button-view buttons exist.
                modernMainButtons.SetActive(false);
            }
        }

        // IconButton --> Modern
        else if (type == 2)
        {
            // Same as type 1 in the other direction: the tiles are built from the iconMainButtons
            // copy, and the Tile container is shown at the end.
            GameObject[] oldButtons = GameObject.FindGameObjectsWithTag("IconButton");

            if (oldButtons.Length != 0)
            {
                foreach (var item in oldButtons)
                {
                    DeleteMainMenuButton(item.GetComponent<MainMenuBotton>());
                }

                addButtonWindow.viewType = MainButtonViewType.Tile;

                foreach (var value in iconMainButtons)
                {
                    MainMenuBotton tButton = value.GetComponent<MainMenuBotton>();
                    var item = createModernMainMenuButton(addButtonWindow.icons[0], tButton.buttonName.text, tButton.engText);

                    MainMenuBotton iButton = item.GetComponent<MainMenuBotton>();
                    iButton.pageLink = tButton.pageLink;
                    iButton.url = tButton.url;
                    iButton.urlEng = tButton.urlEng;
                    iButton.iconImage = tButton.iconImage;

                    iButton.backgroundButton = tButton.backgroundButton;
                    item.GetComponent<RawImage>().color = tButton.backgroundButton;

                    iButton.NameBackgroundImage = tButton.NameBackgroundImage;
                }

                modernMainButtons.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Entering the canvas turns on wheel zoom and shows the current tool's cursor.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!ZoomOn)
            ZoomOn = true;
        SetCursor();
    }

    /// <summary>
    /// Leaving turns off wheel zoom and restores the system default cursor by passing a null
    /// texture.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        ZoomOn = false;
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
    }

    /// <summary>
    /// A click zooms one step with the zoomIn or zoomOut tool; other tools ignore clicks here.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (currState == MouseState.zoomIn)
        {
            ZoomIn();
            return;
        }

        if (currState == MouseState.zoomOut)
        {
            ZoomOut();
        }
    }

    /// <summary>
    /// Adds a page cloned from pageOne, registers it with the menu, applies the template and
    /// returns its index in pages.
    /// </summary>
    public int CreateNewPage(PageTemplate pageTemplate)
    {
        GameObject item = Instantiate(pageOne);
        item.SetActive(true);
        // worldPositionStays false keeps the prefab's local layout under this canvas.
        item.transform.SetParent(EditContent.instance.transform, false);

        // The first page created is the main page; the prefab's children are destroyed so it
        // starts empty.
        if (pages.Count <= 0)
        {
            foreach (Transform child in item.transform)
            {
                Destroy(child.gameObject);
            }
        }

        Page page = item.GetComponent<Page>();
        pages.Add(page);

        // Index into pages, which ActivatePage(int) later maps to menu items; it differs from the
        // menu index once left-menu pages exist.
        int pageId = pages.Count - 1;
        int menuItemId = 0;
        for (int i = 1; i < pages.Count; i++)
        {
            if (pages[i].pageLeftMenu.containers.Count > 0)
            {
                menuItemId += pages[i].pageLeftMenu.containers.Count;
            }
            else
            {
                menuItemId += 1;
            }
        }
        pageMenu.GetComponent<Paginator>().CreateNewPage(page);

        page.SetTemplate(pageTemplate);

        return pageId;
    }

    public void showShadow()
    {
        pageMask.SetActive(true);
    }

    /// <summary>
    /// Returns the page of the first switched menu item. Sub-page items carry their owning page in
    /// parentPage, which is returned instead; with no switched item the result is null and
    /// createElement stops.
    /// </summary>
    public Page getCurrentPage()
    {
        Paginator paginator = pageMenu.GetComponent<Paginator>();
        foreach (var item in paginator.pageItems)
        {
            SwitchButton button = item.GetComponent<SwitchButton>();
            if (button.switched)
            {
                if (button.parentPage == null)
                {
                    return button.page;
                }
                else
                {
                    return button.parentPage;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Adds a Button-view main button, growing the grid before the button is placed. The count
    /// before adding decides each step: width starts at 312 and gains 314 for a second and a third
    /// column up to 940, new 192 high rows start at counts 2, 6 and 9, and at count 4 the third
    /// button moves into the first row.
    /// </summary>
    public GameObject createMainMenuButton(UnityEngine.UI.Image icon, string name, string engName)
    {
        // Rows are the HorizontalLayoutGroups under mainButtons; the new button goes into the last
        // one.
        HorizontalLayoutGroup[] layout_bars = mainButtons.GetComponentsInChildren<HorizontalLayoutGroup>();
        HorizontalLayoutGroup layout = layout_bars[layout_bars.Length - 1];

        if (iconMainButtons.Count == 0)
        {
            (mainButtons.transform as RectTransform).sizeDelta = new Vector2(312, (mainButtons.transform as RectTransform).sizeDelta.y);
        }

        // New row: the last row is cloned, its cloned buttons destroyed, it is appended, and the
        // grid grows by one row height.
        if (iconMainButtons.Count == 2 || iconMainButtons.Count == 6 || iconMainButtons.Count == 9)
        {
            (mainButtons.transform as RectTransform).sizeDelta += new Vector2(0, 192);

            layout = Instantiate(layout);
            foreach (Transform child in layout.transform)
            {
                Destroy(child.gameObject);
            }
            layout.transform.SetParent(mainButtons.transform, false);
        }

        if (iconMainButtons.Count == 1 || iconMainButtons.Count == 4)
        {
            if ((mainButtons.transform as RectTransform).sizeDelta.x < 940)
            {
                (mainButtons.transform as RectTransform).sizeDelta += new Vector2(314, 0);
            }
        }

        // Moving button 2 up makes the first row three wide, so the fifth button joins button 3 in
        // row two: rows go from [0,1],[2,3] to [0,1,2],[3,4].
        if (iconMainButtons.Count == 4)
        {
            iconMainButtons[2].transform.SetParent(layout_bars[0].transform, false);
        }

        // Padding on the row receiving the button: 157 on each side at counts 2, 4, 7 and 10, 314
        // at 6 and 9, otherwise 0. Example: the third button starts a row in a 626 wide grid, and
        // 157 + 312 + 157 = 626.
        if (iconMainButtons.Count == 2 || iconMainButtons.Count == 4 || iconMainButtons.Count == 7 || iconMainButtons.Count == 10)
        {
            layout.padding = new RectOffset(157, 157, 0, 0);
        }
        else if (iconMainButtons.Count == 6 || iconMainButtons.Count == 9)
        {
            layout.padding = new RectOffset(314, 314, 0, 0);
        }
        else
        {
            layout.padding = new RectOffset(0, 0, 0, 0);
        }

        var butItem = Instantiate(iconButtonBox);
        butItem.GetComponent<Image>().color = colorTheme.mainButtonBgColor;
        butItem.GetComponentInChildren<Text>().text = name;
        butItem.GetComponent<MainMenuBotton>().engText = engName;
        butItem.GetComponentInChildren<Text>().color = colorTheme.mainButtonTextColor;
        butItem.GetComponentInChildren<RawImage>().texture = icon.sprite.texture;
        
        // For every key except two fixed values the icon is tinted with the theme's
        // available-medium background color.
        if (KEY != "CUSTOMER_KEY_1" && KEY != "CUSTOMER_KEY_2")
        {
            butItem.GetComponentInChildren<RawImage>().color = colorTheme.availableMediumBgColor;
        }
        
        // SetNativeSize sizes the icon to its texture.
        butItem.GetComponentInChildren<RawImage>().SetNativeSize();
        // The toggle joins the ToggleGroup above the row, which lets only one main button at a
        // time be switched on.
        butItem.GetComponent<Toggle>().group = layout.GetComponentInParent<ToggleGroup>();
        // SetParent keeps the world position and so rescales the child; the scale is reset to one
        // right after.
        butItem.transform.SetParent(layout.transform);
        butItem.transform.localScale = Vector3.one;
        iconMainButtons.Add(butItem.GetComponent<MainMenuBotton>());

        return butItem;
    }

    /// <summary>
    /// Adds a Tile-view button. Tiles go two per row: at counts 2, 4 and 6 an empty copy of the
    /// last row is appended first, so buttons 0-1, 2-3, 4-5 and 6-7 share rows and any later
    /// buttons join the last row.
    /// </summary>
    public GameObject createModernMainMenuButton(UnityEngine.UI.Image icon, string name, string engName)
    {
        GameObject item = Instantiate(modernButtonBox);
        item.SetActive(true);


        item.GetComponent<MainMenuBotton>().buttonName.text = name;
        item.GetComponent<MainMenuBotton>().engText = engName;

        Debug.Log("Modern create button");

        HorizontalLayoutGroup[] layout_bars = modernMainButtons.GetComponentsInChildren<HorizontalLayoutGroup>();
        HorizontalLayoutGroup layout = layout_bars[layout_bars.Length - 1];

        // The group is taken before a new row may be cloned; both rows share the same parent, so
        // the group is the same.
        item.GetComponent<Toggle>().group = layout.GetComponentInParent<ToggleGroup>();

        int countButton = iconMainButtons.Count;
        switch (countButton)
        {
            case 2:
                layout = Instantiate(layout);
                foreach (Transform child in layout.transform)
                {
                    Destroy(child.gameObject);
                }
                layout.transform.SetParent(modernMainButtons.transform, false);
                break;

            case 4:
                layout = Instantiate(layout);
                foreach (Transform child in layout.transform)
                {
                    Destroy(child.gameObject);
                }
                layout.transform.SetParent(modernMainButtons.transform, false);
                break;

            case 6:
                layout = Instantiate(layout);
                foreach (Transform child in layout.transform)
                {
                    Destroy(child.gameObject);
                }
                layout.transform.SetParent(modernMainButtons.transform, false);
                break;
        }

        item.GetComponentInChildren<Text>().color = Color.white;

        // For one fixed key the label is left-aligned and the first child is moved 159 in from the
        // left edge and made 525 wide.
        if (KEY == "CUSTOMER_KEY_3")
        {
            item.GetComponentInChildren<Text>().alignment = TextAnchor.MiddleLeft;
            (item.transform.GetChild(0) as RectTransform).anchoredPosition = new Vector2(159f, -20f);
            (item.transform.GetChild(0) as RectTransform).SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 159f, 525);
        }

        // SetParent keeps the world position, so localScale is reset right after.
        item.transform.SetParent(layout.transform);
        item.transform.localScale = Vector3.one;
        iconMainButtons.Add(item.GetComponent<MainMenuBotton>());

        return item;
    }

    /// <summary>
    /// Removes a main button, shifts the following buttons one place back through the rows, then
    /// removes an emptied row at the same counts where creation added one. An empty list returns at
    /// once.
    /// </summary>
    public void DeleteMainMenuButton(MainMenuBotton button)
    {
        if (iconMainButtons.Count == 0)
        {
            Debug.Log("no more buttons!");
            return;
        }

        int ind = iconMainButtons.IndexOf(button);
        Transform shiftLayout = button.transform.parent;

        Destroy(button.gameObject);
        iconMainButtons.Remove(button);

        // Each later button moves into the row of the button before it. shiftLayout ends on the
        // row the last moved button left, which is the row that lost a button.
        for (int i = ind; i < iconMainButtons.Count; i++)
        {
            var old_sLayout = iconMainButtons[i].transform.parent;
            iconMainButtons[i].transform.SetParent(shiftLayout);
            shiftLayout = old_sLayout;
        }

        // With four buttons left in Button view, buttons from the deleted position (or the last
        // index, when the last button was deleted) down to index 1 are handed on once more, each
        // into the row held in shiftLayout, while shiftLayout moves to that button's old row.
        if (iconMainButtons.Count == 4 && addButtonWindow.viewType == MainButtonViewType.Button)
        {
            if (ind == iconMainButtons.Count)
            {
                ind -= 1;
            }

            for (int i = ind; i > 0; i--)
            {
                var old_sLayout = iconMainButtons[i].transform.parent;
                iconMainButtons[i].transform.SetParent(shiftLayout);
                shiftLayout = old_sLayout;
            }
        }

        // The row removed below is the one left in shiftLayout.
        HorizontalLayoutGroup hlay = shiftLayout.GetComponent<HorizontalLayoutGroup>();

        if (addButtonWindow.viewType == MainButtonViewType.Button)
        {
            // Counts 2, 6 and 9 are where createMainMenuButton adds a row, so reaching them again
            // removes the row and its 192 height. Example: three buttons in rows [0,1],[2];
            // deleting button 0 pulls button 2 into the first row, leaves 2 buttons, and the
            // emptied second row goes.
            if (iconMainButtons.Count == 2 || iconMainButtons.Count == 6 || iconMainButtons.Count == 9)
            {
                Destroy(hlay.gameObject);
                (mainButtons.transform as RectTransform).sizeDelta -= new Vector2(0, 192);
            }
        }
        else if (addButtonWindow.viewType == MainButtonViewType.Tile)
        {
            // Counts 2, 4 and 6 match the rows createModernMainMenuButton adds.
            if (iconMainButtons.Count == 2 || iconMainButtons.Count == 4 || iconMainButtons.Count == 6)
            {
                Destroy(hlay.gameObject);
            }
        }
    }

    /// <summary>
    /// Same as DeleteMainMenuButton without the four-button rebalance; ReButton uses it when
    /// removing every button before a rebuild.
    /// </summary>
    public void DeleteAllButton(MainMenuBotton button)
    {
        if (iconMainButtons.Count == 0)
        {
            Debug.Log("no more buttons!");
            return;
        }

        int ind = iconMainButtons.IndexOf(button);
        Transform shiftLayout = button.transform.parent;

        Destroy(button.gameObject);
        iconMainButtons.Remove(button);

        for (int i = ind; i < iconMainButtons.Count; i++)
        {
            var old_sLayout = iconMainButtons[i].transform.parent;
            iconMainButtons[i].transform.SetParent(shiftLayout);
            shiftLayout = old_sLayout;
        }
        HorizontalLayoutGroup hlay = shiftLayout.GetComponent<HorizontalLayoutGroup>();

        if (addButtonWindow.viewType == MainButtonViewType.Button)
        {
            if (iconMainButtons.Count == 2 || iconMainButtons.Count == 6 || iconMainButtons.Count == 9)
            {
                Destroy(hlay.gameObject);
                (mainButtons.transform as RectTransform).sizeDelta -= new Vector2(0, 192);
            }
        }
        else if (addButtonWindow.viewType == MainButtonViewType.Tile)
        {
            if (iconMainButtons.Count == 2 || iconMainButtons.Count == 4 || iconMainButtons.Count == 6)
            {
                Destroy(hlay.gameObject);
            }
        }
    }

    /// <summary>
    /// Shows a logo texture untinted (white) and hides the placeholder children of the logo button.
    /// </summary>
    public void setLogo(Texture2D texture)
    {
        mainPageSettings.logoButton.texture = texture;
        mainPageSettings.logoButton.color = Color.white;
        mainPageSettings.logoLoaded = true;

        foreach (Transform child in mainPageSettings.logoButton.transform)
        {
            child.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Only the texture and the flag change. A later SetColorTheme or SetCustomTheme with a
    /// different theme replaces this texture with the theme's background.
    /// </summary>
    public void setBackground(Texture2D texture)
    {
        mainPageSettings.background.texture = texture;
        mainPageSettings.backgroundLoaded = true;
    }

    /// <summary>
    /// Landscape 1920x1080 canvas with a 1388 wide page mask shifted 266 to the right. Banner and
    /// developer widgets are switched on and the template-page toggle is shown; mainPageSettings
    /// lays out its parts, then OnInterfaceElementsChanged resizes the pages.
    /// </summary>
    public void Horizontal()
    {
        orientation = Orientation.Horizontal;

        trans.sizeDelta = new Vector2(1920, 1080);
        (pageMask.transform as RectTransform).anchoredPosition = new Vector2(266, 0);
        (pageMask.transform as RectTransform).sizeDelta = new Vector2(1388, 1080);

        // Both the toggle and the flag are set, for the banner and for developer widgets alike.
        Constructor.instance.interfaceElements.bannerToggle.isOn = true;
        Constructor.instance.interfaceElements.isBannerEnable = true;

        Constructor.instance.interfaceElements.isDeveloperWidgetsEnable = true;
        Constructor.instance.interfaceElements.developerWidgetsToggle.isOn = true;

        pageMask.transform.Find("Image").transform.Find("TemplatePageToggle").gameObject.SetActive(true);

        mainPageSettings.Horizontal();
        OnInterfaceElementsChanged();
    }

    /// <summary>
    /// 1280x1024 canvas with a full-size mask. The template-page toggle is cleared and hidden, and
    /// banner and developer widgets are switched off by flag only, their toggles untouched.
    /// </summary>
    public void Horizontal54()
    {
        orientation = Orientation.Horizontal54;

        trans.sizeDelta = new Vector2(1280, 1024);
        (pageMask.transform as RectTransform).anchoredPosition = new Vector2(0, 0);
        (pageMask.transform as RectTransform).sizeDelta = trans.sizeDelta;

        pageMask.transform.Find("Image").transform.Find("TemplatePageToggle").GetComponent<Toggle>().isOn = false;
        pageMask.transform.Find("Image").transform.Find("TemplatePageToggle").gameObject.SetActive(false);

        Constructor.instance.interfaceElements.isBannerEnable = false;
        Constructor.instance.interfaceElements.isDeveloperWidgetsEnable = false;

        mainPageSettings.Horizontal54();
        OnInterfaceElementsChanged();
    }

    /// <summary>
    /// Portrait 1080x1920 canvas with a full-size mask; the template-page toggle is cleared and
    /// hidden. The interface flags stay as they are.
    /// </summary>
    public void Vertical()
    {
        orientation = Orientation.Vertical;

        trans.sizeDelta = new Vector2(1080, 1920);
        (pageMask.transform as RectTransform).anchoredPosition = new Vector2(0, 0);
        (pageMask.transform as RectTransform).sizeDelta = trans.sizeDelta;

        pageMask.transform.Find("Image").transform.Find("TemplatePageToggle").GetComponent<Toggle>().isOn = false;
        pageMask.transform.Find("Image").transform.Find("TemplatePageToggle").gameObject.SetActive(false);

        mainPageSettings.Vertical();
        OnInterfaceElementsChanged();
    }

    /// <summary>
    /// Resizes pageOne and every page, with their containers and left-menu scroll views, to the
    /// space the orientation and the enabled interface parts leave, then refreshes the module
    /// buttons.
    /// </summary>
    public void OnInterfaceElementsChanged()
    {
        if (orientation == Orientation.Vertical)
        {
            mainPageSettings.UpdateInterfaceElementsVertical();

            RectTransform pageTransform = pageOne.transform as RectTransform;
            pageTransform.anchoredPosition = new Vector2(-40, -411);
            pageTransform.sizeDelta = new Vector2(1000, 1030);
            // SetInsetAndSizeFromParentEdge places the page the inset below the parent's top with
            // height size, replacing the vertical values set just above.
            pageTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, mainPageSettings.inset, mainPageSettings.size);
            (pageMask.transform.Find("Image") as RectTransform).SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top,
                mainPageSettings.inset,
                mainPageSettings.size);

            RectTransform containerTransform = pageOne.GetComponent<Page>().container.GetComponent<RectTransform>();
            Debug.Log("Size Vertical: " + containerTransform.sizeDelta);
            Debug.Log("Position Vertical: " + containerTransform.anchoredPosition);
            containerTransform.anchoredPosition = new Vector2(43, -86);
            containerTransform.sizeDelta = new Vector2(952, 872);
            Vector2 size = containerTransform.sizeDelta;

            // The vertical base container is 952x872, and each hidden part gives its height to the
            // container: banner 329, info widgets 82, developer widgets 290, available medium 189.
            // Example: with the banner and available medium hidden, the height is 872 + 329 + 189
            // = 1390.
            if (!Constructor.instance.interfaceElements.bannerToggle.isOn)
            {
                size.y += 329;
            }

            if (!Constructor.instance.interfaceElements.infoWidgetsToggle.isOn)
            {
                size.y += 82;
            }

            if (!Constructor.instance.interfaceElements.developerWidgetsToggle.isOn)
            {
                size.y += 290;
            }

            if (!Constructor.instance.interfaceElements.availableMediumToggle.isOn)
            {
                size.y += 189;
            }

            containerTransform.sizeDelta = size;

            // Every page copies pageOne's rect, so pages built earlier match the new layout;
            // left-menu pages get 732 wide scroll views of the container's height.
            foreach(Page page in pages)
            {
                (page.transform as RectTransform).sizeDelta = pageTransform.sizeDelta;
                (page.transform as RectTransform).anchoredPosition = pageTransform.anchoredPosition;
                if(page.template == PageTemplate.GridWithLeftMenu)
                {
                    PageLeftMenu pageLeftMen = page.transform.GetComponentInChildren<PageLeftMenu>();
                    pageLeftMen.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                    foreach(UIContainer container in pageLeftMen.containers)
                    {
                        if(container.tag == "ScrollView")
                        {
                            (container.transform as RectTransform).sizeDelta = new Vector2(732, size.y);
                        }
                    }
                }
                if(page.container)
                {
                    (page.container.transform as RectTransform).sizeDelta = size;
                    (page.container.transform as RectTransform).anchoredPosition = containerTransform.anchoredPosition;
                }
            }
        }
        else if (orientation == Orientation.Horizontal)
        {
            // The horizontal page is 1308x891, 189 taller for two fixed keys. The mask image sits
            // 517 above the main-button inset, with 1013 extra height.
            mainPageSettings.UpdateInterfaceElementsHorizontal();


            RectTransform pageTransform = pageOne.transform as RectTransform;
            pageTransform.anchoredPosition = new Vector2(-40, 0);
            pageTransform.sizeDelta = new Vector2(1308, 891);

            if (KEY == "CUSTOMER_KEY_4" || KEY == "CUSTOMER_KEY_5")
                pageTransform.sizeDelta += new Vector2(0, 189);

            (pageMask.transform.Find("Image") as RectTransform).SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top,
                mainPageSettings.inset - 517,
                mainPageSettings.size + 1013);

            RectTransform containerTransform = pageOne.GetComponent<Page>().container.GetComponent<RectTransform>();
            Debug.Log("Size Horizontal: " + containerTransform.sizeDelta);
            Debug.Log("Position Horizontal: " + containerTransform.anchoredPosition);
            containerTransform.anchoredPosition = new Vector2(43, -86);
            containerTransform.sizeDelta = new Vector2(1220, 697);
            Vector2 size = containerTransform.sizeDelta;

            if (KEY == "CUSTOMER_KEY_4" || KEY == "CUSTOMER_KEY_5")
                size += new Vector2(0, 189);

            // The container height is set outright: 910 with the available-medium bar hidden, 697
            // with it shown.
            if (!Constructor.instance.interfaceElements.availableMediumToggle.isOn)
            {
                size.y = 910;
            }
            else
            {
                size.y = 697;
            }

            containerTransform.sizeDelta = size;

            foreach (Page page in pages)
            {
                (page.transform as RectTransform).sizeDelta = pageTransform.sizeDelta;
                (page.transform as RectTransform).anchoredPosition = pageTransform.anchoredPosition;
                // Left-menu scroll views are 992 wide here, and the left menu's own position is
                // not reset in this branch.
                if (page.template == PageTemplate.GridWithLeftMenu)
                {
                    PageLeftMenu pageLeftMen = page.transform.GetComponentInChildren<PageLeftMenu>();
                    foreach (UIContainer container in pageLeftMen.containers)
                    {
                        if (container.tag == "ScrollView")
                        {
                            (container.transform as RectTransform).sizeDelta = new Vector2(992, size.y);
                        }
                    }
                }
                if (page.container)
                {
                    (page.container.transform as RectTransform).sizeDelta = size;
                    (page.container.transform as RectTransform).anchoredPosition = containerTransform.anchoredPosition;
                }
            }
        }
        else if (orientation == Orientation.Horizontal54)
        {
            // Horizontal54 uses fixed sizes: page 1200x753 at (-40, -22), container 1032x626 at
            // (123, -127), scroll views 925 wide. None of them depend on the interface toggles.
            mainPageSettings.UpdateInterfaceElementsHorizontal54();

            RectTransform pageTransform = pageOne.transform as RectTransform;
            pageTransform.anchoredPosition = new Vector2(-40, -22);
            pageTransform.sizeDelta = new Vector2(1200, 753);

            RectTransform containerTransform = pageOne.GetComponent<Page>().container.GetComponent<RectTransform>();
            containerTransform.anchoredPosition = new Vector2(123, -127);
            containerTransform.sizeDelta = new Vector2(1032, 626);
            Vector2 size = containerTransform.sizeDelta;

            size.y = 626;
            
            containerTransform.sizeDelta = size;

            (pageMask.transform.Find("Image") as RectTransform).SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top,
                mainPageSettings.inset - 230,
                mainPageSettings.size + 600);

            foreach (Page page in pages)
            {
                (page.transform as RectTransform).anchoredPosition = pageTransform.anchoredPosition;
                (page.transform as RectTransform).sizeDelta = pageTransform.sizeDelta;
                if (page.template == PageTemplate.GridWithLeftMenu)
                {
                    PageLeftMenu pageLeftMen = page.transform.GetComponentInChildren<PageLeftMenu>();
                    pageLeftMen.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                    foreach (UIContainer container in pageLeftMen.containers)
                    {
                        if (container.tag == "ScrollView")
                        {
                            (container.transform as RectTransform).sizeDelta = new Vector2(925, size.y);      
                        }
                    }
                }
                if (page.container)
                {
                    (page.container.transform as RectTransform).anchoredPosition = containerTransform.anchoredPosition;
                    (page.container.transform as RectTransform).sizeDelta = size;
                }
            }

        }

        // Module buttons are rebuilt for the new sizes in every orientation.
        MainMenu.Instance.LoadModulesButton();
    }

    /// <summary>
    /// Applies a custom theme whose colors come from the JSON's CustomThemeData, a base background
    /// and a text color from which the other colors are derived, then colors the interface as
    /// SetColorTheme does. Handing in the theme already current returns at once, so the stored
    /// colors are not read again.
    /// </summary>
    public void SetCustomTheme(ColorTheme colorTheme, string data)
    {
        if (this.colorTheme == colorTheme)
        {
            return;
        }

        this.colorTheme = colorTheme;


        JSONObject state = new JSONObject(data);

        // ChangeCustomTheme runs before the colors are overwritten from the data.
        colorTheme.ChangeCustomTheme();


        // Only a theme named CustomTheme reads CustomThemeData; each color group is applied only
        // when present.
        if (colorTheme.name == "CustomTheme")
        {
            JSONObject CustomTheme = state.GetField("CustomThemeData");

            if (CustomTheme.HasField("BGColor"))
            {
                // Only red, green and blue change; alpha stays as the theme object has it. The
                // banner is the base plus 0.1 and currency the base plus 0.2, while ticker,
                // available medium, main buttons and working-area text equal the base. Example:
                // base (0.2, 0.3, 0.4) gives banner (0.3, 0.4, 0.5) and currency (0.4, 0.5, 0.6).
                JSONObject ColorData = CustomTheme.GetField("BGColor");

                colorTheme.bannerBgColor.r = ColorData.GetField("color_r").f + 0.1f;
                colorTheme.bannerBgColor.b = ColorData.GetField("color_b").f + 0.1f;
                colorTheme.bannerBgColor.g = ColorData.GetField("color_g").f + 0.1f;

                colorTheme.tickerBgColor.r = ColorData.GetField("color_r").f;
                colorTheme.tickerBgColor.g = ColorData.GetField("color_g").f;
                colorTheme.tickerBgColor.b = ColorData.GetField("color_b").f;

                colorTheme.currencyBgColor.r = ColorData.GetField("color_r").f + 0.2f;
                colorTheme.currencyBgColor.g = ColorData.GetField("color_g").f + 0.2f;
                colorTheme.currencyBgColor.b = ColorData.GetField("color_b").f + 0.2f;

                colorTheme.availableMediumBgColor.r = ColorData.GetField("color_r").f;
                colorTheme.availableMediumBgColor.g = ColorData.GetField("color_g").f;
                colorTheme.availableMediumBgColor.b = ColorData.GetField("color_b").f;

                colorTheme.mainButtonBgColor.r = ColorData.GetField("color_r").f;
                colorTheme.mainButtonBgColor.g = ColorData.GetField("color_g").f;
                colorTheme.mainButtonBgColor.b = ColorData.GetField("color_b").f;

                colorTheme.workingAreaTextColor.r = ColorData.GetField("color_r").f;
                colorTheme.workingAreaTextColor.g = ColorData.GetField("color_g").f;
                colorTheme.workingAreaTextColor.b = ColorData.GetField("color_b").f;
            }

            if (CustomTheme.HasField("TextColor"))
            {
                // The text color is copied to the banner title and suggestion, the ticker text,
                // the available-medium icons and text, and the main-button text.
                JSONObject TextColorData = CustomTheme.GetField("TextColor");

                colorTheme.bannerBgTextColor.r = TextColorData.GetField("color_r").f;
                colorTheme.bannerBgTextColor.g = TextColorData.GetField("color_g").f;
                colorTheme.bannerBgTextColor.b = TextColorData.GetField("color_b").f;

                colorTheme.bannerBgSuggTextColor.r = TextColorData.GetField("color_r").f;
                colorTheme.bannerBgSuggTextColor.g = TextColorData.GetField("color_g").f;
                colorTheme.bannerBgSuggTextColor.b = TextColorData.GetField("color_b").f;

                colorTheme.tickerTextColor.r = TextColorData.GetField("color_r").f;
                colorTheme.tickerTextColor.g = TextColorData.GetField("color_g").f;
                colorTheme.tickerTextColor.b = TextColorData.GetField("color_b").f;

                colorTheme.availableMediumIconColor.r = TextColorData.GetField("color_r").f;
                colorTheme.availableMediumIconColor.g = TextColorData.GetField("color_g").f;
                colorTheme.availableMediumIconColor.b = TextColorData.GetField("color_b").f;

                colorTheme.availableMediumTextColor.r = TextColorData.GetField("color_r").f;
                colorTheme.availableMediumTextColor.g = TextColorData.GetField("color_g").f;
                colorTheme.availableMediumTextColor.b = TextColorData.GetField("color_b").f;

                colorTheme.mainButtonTextColor.r = TextColorData.GetField("color_r").f;
                colorTheme.mainButtonTextColor.g = TextColorData.GetField("color_g").f;
                colorTheme.mainButtonTextColor.b = TextColorData.GetField("color_b").f;


            }

        }

        //bannerBg
        Transform bannertrans = mainPageSettings.bannerButton.transform.Find("Background");
        // From here on the theme is applied to the scene with the same steps as in SetColorTheme.
        bannertrans.GetComponent<Image>().color = colorTheme.bannerBgColor;
        bannertrans.GetChild(0).GetComponent<Image>().color = colorTheme.bannerBgBorderColor;

        //bannerTextLabel
        mainPageSettings.bannerButton.transform.Find("Title").GetComponent<Text>().color = colorTheme.bannerBgTextColor;
        mainPageSettings.bannerButton.transform.Find("Suggestion").GetComponent<Text>().color = colorTheme.bannerBgSuggTextColor;

        //BG Text 
        Transform dateTimeTickerTrans = mainPageSettings.dateTimeTicker.transform;
        dateTimeTickerTrans.GetComponent<Image>().color = colorTheme.tickerBgColor;

        foreach (Transform child in dateTimeTickerTrans)
        {

            child.GetComponent<Image>().color = colorTheme.tickerBgBorderColor;
        }

        dateTimeTickerTrans.Find("Ticker").Find("Text").GetComponent<Text>().color = colorTheme.tickerTextColor;

        Transform currencyWeatherTrans = mainPageSettings.currencyWeather.transform;

        currencyWeatherTrans.GetComponent<Image>().color = colorTheme.currencyBgColor;

        foreach (Transform child in currencyWeatherTrans)
        {

            child.GetComponent<Image>().color = colorTheme.tickerBgBorderColor;
        }
        mainPageSettings.infoScreen.GetComponent<Image>().color = colorTheme.infoScreenBgColor;

        //ИКОНКИ
        mainPageSettings.availableMedium.GetComponent<Image>().color = colorTheme.availableMediumBgColor;

        foreach (Transform child in mainPageSettings.availableMedium)
        {

            // Children whose name contains Resize are skipped, and Lang gets only its text colored
            // because the Icon lookup is skipped for it.
            if (!child.name.Contains("Resize"))
            {
                child.Find("Text").GetComponent<Text>().color = colorTheme.availableMediumTextColor;

                if (child.name != "Lang")
                {
                    child.Find("Icon").GetComponent<Image>().color = colorTheme.availableMediumIconColor;
                }
            }

        }

        //Обои
        mainPageSettings.background.texture = colorTheme.background;

        // A loaded logo keeps its white tint; only the placeholder logo and its label take the
        // working-area color.
        if (!mainPageSettings.logoLoaded)
        {
            mainPageSettings.logoButton.color = colorTheme.workingAreaTextColor;
            mainPageSettings.logoButton.GetComponentInChildren<Text>().color = colorTheme.workingAreaTextColor;
        }

        foreach (Transform child in mainPageSettings.background.transform.Find("ChooseButton"))
        {
            child.GetComponent<Text>().color = colorTheme.workingAreaTextColor;
        }


        //Buttons
        Transform mainButtonsBg = mainPageSettings.background.transform.Find("ButtonsSettings");

        mainButtonsBg.GetComponent<Image>().color = colorTheme.mainButtonBgColor;
        mainButtonsBg.Find("Border").GetComponent<Image>().color = colorTheme.mainButtonBgBorderColor;

        mainButtonsBg.Find("Text").GetComponent<Text>().color = colorTheme.mainButtonTextColor;

        for (int i = 0; i < addButtonWindow.icons.Count; i++)
        {
            addButtonWindow.icons[i].color = colorTheme.availableMediumSuggTextColor;
        }
    }

    /// <summary>
    /// Applies a preset theme to the banner, ticker, currency and weather bar, info screen,
    /// available-medium bar, background, logo placeholder, button settings and icon list. Passing
    /// the current theme returns at once.
    /// </summary>
    public void SetColorTheme(ColorTheme colorTheme)
    {
        if (this.colorTheme == colorTheme)
        {
            return;
        }

        this.colorTheme = colorTheme;


        //bannerBg
        Transform bannertrans = mainPageSettings.bannerButton.transform.Find("Background");
        bannertrans.GetComponent<Image>().color = colorTheme.bannerBgColor;
        bannertrans.GetChild(0).GetComponent<Image>().color = colorTheme.bannerBgBorderColor;

        //bannerTextLabel
        mainPageSettings.bannerButton.transform.Find("Title").GetComponent<Text>().color = colorTheme.bannerBgTextColor;
        mainPageSettings.bannerButton.transform.Find("Suggestion").GetComponent<Text>().color = colorTheme.bannerBgSuggTextColor;

        //BG Text 
        Transform dateTimeTickerTrans = mainPageSettings.dateTimeTicker.transform;
        dateTimeTickerTrans.GetComponent<Image>().color = colorTheme.tickerBgColor;

        // Each direct child of the ticker bar gets the border color on its Image.
        foreach (Transform child in dateTimeTickerTrans)
        {

            child.GetComponent<Image>().color = colorTheme.tickerBgBorderColor;
        }

        dateTimeTickerTrans.Find("Ticker").Find("Text").GetComponent<Text>().color = colorTheme.tickerTextColor;

        Transform currencyWeatherTrans = mainPageSettings.currencyWeather.transform;

        currencyWeatherTrans.GetComponent<Image>().color = colorTheme.currencyBgColor;

        foreach (Transform child in currencyWeatherTrans)
        {

            child.GetComponent<Image>().color = colorTheme.tickerBgBorderColor;
        }
        mainPageSettings.infoScreen.GetComponent<Image>().color = colorTheme.infoScreenBgColor;


        //ИКОНКИ
        mainPageSettings.availableMedium.GetComponent<Image>().color = colorTheme.availableMediumBgColor;

        foreach (Transform child in mainPageSettings.availableMedium)
        {

            if (!child.name.Contains("Resize"))
            {
                child.Find("Text").GetComponent<Text>().color = colorTheme.availableMediumTextColor;

                if (child.name != "Lang")
                {
                    child.Find("Icon").GetComponent<Image>().color = colorTheme.availableMediumIconColor;
                }
            }
        }

        //Обои
        mainPageSettings.background.texture = colorTheme.background;

        if (!mainPageSettings.logoLoaded)
        {
            mainPageSettings.logoButton.color = colorTheme.workingAreaTextColor;
            mainPageSettings.logoButton.GetComponentInChildren<Text>().color = colorTheme.workingAreaTextColor;
        }

        foreach (Transform child in mainPageSettings.background.transform.Find("ChooseButton"))
        {
            child.GetComponent<Text>().color = colorTheme.workingAreaTextColor;
        }


        //Buttons
        Transform mainButtonsBg = mainPageSettings.background.transform.Find("ButtonsSettings");

        mainButtonsBg.GetComponent<Image>().color = colorTheme.mainButtonBgColor;
        mainButtonsBg.Find("Border").GetComponent<Image>().color = colorTheme.mainButtonBgBorderColor;

        mainButtonsBg.Find("Text").GetComponent<Text>().color = colorTheme.mainButtonTextColor;

        for (int i = 0; i < addButtonWindow.icons.Count; i++)
        {
            // The icon choices in the add-button window take the theme's available-medium
            // suggestion text color.
            addButtonWindow.icons[i].color = colorTheme.availableMediumSuggTextColor;
        }
    }

    /// <summary>
    /// Builds the full layout JSON and sends it with the new images through
    /// DataTransfer.sendLayout, and showStatusWindow gets the reply. Unlike AddOperation it also
    /// writes CustomThemeData, DynamicMap and logoCustom, and its banner type is advBanner.
    /// </summary>
    public void saveLayout()
    {
        JSONObject state = new JSONObject(JSONObject.Type.OBJECT);
        state.AddField("orientation", orientation.ToString());
        state.AddField("colorTheme", colorTheme.name);
        if (NavigationDataHolder.ListPoints.Count > 0)
        {
            JSONObject navigation = new JSONObject();
            state.AddField("navigation", navigation);

            string listPointsJson = JsonConvert.SerializeObject(NavigationDataHolder.ListPoints);
            string startPointJson = JsonConvert.SerializeObject(NavigationDataHolder.StartPos);

            listPointsJson = StringUtils.inUtfSequence(listPointsJson);
            startPointJson = StringUtils.inUtfSequence(startPointJson);

            navigation.AddField("listPoints", listPointsJson);
            navigation.AddField("startPoint", startPointJson);
        }
        if (colorTheme.name == "CustomTheme")
        {

            JSONObject CustomTheme = new JSONObject();
            JSONObject BG = new JSONObject();
            JSONObject Text = new JSONObject();

            state.AddField("CustomThemeData", CustomTheme);
            CustomTheme.AddField("BGColor", BG);
            // Only the base background (the ticker's, 0.1 darker than the banner) and the banner text
            // colors are stored. SetCustomTheme derives the other colors from these two.
            BG.AddField("color_r", colorTheme.tickerBgColor.r);
            BG.AddField("color_g", colorTheme.tickerBgColor.g);
            BG.AddField("color_b", colorTheme.tickerBgColor.b);
            CustomTheme.AddField("TextColor", Text);
            Text.AddField("color_r", colorTheme.bannerBgTextColor.r);
            Text.AddField("color_g", colorTheme.bannerBgTextColor.g);
            Text.AddField("color_b", colorTheme.bannerBgTextColor.b);
        }
        MapSettings mapSetting = DynamicMap.GetComponent<MapSettings>();
        // The map section is written only when MapSettings.SaveMap returns 0; otherwise the save
        // carries no map and render leaves the map as it is.
        if (mapSetting.SaveMap() == 0)
        {
            JSONObject DynamicMaps = new JSONObject();
            state.AddField("DynamicMap", DynamicMaps);
            DynamicMaps.AddField("w", mapSetting.widthMap);
            DynamicMaps.AddField("h", mapSetting.heightMap);
            DynamicMaps.AddField("map", mapSetting.TextureMap.name);
            // Terminal points and lines come from ClickMap; render reads them back from Points and
            // Lines under PointTerminals.
            DynamicMaps.AddField("PointTerminals", ClickMap.instance.SaveMap());
            Debug.Log(DynamicMaps);
        }
        //Интерфейс
        JSONObject interfaceElements = new JSONObject();
        state.AddField("interfaceElements", interfaceElements);
        interfaceElements.AddField("isBannerEnable", Constructor.instance.interfaceElements.isBannerEnable);
        interfaceElements.AddField("isInfoWidgetsEnable", Constructor.instance.interfaceElements.isInfoWidgetsEnable);
        interfaceElements.AddField("isDeveloperWidgetsEnable", Constructor.instance.interfaceElements.isDeveloperWidgetsEnable);
        interfaceElements.AddField("isAvailableMediumEnable", Constructor.instance.interfaceElements.isAvailableMediumEnable);
        interfaceElements.AddField("isMuseumGidBannerEnable", Constructor.instance.interfaceElements.isMuseumGidBannerEnable);

        interfaceElements.AddField("tactilePanelEnable", mainPageSettings.tactilePanelEnable);

        //Бегущая строка

        JSONObject ticker = new JSONObject();
        state.AddField("ticker", ticker);
        ticker.AddField("text", StringUtils.inUtfSequence(tickerSettings.text));
        ticker.AddField("eng_text", StringUtils.inUtfSequence(tickerSettings.engText));
        ticker.AddField("speed", tickerSettings.speed);

        //Дата и время
        JSONObject datetime = new JSONObject();
        state.AddField("datetime", datetime);
        JSONObject dateObj = new JSONObject();
        dateObj.AddField("enable", dateSettings.isOn);
        dateObj.AddField("FormatDate", dateSettings.dateFormatValues[dateSettings.dropdown.value]);
        datetime.AddField("date", dateObj);
        JSONObject timeObj = new JSONObject();
        timeObj.AddField("enable", timeSettings.isOn);
        timeObj.AddField("UTCTime", timeSettings.shiftUTCValues[timeSettings.dropdown.value]);
        datetime.AddField("time", timeObj);

        //Курс валют
        JSONObject currency = new JSONObject();
        state.AddField("currency", currency);
        currency.AddField("enable", currencySettings.isOn);

        //Погода
        JSONObject weather = new JSONObject();
        state.AddField("weather", weather);
        weather.AddField("enable", weatherSettings.isOn);
        ticker.AddField("city", StringUtils.inUtfSequence(weatherSettings.city));
        ticker.AddField("engCity", StringUtils.inUtfSequence(weatherSettings.engCity));
        ticker.AddField("cityId", weatherSettings.cityId);

        state.AddField("availableMedium", mainPageSettings.availableMedium.GetComponent<AvailableMedium>().SaveJson());

        //Фон главной страницы
        JSONObject background = new JSONObject();
        state.AddField("background", background);

        background.AddField("loaded", true);
        RectTransform rt = mainPageSettings.background.rectTransform;
        background.AddField("type", "background");
        background.AddField("x", rt.anchoredPosition.x);
        background.AddField("y", rt.anchoredPosition.y);
        background.AddField("w", rt.sizeDelta.x);
        background.AddField("h", rt.sizeDelta.y);
        background.AddField("name", mainPageSettings.background.texture.name);
        FileManager.addImage(mainPageSettings.background.texture);

        background.AddField("narrowMargin", pageMask.transform.Find("Image").Find("NarrowMarginToggle").GetComponent<Toggle>().isOn);
        background.AddField("templatePage", pageMask.transform.Find("Image").Find("TemplatePageToggle").GetComponent<Toggle>().isOn);

        string backgroundURL = Constructor.instance.transform.Find("ChooseButtonBackgroundWindow").GetComponent<ChooseLogoDynamic>().noImage.transform.Find("SiteAsBg").Find("SiteAsBgInputField").GetComponent<InputField>().text;
        background.AddField("url", StringUtils.inUtfSequence(backgroundURL));
        
        JSONObject logoCustom = new JSONObject();
        state.AddField("logoCustom", logoCustom);

        // Same rule as the banner: without a texture the custom logo is saved as not loaded.
        if (!mainPageSettings.logoCustomButton.texture)
        {
            mainPageSettings.logoCustomLoaded = false;
        }

        logoCustom.AddField("loaded", mainPageSettings.logoCustomLoaded);
        if (mainPageSettings.logoCustomLoaded)
        {
            rt = mainPageSettings.logoCustomButton.rectTransform;
            logoCustom.AddField("type", "logoCustom");
            logoCustom.AddField("x", rt.anchoredPosition.x);
            logoCustom.AddField("y", rt.anchoredPosition.y);
            logoCustom.AddField("w", rt.sizeDelta.x);
            logoCustom.AddField("h", rt.sizeDelta.y);
            logoCustom.AddField("name", mainPageSettings.logoCustomButton.texture.name);
            FileManager.addImage(mainPageSettings.logoCustomButton.texture);
        }


        JSONObject banner = new JSONObject();
        state.AddField("banner", banner);

        if (!mainPageSettings.bannerButton.texture)
        {
            mainPageSettings.bannerLoaded = false;
        }

        banner.AddField("loaded", mainPageSettings.bannerLoaded);
        if (mainPageSettings.bannerLoaded)
        {
            rt = mainPageSettings.bannerButton.rectTransform;
            // Only this serializer tags the banner advBanner; the other two write "background".
            banner.AddField("type", "advBanner");
            banner.AddField("x", rt.anchoredPosition.x);
            banner.AddField("y", rt.anchoredPosition.y);
            banner.AddField("w", rt.sizeDelta.x);
            banner.AddField("h", rt.sizeDelta.y);
            banner.AddField("name", mainPageSettings.bannerButton.texture.name);
            FileManager.addImage(mainPageSettings.bannerButton.texture);
        }

        UI.Pagination.PagedRect slider;

        if (mainPageSettings.transform.Find("BannerSlider").gameObject.activeSelf)
        {
            slider = mainPageSettings.transform.Find("BannerSlider").GetComponent<UI.Pagination.PagedRect>();
        }
        else if (mainPageSettings.transform.Find("BannerSliderMuseumGid").gameObject.activeSelf)
        {
            slider = mainPageSettings.transform.Find("BannerSliderMuseumGid").GetComponent<UI.Pagination.PagedRect>();
        }
        else
        {
            slider = mainPageSettings.transform.Find("BannerSlider").GetComponent<UI.Pagination.PagedRect>();
        }

        JSONObject carousel = new JSONObject();
        state.AddField("slider", carousel);

        JSONObject banners = new JSONObject(JSONObject.Type.ARRAY);
        carousel.AddField("banners", banners);

        foreach (UI.Pagination.Page pag in slider.Pages)
        {
            JSONObject jo = new JSONObject(JSONObject.Type.OBJECT);

            banners.Add(jo);

            RawImage back = pag.transform.Find("BannerButton").GetComponent<RawImage>();

            if (back.texture)
            {
                jo.AddField("name", back.texture.name);
                FileManager.addImage(back.texture);
                jo.AddField("lang", back.GetComponent<BannerButton>().lang);
            }
                
        }

        //Логотип главной страницы
        JSONObject logo = new JSONObject();
        state.AddField("logo", logo);

        logo.AddField("loaded", mainPageSettings.logoLoaded);

        if (mainPageSettings.logoLoaded)
        {
            rt = mainPageSettings.logoButton.rectTransform;
            logo.AddField("type", "background");
            logo.AddField("x", rt.anchoredPosition.x);
            logo.AddField("y", rt.anchoredPosition.y);
            logo.AddField("w", rt.sizeDelta.x);
            logo.AddField("h", rt.sizeDelta.y);
            logo.AddField("name", mainPageSettings.logoButton.texture.name);
            FileManager.addImage(mainPageSettings.logoButton.texture);
        }

        JSONObject pages = new JSONObject(JSONObject.Type.ARRAY);
        state.AddField("pages", pages);

        var menuItems = pageMenu.GetComponent<Paginator>().pageItems;

        JSONObject mainButtons = new JSONObject();
        state.AddField("mainButtons", mainButtons);

        mainButtons.AddField("inset", mainPageSettings.inset);
        mainButtons.AddField("size", mainPageSettings.size);
        mainButtons.AddField("viewType", addButtonWindow.viewType.ToString());

        JSONObject buttons = new JSONObject(JSONObject.Type.ARRAY);
        mainButtons.AddField("buttons", buttons);
        foreach (var mainButton in iconMainButtons)
        {
            JSONObject jo = new JSONObject(JSONObject.Type.OBJECT);

            buttons.Add(jo);


            if (mainButton.iconImage)
            {
                jo.AddField("icon", mainButton.iconImage.sprite.texture.name);
            }
            else // If icon is null
            {
                jo.AddField("icon", string.Empty);
            }
            // Runs once for every button, before that button's colors are read.
            CloseAllMenus();
            jo.AddField("text", StringUtils.inUtfSequence(mainButton.buttonName.text));

            if (addButtonWindow.viewType == MainButtonViewType.Button) // For View Button
            {
                jo.AddField("color_r", mainButton.GetComponent<Image>().color.r);
                jo.AddField("color_g", mainButton.GetComponent<Image>().color.g);
                jo.AddField("color_b", mainButton.GetComponent<Image>().color.b);
                jo.AddField("color_alpha", mainButton.GetComponent<Image>().color.a);

                jo.AddField("textColor_r", mainButton.GetComponentInChildren<RawImage>().color.r);
                jo.AddField("textColor_g", mainButton.GetComponentInChildren<RawImage>().color.g);
                jo.AddField("textColor_b", mainButton.GetComponentInChildren<RawImage>().color.b);
                jo.AddField("textColor_alpha", mainButton.GetComponentInChildren<RawImage>().color.a);
            }

            if (!mainButton.transform.parent.GetComponent<HorizontalLayoutGroup>().enabled) // CustomPosition
            {
                jo.AddField("CustomPosition", true);
            }
            else
            {
                jo.AddField("CustomPosition", false);
            }

            jo.AddField("x", mainButton.GetComponent<RectTransform>().anchoredPosition.x);
            jo.AddField("y", mainButton.GetComponent<RectTransform>().anchoredPosition.y);
            jo.AddField("link", menuItems.IndexOf(mainButton.pageLink));

            if (mainButton.url != null)
            {
                jo.AddField("url", mainButton.url);
            }

            if (mainButton.urlEng != null)
            {
                jo.AddField("urlEng", mainButton.urlEng);
            }

            jo.AddField("engText", StringUtils.inUtfSequence(mainButton.engText));

            // Modern
            if (mainButton.GetComponent<MainMenuBotton>().NameBackgroundImage != "")
            {
                jo.AddField("backgroundImage", mainButton.GetComponent<MainMenuBotton>().NameBackgroundImage);
            }

            if (addButtonWindow.viewType == MainButtonViewType.Tile) // For View Tile
            {
                RawImage rImage = mainButton.GetComponent<RawImage>();

                if (rImage)
                {
                    jo.AddField("backgroundColor", "#" + ColorUtility.ToHtmlStringRGB(rImage.color));
                }
            }
        }


        JSONObject mainPage = new JSONObject();
        mainPage.AddField("name", "ГЛАВНАЯ");
        JSONObject layout = new JSONObject(JSONObject.Type.ARRAY);
        mainPage.AddField("layout", layout);
        pages.Add(mainPage);

        int menuItemId = 1;
        for (int i = 1; i < this.pages.Count; i++)
        {
            string label = menuItems[menuItemId].GetComponentInChildren<InputField>().text;
            label = StringUtils.inUtfSequence(label);
            pages.Add(this.pages[i].serialize(label, menuItems));
            if (this.pages[i].pageLeftMenu.containers.Count > 0)
            {
                menuItemId += this.pages[i].pageLeftMenu.containers.Count;
            }
            else
            {
                menuItemId += 1;
            }
        }

        // Collects PNG bytes for every registered image that FileManager has not marked as already
        // loaded, keyed by texture name; a later image with the same name replaces the earlier
        // bytes. The cast needs each entry to be a Texture2D, and EncodeToPNG needs a readable
        // texture.
        Dictionary<string, byte[]> uploadImages = new Dictionary<string, byte[]>();
        foreach (var image in FileManager.images)
        {
            if (!FileManager.alreadyLoaded.Contains(image))
            {
                byte[] imageBytes = ((Texture2D)image).EncodeToPNG();
                if (!uploadImages.ContainsKey(image.name))
                {
                    uploadImages.Add(image.name, imageBytes);
                }
                else
                {
                    uploadImages[image.name] = imageBytes;
                }
            }
        }



        string json = state.Print(false);

        // Sends key, JSON and images; showStatusWindow receives the status text.
        DataTransfer.sendLayout(KEY, json, uploadImages, showStatusWindow);
    }

    /// <summary>
    /// Switches off every toggle in the Button-view grid, that is each child of each row under
    /// mainButtons. Tiles under modernMainButtons are not touched.
    /// </summary>
    public void CloseAllMenus()
    {
        for (int i = 0; i < mainButtons.transform.childCount; i++)
        {
            for (int j = 0; j < mainButtons.transform.GetChild(i).childCount; j++)
            {
                mainButtons.transform.GetChild(i).GetChild(j).GetComponent<Toggle>().isOn = false;
            }
        }
    }

    /// <summary>
    /// Builds the layout JSON and returns it without sending or storing it. Compared with
    /// saveLayout it has no DynamicMap, logoCustom or templatePage entry, and it writes the button
    /// color fields whatever the view type; images are still registered with FileManager along the
    /// way.
    /// </summary>
    public string JSONsave()
    {
        JSONObject state = new JSONObject(JSONObject.Type.OBJECT);
        state.AddField("orientation", orientation.ToString());
        state.AddField("colorTheme", colorTheme.name);

        if (NavigationDataHolder.ListPoints.Count > 0)
        {
            JSONObject navigation = new JSONObject();
            state.AddField("navigation", navigation);

            string listPointsJson = JsonConvert.SerializeObject(NavigationDataHolder.ListPoints);
            string startPointJson = JsonConvert.SerializeObject(NavigationDataHolder.StartPos);

            listPointsJson = StringUtils.inUtfSequence(listPointsJson);
            startPointJson = StringUtils.inUtfSequence(startPointJson);

            navigation.AddField("listPoints", listPointsJson);
            navigation.AddField("startPoint", startPointJson);
        }
        if (colorTheme.name == "CustomTheme")
        {

            JSONObject CustomTheme = new JSONObject();
            JSONObject BG = new JSONObject();
            JSONObject Text = new JSONObject();

            state.AddField("CustomThemeData", CustomTheme);
            CustomTheme.AddField("BGColor", BG);
            BG.AddField("color_r", colorTheme.bannerBgColor.r);
            BG.AddField("color_g", colorTheme.bannerBgColor.g);
            BG.AddField("color_b", colorTheme.bannerBgColor.b);
            CustomTheme.AddField("TextColor", Text);
            Text.AddField("color_r", colorTheme.bannerBgTextColor.r);
            Text.AddField("color_g", colorTheme.bannerBgTextColor.g);
            Text.AddField("color_b", colorTheme.bannerBgTextColor.b);
        }

        //Интерфейс
        JSONObject interfaceElements = new JSONObject();
        state.AddField("interfaceElements", interfaceElements);
        interfaceElements.AddField("isBannerEnable", Constructor.instance.interfaceElements.isBannerEnable);
        interfaceElements.AddField("isInfoWidgetsEnable", Constructor.instance.interfaceElements.isInfoWidgetsEnable);
        interfaceElements.AddField("isDeveloperWidgetsEnable", Constructor.instance.interfaceElements.isDeveloperWidgetsEnable);
        interfaceElements.AddField("isAvailableMediumEnable", Constructor.instance.interfaceElements.isAvailableMediumEnable);
        interfaceElements.AddField("isMuseumGidBannerEnable", Constructor.instance.interfaceElements.isMuseumGidBannerEnable);
        interfaceElements.AddField("tactilePanelEnable", mainPageSettings.tactilePanelEnable);

        //Бегущая строка

        JSONObject ticker = new JSONObject();
        state.AddField("ticker", ticker);
        ticker.AddField("text", StringUtils.inUtfSequence(tickerSettings.text));
        ticker.AddField("eng_text", StringUtils.inUtfSequence(tickerSettings.engText));
        ticker.AddField("speed", tickerSettings.speed);

        //Дата и время
        JSONObject datetime = new JSONObject();
        state.AddField("datetime", datetime);
        JSONObject dateObj = new JSONObject();
        dateObj.AddField("enable", dateSettings.isOn);
        dateObj.AddField("FormatDate", dateSettings.dateFormatValues[dateSettings.dropdown.value]);
        datetime.AddField("date", dateObj);
        JSONObject timeObj = new JSONObject();
        timeObj.AddField("enable", timeSettings.isOn);
        timeObj.AddField("UTCTime", timeSettings.shiftUTCValues[timeSettings.dropdown.value]);
        datetime.AddField("time", timeObj);

        //Курс валют
        JSONObject currency = new JSONObject();
        state.AddField("currency", currency);
        currency.AddField("enable", currencySettings.isOn);

        //Погода
        JSONObject weather = new JSONObject();
        state.AddField("weather", weather);
        weather.AddField("enable", weatherSettings.isOn);
        ticker.AddField("city", StringUtils.inUtfSequence(weatherSettings.city));
        ticker.AddField("engCity", StringUtils.inUtfSequence(weatherSettings.engCity));
        ticker.AddField("cityId", weatherSettings.cityId);

        state.AddField("availableMedium", mainPageSettings.availableMedium.GetComponent<AvailableMedium>().SaveJson());

        //Фон главной страницы
        JSONObject background = new JSONObject();
        state.AddField("background", background);

        background.AddField("loaded", true);
        RectTransform rt = mainPageSettings.background.rectTransform;
        background.AddField("type", "background");
        background.AddField("x", rt.anchoredPosition.x);
        background.AddField("y", rt.anchoredPosition.y);
        background.AddField("w", rt.sizeDelta.x);
        background.AddField("h", rt.sizeDelta.y);
        background.AddField("name", mainPageSettings.background.texture.name);
        FileManager.addImage(mainPageSettings.background.texture);

        // narrowMargin is derived from sizes here: true when the mask image is exactly as wide as
        // pageOne.
        background.AddField("narrowMargin", (pageMask.transform.Find("Image") as RectTransform).sizeDelta.x == (pageOne.transform as RectTransform).sizeDelta.x);

        string backgroundURL = Constructor.instance.transform.Find("ChooseButtonBackgroundWindow").GetComponent<ChooseLogoDynamic>().noImage.transform.Find("SiteAsBg").Find("SiteAsBgInputField").GetComponent<InputField>().text;
        background.AddField("url", StringUtils.inUtfSequence(backgroundURL));

        JSONObject banner = new JSONObject();
        state.AddField("banner", banner);

        if (!mainPageSettings.bannerButton.texture)
        {
            mainPageSettings.bannerLoaded = false;
        }

        banner.AddField("loaded", mainPageSettings.bannerLoaded);
        if (mainPageSettings.bannerLoaded)
        {
            rt = mainPageSettings.bannerButton.rectTransform;
            banner.AddField("type", "background");
            banner.AddField("x", rt.anchoredPosition.x);
            banner.AddField("y", rt.anchoredPosition.y);
            banner.AddField("w", rt.sizeDelta.x);
            banner.AddField("h", rt.sizeDelta.y);
            banner.AddField("name", mainPageSettings.bannerButton.texture.name);
            FileManager.addImage(mainPageSettings.bannerButton.texture);
        }

        UI.Pagination.PagedRect slider;

        if (mainPageSettings.transform.Find("BannerSlider").gameObject.activeSelf)
        {
            slider = mainPageSettings.transform.Find("BannerSlider").GetComponent<UI.Pagination.PagedRect>();
        }
        else if (mainPageSettings.transform.Find("BannerSliderMuseumGid").gameObject.activeSelf)
        {
            slider = mainPageSettings.transform.Find("BannerSliderMuseumGid").GetComponent<UI.Pagination.PagedRect>();
        }
        else
        {
            slider = mainPageSettings.transform.Find("BannerSlider").GetComponent<UI.Pagination.PagedRect>();
        }

        JSONObject carousel = new JSONObject();
        state.AddField("slider", carousel);

        JSONObject banners = new JSONObject(JSONObject.Type.ARRAY);
        carousel.AddField("banners", banners);

        foreach (UI.Pagination.Page pag in slider.Pages)
        {
            JSONObject jo = new JSONObject(JSONObject.Type.OBJECT);

            banners.Add(jo);

            RawImage back = pag.transform.Find("BannerButton").GetComponent<RawImage>();

            if (back.texture)
            {
                jo.AddField("name", back.texture.name);
                FileManager.addImage(back.texture);
                jo.AddField("lang", back.GetComponent<BannerButton>().lang);
            }
        }

        JSONObject logo = new JSONObject();
        state.AddField("logo", logo);

        logo.AddField("loaded", mainPageSettings.logoLoaded);

        if (mainPageSettings.logoLoaded)
        {
            rt = mainPageSettings.logoButton.rectTransform;
            logo.AddField("type", "background");
            logo.AddField("x", rt.anchoredPosition.x);
            logo.AddField("y", rt.anchoredPosition.y);
            logo.AddField("w", rt.sizeDelta.x);
            logo.AddField("h", rt.sizeDelta.y);
            logo.AddField("name", mainPageSettings.logoButton.texture.name);
            FileManager.addImage(mainPageSettings.logoButton.texture);
        }

        JSONObject pages = new JSONObject(JSONObject.Type.ARRAY);
        state.AddField("pages", pages);

        var menuItems = pageMenu.GetComponent<Paginator>().pageItems;

        JSONObject mainButtons = new JSONObject();
        state.AddField("mainButtons", mainButtons);

        mainButtons.AddField("inset", mainPageSettings.inset);
        mainButtons.AddField("size", mainPageSettings.size);
        mainButtons.AddField("viewType", addButtonWindow.viewType.ToString());

        JSONObject buttons = new JSONObject(JSONObject.Type.ARRAY);
        mainButtons.AddField("buttons", buttons);
        foreach (var mainButton in iconMainButtons)
        {
            JSONObject jo = new JSONObject(JSONObject.Type.OBJECT);
            buttons.Add(jo);

            if (mainButton.iconImage)
            {
                jo.AddField("icon", mainButton.iconImage.sprite.texture.name);
            }
            else // If icon is null
            {
                jo.AddField("icon", string.Empty);
            }

            jo.AddField("text", StringUtils.inUtfSequence(mainButton.buttonName.text));

            jo.AddField("color_r", mainButton.GetComponent<Image>().color.r);
            jo.AddField("color_g", mainButton.GetComponent<Image>().color.g);
            jo.AddField("color_b", mainButton.GetComponent<Image>().color.b);
            jo.AddField("color_alpha", mainButton.GetComponent<Image>().color.a);

            jo.AddField("textColor_r", mainButton.GetComponentInChildren<RawImage>().color.r);
            jo.AddField("textColor_g", mainButton.GetComponentInChildren<RawImage>().color.g);
            jo.AddField("textColor_b", mainButton.GetComponentInChildren<RawImage>().color.b);
            jo.AddField("textColor_alpha", mainButton.GetComponentInChildren<RawImage>().color.a);

            if (!mainButton.transform.parent.GetComponent<HorizontalLayoutGroup>().enabled) // CustomPosition
            {
                jo.AddField("CustomPosition", true);
            }
            else
            {
                jo.AddField("CustomPosition", false);
            }

            jo.AddField("x", mainButton.GetComponent<RectTransform>().anchoredPosition.x);
            jo.AddField("y", mainButton.GetComponent<RectTransform>().anchoredPosition.y);
            jo.AddField("link", menuItems.IndexOf(mainButton.pageLink));

            if (mainButton.url != null)
            {
                jo.AddField("url", mainButton.url);
            }

            if (mainButton.urlEng != null)
            {
                jo.AddField("urlEng", mainButton.urlEng);
            }

            jo.AddField("engText", StringUtils.inUtfSequence(mainButton.engText));

            // Modern
            if (mainButton.GetComponent<MainMenuBotton>().NameBackgroundImage != "")
            {
                jo.AddField("backgroundImage", mainButton.GetComponent<MainMenuBotton>().NameBackgroundImage);
            }
     
            if (addButtonWindow.viewType == MainButtonViewType.Tile) // For View Tile
            {
                RawImage rImage = mainButton.GetComponent<RawImage>();

                if (rImage)
                {
                    jo.AddField("backgroundColor", "#" + ColorUtility.ToHtmlStringRGB(rImage.color));
                }
            }
        }

        JSONObject mainPage = new JSONObject();
        mainPage.AddField("name","ГЛАВНАЯ");
        JSONObject layout = new JSONObject(JSONObject.Type.ARRAY);
        mainPage.AddField("layout", layout);
        pages.Add(mainPage);

        int menuItemId = 1;
        for (int i = 1; i < this.pages.Count; i++)
        {
            string label = menuItems[menuItemId].GetComponentInChildren<InputField>().text;
            label = StringUtils.inUtfSequence(label);
            pages.Add(this.pages[i].serialize(label, menuItems));
            if(this.pages[i].pageLeftMenu.containers.Count > 0)
            {
                menuItemId += this.pages[i].pageLeftMenu.containers.Count;
            }
            else
            {
                menuItemId += 1;
            }
        }

        //Images
        Dictionary<string, byte[]> uploadImages = new Dictionary<string, byte[]>();
        foreach (var image in FileManager.images)
        {
            if (!FileManager.alreadyLoaded.Contains(image))
            {
                byte[] imageBytes = ((Texture2D)image).EncodeToPNG();
                if (!uploadImages.ContainsKey(image.name))
                {
                    uploadImages.Add(image.name, imageBytes);
                }
                else
                {
                    uploadImages[image.name] = imageBytes;
                }
            }
        }

        return state.Print(false);
    }

    /// <summary>
    /// Opens the status window only when the reply contains "200 OK"; any other reply shows
    /// nothing.
    /// </summary>
    public void showStatusWindow(string status)
    {
        if (status.IndexOf("200 OK") > -1)
        {
            UIMaskWindow.EnableMask(statusWindow.transform);
        }
    }

    [DllImport("user32.dll", EntryPoint = "OpenFileDialog")]
    static extern void OpenFileDialog();

    /// <summary>
    /// Deletes a page through its menu item. A sub-page item removes every item that shares its
    /// parent page, and the parent page itself; a plain item removes its page and itself.
    /// DestroyImmediate removes the objects at once, so Reposition and a rebuild in the same frame
    /// see them gone.
    /// </summary>
    public void deletePage(GameObject page) 
    {
        SelectRect.unselect();
        Paginator menu = pageMenu.GetComponent<Paginator>();
        SwitchButton switchButton = page.GetComponent<SwitchButton>();

        if (switchButton.parentPage != null)
        {
            // Goes backwards, so RemoveAt does not shift entries not yet visited. Example: items
            // [main, A, S1, S2, S3, B] with S1 to S3 under one parent lose indexes 4, 3 and 2.
            for (int i = menu.pageItems.Count - 1; i >= 0; i--)
            {
                if (menu.pageItems[i].GetComponent<SwitchButton>().parentPage == switchButton.parentPage)
                {
                    UnityEngine.Object.DestroyImmediate(menu.pageItems[i]);

                    menu.pageItems.RemoveAt(i);
                }
                
            }

            pages.Remove(switchButton.parentPage);
            UnityEngine.Object.DestroyImmediate(switchButton.parentPage.gameObject);
        }
        else
        {
            pages.Remove(page.GetComponent<SwitchButton>().page);
            UnityEngine.Object.DestroyImmediate(page.GetComponent<SwitchButton>().page.gameObject);

            menu.pageItems.Remove(page);
            UnityEngine.Object.DestroyImmediate(page.gameObject);
        } 
        // The mask is hidden after any deletion, as when the main page is shown.
        pageMask.SetActive(false);
        menu.Reposition();
    }

    /// <summary>
    /// Draw order follows sibling order in Unity UI, so the last sibling is drawn on top and the
    /// first underneath.
    /// </summary>
    public void moveForward()
    {
        SelectRect.sChecker.GetComponent<Transform>().SetAsLastSibling();
    }

    public void moveBackward()
    {
        SelectRect.sChecker.GetComponent<Transform>().SetAsFirstSibling();
    }

    /// <summary>
    /// Places a new element from the prefab at (0, 0) on the current page and selects it; without a
    /// current page nothing is created.
    /// </summary>
    public void createElement(GameObject prefab)
    {
        Page page = getCurrentPage();
        if (page == null)
        {
            Debug.Log("No page found!");
            return;
        }
        GameObject item = Instantiate(prefab);
        // Inactive prefab clones are switched on so they show once added.
        if (!item.activeSelf)
        {
            item.SetActive(true);
        }
        UIElement uiElement = item.GetComponent<UIElement>();

        // Video feedback elements get their default settings before being added.
        if (uiElement.type == ElementType.VideoFeedback)
        {
            uiElement.GetComponent<UIPageVideoFeedback>().Defaults();
        }

        page.addElement(item, Vector2.zero);
        SelectRect.select(uiElement);
    }

    /// <summary>
    /// Like createElement, but hands back the new object, or null when there is no current page;
    /// Open3dModel uses it to fill in the model.
    /// </summary>
    public void createElement(GameObject prefab, out GameObject returnedObj)
    {
        returnedObj = null;
        Page page = getCurrentPage();
        if (page == null)
        {
            Debug.Log("No page found!");
            return;
        }
        GameObject item = Instantiate(prefab);
        if (!item.activeSelf)
        {
            item.SetActive(true);
        }

        page.addElement(item, Vector2.zero);
        SelectRect.select(item.GetComponent<UIElement>());
        returnedObj = item;
    }

    /// <summary>
    /// Deselects, then asks the Page above the selected element to delete it.
    /// </summary>
    public void deleteElement()
    {
        SelectRect.unselect();
        SelectRect.sChecker.GetComponentInParent<Page>().deleteElement(SelectRect.sChecker);
    }

    /// <summary>
    /// Clones the selected element onto the current page 20 right and 20 down from the original and
    /// selects the copy.
    /// </summary>
    public void duplicateElement()
    {
        SelectRect.unselect();
        GameObject copy = Instantiate(SelectRect.sChecker.gameObject);
        getCurrentPage().addElement(copy, SelectRect.sChecker.trans.anchoredPosition + new Vector2(20, -20));
        SelectRect.select(copy.GetComponent<UIElement>());
    }

    /// <summary>
    /// Builds one element from its JSON under parent and returns it, or null for types it does not
    /// build, for exit_button, and when a prefab lacks its script. Every known key is read into
    /// locals first, then the type picks the prefab. Button links go into indexies, to be resolved
    /// once all pages exist.
    /// </summary>
    GameObject renderElement(JSONObject j, Transform parent, Dictionary<UIButton, int> indexies)
    {
        GameObject res = null;
        string type = "";
        float x = 0, y = 0, w = 0, h = 0;
        int link = 0, size = 0;
        string text = "", label = "", pdfLabel = "", pdfEngLabel = "", align = "", font = "", color = "", name = "";
        string SaveText = "";
        string id = "";
        float rot = 0, scale = 0;
        string VideoLink = "";
        bool IsYoutubeVideo = false;
        string InteractiveScheludeData = "";
        string url = "";
        Dictionary<string, string> langs = new Dictionary<string, string>();
        Dictionary<string, UIImage.ImageLang> imageLangs = new Dictionary<string, UIImage.ImageLang>();
        JSONObject subContent = null;

   
        // Keys are read by position; unknown keys are ignored and missing ones keep the defaults
        // above.
        for (int i = 0; i < j.list.Count; ++i)
        {
            string key = j.keys[i];
            switch (key)
            {
                case "type":
                    type = j.list[i].str;
                    break;
                case "x":
                    x = j.list[i].n;
                    break;
                case "y":
                    y = j.list[i].n;
                    break;
                case "w":
                    w = j.list[i].n;
                    break;
                case "h":
                    h = j.list[i].n;
                    break;
                case "text":
                    text = j.list[i].str;
                    break;
                case "size":
                    // size and link are read as integers.
                    size = (int)j.list[i].i;
                    break;
                case "align":
                    align = j.list[i].str;
                    break;
                case "font":
                    font = j.list[i].str;
                    break;
                case "color":
                    color = j.list[i].str;
                    break;
                case "name":
                    name = j.list[i].str;
                    break;
                case "SaveText":
                    SaveText = j.list[i].str;
                    break;
                case "link":
                    link = (int)j.list[i].i;
                    break;
                case "content":
                    subContent = j.list[i];
                    break;
                case "pdflabel":
                    pdfLabel = j.list[i].str;
                    break;
                case "pdfname":
                    label = j.list[i].str;
                    break;
                case "pdfEngName":
                    pdfEngLabel = j.list[i].str;
                    break;
                case "url":
                    url = j.list[i].str;
                    break;
                case "id":
                    id = j.list[i].str;
                    break;
                case "rot":
                    rot = j.list[i].n;
                    break;
                case "scale":
                    scale = j.list[i].n;
                    break;
                case "VideoLink":
                    VideoLink = j.list[i].str;
                    break;
                case "IsYoutubeVideo":
                    IsYoutubeVideo = j.list[i].b;
                    break;
                case "InteractiveScheludeData":
                    InteractiveScheludeData = j.list[i].str;
                    break;
                // Both the language names and their texts are unescaped.
                case "langs":
                    foreach (string key_lang in j.list[i].keys)
                    {
                        
                        langs[Regex.Unescape(key_lang)] = Regex.Unescape(j.list[i].GetField(key_lang).str);
                    }
                    break;
                case "imageLangs":
                    // Only the object form is read; an array here leaves imageLangs empty.
                    if (!j.list[i].IsArray)
                    {
                        foreach (string key_lang in j.list[i].keys)
                        {
                            string lang = Regex.Unescape(key_lang);
                            imageLangs[lang] = new UIImage.ImageLang();
                            imageLangs[lang].name = j.list[i].GetField(key_lang).GetField("name").str;
                            imageLangs[lang].w = j.list[i].GetField(key_lang).GetField("w").f;
                            imageLangs[lang].h = j.list[i].GetField(key_lang).GetField("h").f;
                        }
                    }
                    break;
            }
        }

        Page page = parent.GetComponent<Page>();
        switch (type)
        {
            case "text":

            GameObject textItem = Instantiate(textBox);
            textItem.transform.SetParent(parent, false);
            textItem.transform.localScale = UnityEngine.Vector3.one;
    
            RectTransform rt = textItem.GetComponent<RectTransform>();
            
            // Outside a Page, that is inside a container or a button, the element is anchored to
            // the parent's top-left corner, so x and y count from there.
            if (page == null)
            {
                rt.anchorMax = Vector2.up;
                rt.anchorMin = Vector2.up;
            }
            
            rt.anchoredPosition = new Vector2(x, y);
            
            Text textElem = textItem.GetComponentInChildren<Text>();
            textElem.GetComponent<RectTransform>().sizeDelta = new Vector2(w, h);

            // The dictionary is shared by reference, so the default Russian text added below also
            // ends up in the element's langs.
            textItem.GetComponent<UIElement>().langs = langs;

            if (!langs.ContainsKey("Русский"))
            {
                langs.Add("Русский", Regex.Unescape(text));
            }

            // The element shows the Russian text, which falls back to the top-level text.
            textElem.text = langs["Русский"];

            // Enum.Parse needs an exact TextAnchor name; an empty align keeps the prefab's
            // alignment.
            if (!String.IsNullOrEmpty(align))
                textElem.alignment = (TextAnchor)Enum.Parse(typeof(TextAnchor), align);

            textElem.fontSize = size;
                            
            Color tcolor = new Color();

            // A missing # is added so TryParseHtmlString accepts hex colors saved without it.
            if (!color.StartsWith("#"))
                color = "#" + color;

            ColorUtility.TryParseHtmlString(color, out tcolor);

            textElem.color = tcolor;

            // Fonts are matched by name among the toolbar's fonts; an unknown name keeps the
            // prefab's font.
            Font[] fonts = textEditToolbar.GetComponent<TextEditToolbar>().fonts;

            for (int k = 0; k < fonts.Length; ++k)
            {
                Font ttfont = fonts[k];
                if (ttfont.name == font)
                {
                    textElem.font = ttfont;
                    break;
                }
            }

            res = textItem;
            break;
            case "image":
                GameObject imageItem = Instantiate(imageBox);
                imageItem.transform.SetParent(parent, false);
                imageItem.transform.localScale = UnityEngine.Vector3.one;
                rt = imageItem.GetComponent<RectTransform>();
                
                if (page == null)
                {
                    rt.anchorMax = Vector2.up;
                    rt.anchorMin = Vector2.up;
                }
                
                rt.anchoredPosition = new Vector2(x, y);

                UIImage uiImage = imageItem.GetComponent<UIImage>();
    
                RawImage imageElem = uiImage.rescaleObject.GetComponent<RawImage>();
                imageElem.name = Regex.Unescape(name);
                
                // As with text, imageLangs is shared by reference, so the Russian default built
                // from the top-level name, w and h reaches the element.
                uiImage.imageLangs = imageLangs;

                if (!imageLangs.ContainsKey("Русский"))
                {
                    UIImage.ImageLang img_lang = new UIImage.ImageLang();
                    img_lang.name = name;
                    img_lang.w = w;
                    img_lang.h = h;
                    imageLangs.Add("Русский", img_lang);
                }
                
                uiImage.PrepareImage(w, h);
                // The texture is queued by name for FileManager to assign; the English image is
                // handed to addToMaintain separately.
                FileManager.addToRender(name, imageElem);

                if (imageLangs.ContainsKey("English"))
                {
                    FileManager.addToMaintain(imageLangs["English"].name, uiImage);
                }

                uiImage.soundText = Regex.Unescape(text);

                res = imageItem;

                break;
            case "button":
                // exit_button entries are dropped, leaving res null.
                if (name == "exit_button")
                {
                    break;
                }
                GameObject buttonItem = Instantiate(buttonBox);
                buttonItem.transform.SetParent(parent, false);
                buttonItem.transform.localScale = UnityEngine.Vector3.one;
                rt = buttonItem.GetComponent<RectTransform>();
                rt.anchoredPosition = new Vector2(x, y);
                
                // GetComponentInChildren checks the object itself first, so this chain ends on the
                // first RawImage under the button, the same one iconImage receives below; that
                // image is sized to w and h.
                RawImage buttonImageElem = buttonItem.GetComponentInChildren<RawImage>().GetComponentInChildren<RectTransform>().gameObject.GetComponent<RawImage>();
                buttonImageElem.GetComponent<RectTransform>().sizeDelta = new Vector2(w, h);

                UIButton uiButton = buttonItem.GetComponent<UIButton>();
                // The saved link is a menu-item index; render sets pageLink after every page
                // exists.
                indexies.Add(uiButton, link);

                if (url != "")
                {
                    uiButton.url = url;
                }

                RawImage iconImage = buttonItem.GetComponentInChildren<RawImage>();
                
                FileManager.addToRender(name, iconImage);
                // The prefab's own label is removed and, when the entry has content, replaced by
                // the element rendered from it inside the button.
                Destroy(uiButton.text.gameObject);
                if (subContent)
                {
                    Transform parentContent = buttonItem.transform;
                    UIElement ui = renderElement(subContent, parentContent, indexies).GetComponent<UIElement>();

                    uiButton.text = ui;
                }


                res = buttonItem;

                break;
            case "container":
                // Children go into the page container's content and are registered with
                // UIContainer, except InteractiveSchelude ones, and the content grows by each
                // child's h either way. This path needs parent to be a Page.
                foreach(JSONObject child in subContent.list)
                {
                    GameObject item = renderElement(child, page.container.content.transform, indexies);
                    if (item && child.GetField("type").str != "InteractiveSchelude")
                    {
                        page.container.GetComponent<UIContainer>().addElement(item.GetComponent<UIElement>());
                    }
                    page.GrowsContent(child.GetField("h").f);
                }
                page.container.GetComponent<UIContainer>().UpdateVerticalScrollbar();
                break;
            case "widget":

                GameObject widgetItem = Instantiate(widgetBox);
                widgetItem.transform.SetParent(parent, false);
                widgetItem.transform.localScale = UnityEngine.Vector3.one;

                (widgetItem.transform as RectTransform).anchoredPosition = new Vector2(x, y);
                (widgetItem.transform as RectTransform).sizeDelta = new Vector2(w, h);
                res = widgetItem;

                break;
            case "table":
                GameObject tableItem = Instantiate(tableBox);
                tableItem.transform.SetParent(parent, false);
                tableItem.SetActive(true);

                RectTransform rect = tableItem.transform as RectTransform;
                rect.anchoredPosition = new Vector2(x, y);
                rect.sizeDelta = new Vector2(w, h);

                tableItem.GetComponent<NTable>().LoadJson(subContent);
                res = tableItem;
                break;
            case "teachers":
                GameObject teacherItem = Instantiate(teachersBox);
                teacherItem.transform.SetParent(parent, false);
                teacherItem.SetActive(true);

                rect = teacherItem.transform as RectTransform;
                rect.anchoredPosition = new Vector2(x, y);

                TeacherForm teacherForm = teacherItem.GetComponent<TeacherForm>();
                // Horizontal layouts show teachers four per row; other orientations keep the
                // prefab's count.
                if (orientation == Orientation.Horizontal)
                {
                    teacherForm.GetComponent<GridLayoutGroup>().constraintCount = 4;
                }
                teacherForm.LoadTeachers(subContent);

                res = teacherItem;
                break;
            case "news":
                GameObject newsItem = Instantiate(newsBox);
                newsItem.transform.SetParent(parent, false);
                newsItem.SetActive(true);

                rect = newsItem.transform as RectTransform;
                rect.anchoredPosition = new Vector2(x, y);

                NewsForm newsForm = newsItem.GetComponent<NewsForm>();
                // News items can hold buttons, so indexies is passed on for their links.
                newsForm.Load(subContent, indexies);

                res = newsItem;
                break;

            case "pdf":
                GameObject pdfItem = Instantiate(pdfView);
                pdfItem.transform.SetParent(parent, false);

                rt = pdfItem.GetComponent<RectTransform>();
                rt.localScale = UnityEngine.Vector3.one;
                rt.anchoredPosition = new Vector2(x, y);
                rt.sizeDelta = new Vector2(w, h);

                if (page == null)
                {
                    rt.anchorMax = Vector2.up;
                    rt.anchorMin = Vector2.up;
                }

                rt.anchoredPosition = new Vector2(x, y);
                SimplePDFView pdfElem = pdfItem.GetComponent<SimplePDFView>();
                if (pdfElem == null)
                {
                    break;
                }

                pdfElem.inputField.text = Regex.Unescape(pdfLabel);
                // Without pdfname the file name is the label plus .pdf, so the label Rules gives
                // Rules.pdf.
                pdfElem.PdfName = String.IsNullOrEmpty(label) ? pdfElem.inputField.text + ".pdf" : Regex.Unescape(label);
                pdfElem.PdfEngName = Regex.Unescape(pdfEngLabel);

                pdfElem.GetComponent<UIElement>().langs = langs;

                // The Russian text defaults to the label when langs has none.
                if (!langs.ContainsKey("Русский"))
                {
                    langs.Add("Русский", pdfElem.inputField.text);
                }
                loadPdf(pdfElem);

                res = pdfItem;
                break;
            case "pdflink":
                GameObject pdfLinkItem = Instantiate(pdfLink);
                pdfLinkItem.transform.SetParent(parent, false);

                rt = pdfLinkItem.GetComponent<RectTransform>();
                rt.localScale = Vector3.one;
                rt.anchoredPosition = new Vector2(x, y);
                rt.sizeDelta = new Vector2(w, h);

                if (page == null)
                {
                    rt.anchorMax = Vector2.up;
                    rt.anchorMin = Vector2.up;
                }

                rt.anchoredPosition = new Vector2(x, y);
                SimplePDFLink pdfLinkElem = pdfLinkItem.GetComponent<SimplePDFLink>();
                if (pdfLinkElem == null)
                {
                    break;
                }

                pdfLinkElem.inputField.text = Regex.Unescape(pdfLabel);
                pdfLinkElem.PdfName = String.IsNullOrEmpty(label) ? pdfLinkElem.inputField.text + ".pdf" : Regex.Unescape(label);
                pdfLinkElem.PdfEngName = Regex.Unescape(pdfEngLabel);

                pdfLinkElem.GetComponent<UIElement>().langs = langs;

                if (!langs.ContainsKey("Русский"))
                {
                    langs.Add("Русский", pdfLinkElem.inputField.text);
                }

                loadPdf(pdfLinkElem);

                res = pdfLinkItem;
                break;

            case "model":
                GameObject modelItem = Instantiate(ui3dModel);
                modelItem.transform.SetParent(parent, false);

                rt = modelItem.GetComponent<RectTransform>();
                rt.localScale = UnityEngine.Vector3.one;
                rt.anchoredPosition = new Vector2(x, y);
                rt.sizeDelta = new Vector2(w, h);

                if (page == null)
                {
                    rt.anchorMax = Vector2.up;
                    rt.anchorMin = Vector2.up;
                }

                rt.anchoredPosition = new Vector2(x, y);
                UIModelView modelView = modelItem.GetComponent<UIModelView>();
                if (modelView == null)
                {
                    break;
                }

                modelView.Id = id;
                // Rotation and scale are restored through the scrollbars' values.
                modelView.rotScrollbar.value = rot;
                modelView.scaleScrollbar.value = scale;

                load3dModel(modelView);

                res = modelItem;
                break;

            case "video":
                GameObject videoItem = Instantiate(uiPageVideoElement);
                videoItem.transform.SetParent(parent, false);

                rt = videoItem.GetComponent<RectTransform>();
                rt.localScale = Vector3.one;
                rt.anchoredPosition = new Vector2(x, y);
                rt.sizeDelta = new Vector2(w, h);

                if (page == null)
                {
                    rt.anchorMax = Vector2.up;
                    rt.anchorMin = Vector2.up;
                }

                rt.anchoredPosition = new Vector2(x, y);
                UIPageVideoElement videoElement = videoItem.GetComponent<UIPageVideoElement>();
                if (videoElement == null)
                {
                    break;
                }

                videoElement.VideoLink = Regex.Unescape(VideoLink);
                videoElement.IsYoutubeVideo = IsYoutubeVideo;
                res = videoItem;
                break;
            case "InteractiveSchelude":
                GameObject UIScheludeItem = Instantiate(m_prefInteractiveScheludeElement);
                UIScheludeItem.transform.SetParent(parent, false);

                rt = UIScheludeItem.GetComponent<RectTransform>();
                rt.localScale = UnityEngine.Vector3.one;
                rt.anchoredPosition = new Vector2(x, y);
                rt.sizeDelta = new Vector2(w, h);

                UIInteractiveSchelude UIS = UIScheludeItem.GetComponent<UIInteractiveSchelude>();
                if (UIS == null)
                {
                    break;
                }
                // Backslashes left by JSON escaping are removed, then the text is Base64-decoded
                // to a string and deserialized into the schedule.
                InteractiveScheludeData = InteractiveScheludeData.Replace("\\", "");
                CInteractiveSchedule res_sch = StringSerialize.Deserialize<CInteractiveSchedule>(StringSerialize.ByteArrayToStr(Convert.FromBase64String(InteractiveScheludeData)));
                UIS.m_InteractiveSchelude = res_sch;
                // The schedule-type chooser is hidden once a saved schedule is rebuilt.
                instance.m_panelChooseScheludeType.SetActive(false);

                res = UIScheludeItem;
                break;
            case "CanteenMenu":
                // The page's template has created the element already; it takes the saved place and size.
                foreach (Transform child in parent)
                {
                    UIElement canteenMenu = child.GetComponent<UIElement>();
                    if (canteenMenu != null && canteenMenu.type == ElementType.CanteenMenu)
                    {
                        canteenMenu.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
                        canteenMenu.rescaleObject.sizeDelta = new Vector2(w, h);
                        // If several CanteenMenu children exist, each is moved and the last one is
                        // returned.
                        res = canteenMenu.gameObject;
                    }
                }
                break;


            case "FeedCategory":
                GameObject FeedItem = Instantiate(FeedCategory);
                FeedItem.transform.SetParent(parent, false);

                rt = FeedItem.GetComponent<RectTransform>();
                rt.anchoredPosition = new Vector2(x, y);

                FeedItem.GetComponent<Feedback>().SaveText.transform.GetComponentInParent<InputField>().text = Regex.Unescape(SaveText);
                res = FeedItem;
                break;
            case "FeedComment":
                FeedItem = Instantiate(FeedComment);
                FeedItem.transform.SetParent(parent, false);

                rt = FeedItem.GetComponent<RectTransform>();
                rt.anchoredPosition = new Vector2(x, y);

                FeedItem.GetComponent<Feedback>().SaveText.transform.GetComponentInParent<InputField>().text = Regex.Unescape(SaveText);
                // SaveToggle is read through ToString, so it has to print as true or false for
                // bool.Parse.
                FeedItem.GetComponent<Feedback>().SaveToggleGroup[0].GetComponentInChildren<Toggle>().isOn = bool.Parse(j.GetField("SaveToggle").ToString());

                res = FeedItem;
                break;
            case "FeedContactData":
                FeedItem = Instantiate(FeedContactData);
                FeedItem.transform.SetParent(parent, false);

                rt = FeedItem.GetComponent<RectTransform>();
                rt.anchoredPosition = new Vector2(x, y);


                List<ToggleGroup> FeedItemSaveToggleGroup = FeedItem.GetComponent<Feedback>().SaveToggleGroup;
                // The toggles' panel is switched on while they are set and off again after. For
                // each group, the child whose name equals the value saved under the group's name
                // is switched on.
                FeedItemSaveToggleGroup[0].transform.parent.gameObject.SetActive(true);
                for (int i = 0; i < FeedItemSaveToggleGroup.Count; i++)
                {
                    if (j.GetField(FeedItemSaveToggleGroup[i].name))
                    {
                        foreach (Transform go in FeedItemSaveToggleGroup[i].transform)
                        {
                            if (go.name == j.GetField(FeedItemSaveToggleGroup[i].name).str)
                            {
                                go.GetComponent<Toggle>().isOn = true;
                                break;
                            }
                        }
                    }
                }
                FeedItemSaveToggleGroup[0].transform.parent.gameObject.SetActive(false);

                res = FeedItem;
                break;
            case "FeedName":
                FeedItem = Instantiate(FeedName);
                FeedItem.transform.SetParent(parent, false);

                rt = FeedItem.GetComponent<RectTransform>();
                rt.anchoredPosition = new Vector2(x, y);

                res = FeedItem;
                break;
            case "FeedRating":
                FeedItem = Instantiate(FeedRating);
                FeedItem.transform.SetParent(parent, false);

                rt = FeedItem.GetComponent<RectTransform>();
                rt.anchoredPosition = new Vector2(x, y);

                // An empty SaveText keeps the prefab's text.
                if (!String.IsNullOrEmpty(SaveText))
                {
                    FeedItem.GetComponent<Feedback>().SaveText.transform.GetComponentInParent<InputField>().text = Regex.Unescape(SaveText);
                }

                FeedItem.GetComponent<Feedback>().SaveToggleGroup[0].transform.parent.gameObject.SetActive(true);
                foreach (Transform go in FeedItem.GetComponent<Feedback>().SaveToggleGroup[0].transform)
                {
                    if (go.name == j.GetField(FeedItem.GetComponent<Feedback>().SaveToggleGroup[0].name).str)
                    {
                        go.GetComponent<Toggle>().isOn = true;
                        break;
                    }
                }
                FeedItem.GetComponent<Feedback>().SaveToggleGroup[0].transform.parent.gameObject.SetActive(false);
                res = FeedItem;
                break;
            case "FeedBtnPlus":
                FeedItem = Instantiate(FeedPlusBtn);
                FeedItem.transform.SetParent(parent, false);

                rt = FeedItem.GetComponent<RectTransform>();
                rt.anchoredPosition = new Vector2(x, y);

                res = FeedItem;
                break;

            case "audio":
                GameObject pageAudio = Instantiate(uiPageAudioElement);
                pageAudio.transform.SetParent(parent, false);

                rt = pageAudio.GetComponent<RectTransform>();
                rt.localScale = Vector3.one;
                rt.anchoredPosition = new Vector2(x, y);
                rt.sizeDelta = new Vector2(w, h);

                if (page == null)
                {
                    rt.anchorMax = Vector2.up;
                    rt.anchorMin = Vector2.up;
                }

                rt.anchoredPosition = new Vector2(x, y);

                UIPageAudio pageAudioScript = pageAudio.GetComponent<UIPageAudio>();

                // Audio is loaded only when a file name was saved.
                if (!string.IsNullOrEmpty(name))
                {
                    loadAudio(Regex.Unescape(name), pageAudioScript);
                }

                res = pageAudio;
                break;
            case "videoFeedback":

                GameObject videoFeedback = Instantiate(uiPageVideoFeedback);
                videoFeedback.transform.SetParent(parent, false);

                rt = videoFeedback.GetComponent<RectTransform>();
                rt.localScale = Vector3.one;
                rt.anchoredPosition = new Vector2(x, y);
                rt.sizeDelta = new Vector2(w, h);

                if (page == null)
                {
                    rt.anchorMax = Vector2.up;
                    rt.anchorMin = Vector2.up;
                }

                rt.anchoredPosition = new Vector2(x, y);

                videoFeedback.GetComponent<UIPageVideoFeedback>().LoadJson(subContent);

                res = videoFeedback;
                break;
            // Unknown types return null.
            default:
                break;
        }

        return res;
    }

    /// <summary>
    /// Rebuilds the editor from layout JSON in a fixed order: theme, map, interface flags, ticker,
    /// date and time, currency, weather and available medium; then, if there are pages,
    /// orientation, banner, custom logo, slider, background, logo, main buttons, pages, mask
    /// toggles, button links, extra images, the first page's activation and navigation. Orientation
    /// comes before the pages because new pages clone pageOne, whose size it sets.
    /// </summary>
    void render(string data)
    {
        JSONObject menu = new JSONObject(data);

        JSONObject colorThemeN = menu.GetField("colorTheme");
        Transform colorThemes = mainPageSettings.transform.Find("ColorThemes");
        // The first theme under ColorThemes is used when the JSON names none or a name that
        // matches no child.
        ColorTheme colorTheme = colorThemes.GetChild(0).GetComponent<ColorTheme>();
        if (colorThemeN)
        {
            foreach (Transform theme in colorThemes)
            {
                if(theme.name == colorThemeN.str)
                {
                    colorTheme = theme.GetComponent<ColorTheme>();
                    break;
                }
            }
        }

        // Custom themes get the whole JSON so SetCustomTheme can read CustomThemeData.
        if (colorTheme.name == "CustomTheme")
        {
            SetCustomTheme(colorTheme, data);
        }
        else
        {
            SetColorTheme(colorTheme);
        }

        var mapItem = menu.GetField("DynamicMap");
        Debug.Log(mapItem);
        if (mapItem)
        {
            Debug.Log("Start map");
            MapSettings mapSet = DynamicMap.GetComponent<MapSettings>();
            // Width and height are applied only when positive.
            if (mapItem.HasField("w") && mapItem.GetField("w").n > 0)
            {
                mapSet.background.GetComponent<RectTransform>().sizeDelta = new Vector2(mapItem.GetField("w").n, mapSet.background.GetComponent<RectTransform>().sizeDelta.y);

            }
            if (mapItem.HasField("h") && mapItem.GetField("h").n > 0)
            {
                mapSet.background.GetComponent<RectTransform>().sizeDelta = new Vector2(mapSet.background.GetComponent<RectTransform>().sizeDelta.x, mapItem.GetField("h").n);
                
            }
            if (mapItem.HasField("map"))
            {
                FileManager.addToRender(mapItem.GetField("map").str, mapSet.background);
            }
            {

                // Each point with x and y becomes a terminal with its optional description; each
                // line is a list of x/y points.
                if (mapItem.HasField("PointTerminals"))
                {
                    var points = mapItem.GetField("PointTerminals").GetField("Points");
                    for (int i = 0; i < points.Count; i++)
                    {
                        if (points[i].HasField("x") && points[i].HasField("y"))
                        {
                            ClickMap.instance.AddTerminal(new Vector2(points[i].GetField("x").f, points[i].GetField("y").f), false, points[i].HasField("Description") ? Regex.Unescape(points[i].GetField("Description").str) : "");
                            
                        }
                    }
                    var lines = mapItem.GetField("PointTerminals").GetField("Lines");
                    for (int i = 0; i < lines.Count; i++)
                    {
                        List<Vector2> line = new List<Vector2>();
                        for (int j = 0; j < lines[i].Count; j++)
                        {

                            line.Add(new Vector2(lines[i][j].GetField("x").f, lines[i][j].GetField("y").f));
                        }
                        ClickMap.instance.AddLine(line, false);
                    }
                }

            }


        }
        
        //Интерфейс
        JSONObject interfaceElements = menu.GetField("interfaceElements");
        // Only fields present are applied; UpdateUI then refreshes the interface from the flags.
        if (interfaceElements)
        {
            if (interfaceElements.HasField("isBannerEnable"))
            {
                Constructor.instance.interfaceElements.isBannerEnable = interfaceElements.GetField("isBannerEnable").b;
            }

            if (interfaceElements.HasField("isInfoWidgetsEnable"))
            {
                Constructor.instance.interfaceElements.isInfoWidgetsEnable = interfaceElements.GetField("isInfoWidgetsEnable").b;
            }

            if (interfaceElements.HasField("isDeveloperWidgetsEnable"))
            {
                Constructor.instance.interfaceElements.isDeveloperWidgetsEnable = interfaceElements.GetField("isDeveloperWidgetsEnable").b;
            }

            if (interfaceElements.HasField("isAvailableMediumEnable"))
            {
                Constructor.instance.interfaceElements.isAvailableMediumEnable = interfaceElements.GetField("isAvailableMediumEnable").b;
            }

            if (interfaceElements.HasField("isMuseumGidBannerEnable"))
            {
                Constructor.instance.interfaceElements.isMuseumGidBannerEnable = interfaceElements.GetField("isMuseumGidBannerEnable").b;
            }

            Constructor.instance.interfaceElements.UpdateUI();
        }

        JSONObject ticker = menu.GetField("ticker");

        if (ticker)
        {
            // text and speed are read whenever a ticker section exists; eng_text only when
            // present.
            tickerSettings.text = Regex.Unescape(ticker.GetField("text").str);

            if (ticker.GetField("eng_text"))
            {
                tickerSettings.engText = Regex.Unescape(ticker.GetField("eng_text").str);
            }

            tickerSettings.speed = ticker.GetField("speed").f;
        }

        JSONObject datetime = menu.GetField("datetime");
        if (datetime) {
            JSONObject date = datetime.GetField("date");
            if (date) {
                if (date.GetField("enable").b)
                {
                    dateSettings.SwitchOn();
                }
                else
                {
                    dateSettings.SwitchOff();
                }

                // A format containing a backslash has the characters at index 6 and then at index
                // 2 removed before lookup; removing the later one first keeps the earlier index in
                // place. A value not in dateFormatValues yields -1.
                if (date.HasField("FormatDate"))
                {
                    string tf = date.GetField("FormatDate").str;

                    if (tf.IndexOf("\\") != -1)
                    {
                        tf = date.GetField("FormatDate").str.Remove(6, 1);
                        tf = tf.Remove(2, 1);
                    }
                    dateSettings.dropdown.value = Array.IndexOf(dateSettings.dateFormatValues, tf);
                }
            }
            JSONObject time = datetime.GetField("time");
            if (time) {
                if (time.GetField("enable").b)
                {
                    timeSettings.SwitchOn();
                }
                else
                {
                    timeSettings.SwitchOff();
                }

                if (time.HasField("UTCTime"))
                {
                    // The shift is looked up as an int among shiftUTCValues.
                    timeSettings.dropdown.value = Array.IndexOf(timeSettings.shiftUTCValues, (int)time.GetField("UTCTime").i);
                }
            }
        }

        JSONObject currency = menu.GetField("currency");

        if (currency)
        {
            if (currency.GetField("enable").b)
            {
                currencySettings.SwitchOn();
            }
            else
            {
                currencySettings.SwitchOff();
            }
        }

        JSONObject weather = menu.GetField("weather");

        if (weather)
        {
            // The enable flag is optional here, unlike currency; the city fields come from the
            // ticker section, where the serializers put them.
            if (weather.GetField("enable"))
            {
                if (weather.GetField("enable").b)
                {
                    weatherSettings.SwitchOn();
                }
                else
                {
                    weatherSettings.SwitchOff();
                }
            }

            weatherSettings.city = Regex.Unescape(ticker.GetField("city").str);
            weatherSettings.engCity = Regex.Unescape(ticker.GetField("engCity").str);
            weatherSettings.cityId = ticker.GetField("cityId").str;
        }

        JSONObject availableMedium = menu.GetField("availableMedium");
        if (availableMedium)
        {
            // With no saved data the bar falls back to Defaults.
            mainPageSettings.availableMedium.GetComponent<AvailableMedium>().LoadJson(availableMedium);
            mainPageSettings.availableMedium.GetComponent<AvailableMedium>().availableMediumSettings.UpdateUI();
        }
        else
        {
            mainPageSettings.availableMedium.GetComponent<AvailableMedium>().Defaults();
        }

        JSONObject jpages = menu.GetField("pages");

        // No pages: only the locked main page is built, as Start does on failure, and render
        // stops, so orientation, images and buttons are not restored.
        if (jpages == null)
        {
            CreateNewPage(PageTemplate.Free);
            GameObject item = pageMenu.GetComponent<Paginator>().pageItems[0];
            InputField text = item.GetComponentInChildren<InputField>();
            text.text = "ГЛАВНАЯ";
            text.enabled = false;
            foreach (var delButton in item.GetComponentsInChildren<Button>())
            {
                Destroy(delButton.gameObject);
            }
            return;
        }

        // A missing or unknown orientation falls back to Vertical.
        if (menu.GetField("orientation") != null)
        {
            string o = menu.GetField("orientation").str;
            if (o == "Horizontal")
            {
                Horizontal();
            }
            else if (o == "Horizontal54")
            {
                Horizontal54();
            }
            else
            {
                Vertical();
            }

        }
        else
        {
            Vertical();
        }




        //Фон
        JSONObject bannerN = menu.GetField("banner");
        if (bannerN != null)
        {
            JSONObject banner = bannerN;
            mainPageSettings.bannerLoaded = banner.GetField("loaded").b;
            if (mainPageSettings.bannerLoaded)
            {
                Debug.Log("Load image to cache");

                FileManager.addToRender(banner.GetField("name").str, mainPageSettings.bannerButton);

                // Placeholder children of a loaded banner are hidden.
                foreach (Transform child in mainPageSettings.bannerButton.transform)
                {
                    child.gameObject.SetActive(false);
                }
            }
        }

        JSONObject logoCustomN = menu.GetField("logoCustom");
        if (logoCustomN != null) {
            JSONObject logoCustom = logoCustomN;
            mainPageSettings.logoCustomLoaded = logoCustom.GetField("loaded").b;
            if (mainPageSettings.logoCustomLoaded) {
                Debug.Log("Load image to cache");

                FileManager.addToRender(logoCustom.GetField("name").str, mainPageSettings.logoCustomButton);

                foreach (Transform child in mainPageSettings.logoCustomButton.transform) {
                    child.gameObject.SetActive(false);
                }
            }
        }

        JSONObject sliderN = menu.GetField("slider");

        if (sliderN != null)
        {

            UI.Pagination.PagedRect slider;

            if (mainPageSettings.transform.Find("BannerSlider").gameObject.activeSelf)
            {
                slider = mainPageSettings.transform.Find("BannerSlider").GetComponent<UI.Pagination.PagedRect>();
            }
            else if (mainPageSettings.transform.Find("BannerSliderMuseumGid").gameObject.activeSelf)
            {
                slider = mainPageSettings.transform.Find("BannerSliderMuseumGid").GetComponent<UI.Pagination.PagedRect>();
            }
            else
            {
                slider = mainPageSettings.transform.Find("BannerSlider").GetComponent<UI.Pagination.PagedRect>();
            }

            JSONObject banners = sliderN.GetField("banners");

            foreach (JSONObject bannerJson in banners.list)
            {
                // Each saved entry adds a page from the template, titled by its 1-based count;
                // entries without a name stay empty pages.
                UI.Pagination.Page page = slider.AddPageUsingTemplate();
                page.PageTitle = "Page " + slider.NumberOfPages;

                RawImage img = page.transform.Find("BannerButton").GetComponent<RawImage>();

                if (bannerJson.GetField("name"))
                {
                    FileManager.addToRender(bannerJson.GetField("name").str, img);
                    foreach (Transform child in img.transform)
                    {
                        child.gameObject.SetActive(false);
                    }

                    if (bannerJson.GetField("lang") && !string.IsNullOrEmpty(bannerJson.GetField("lang").str))
                    {
                        string lang = Regex.Unescape( bannerJson.GetField("lang").str );
                        img.GetComponent<BannerButton>().lang = lang;
                    }
                }
            }

            if (slider.Pages.Count > 0)
            {
                slider.ShowFirstPage();
            }
        }

        //Background
        JSONObject backgroundData = menu.GetField("background");
        if (backgroundData != null)
        {
            
            FileManager.addToRender(backgroundData.GetField("name").str, mainPageSettings.background);
        }

        // Marked loaded even when the JSON had no background.
        mainPageSettings.backgroundLoaded = true;

        if (backgroundData != null && backgroundData.GetField("url"))
        {
            Constructor.instance.transform.Find("ChooseButtonBackgroundWindow").GetComponent<ChooseLogoDynamic>().noImage.transform.Find("SiteAsBg").Find("SiteAsBgInputField").GetComponent<InputField>().text = Regex.Unescape(backgroundData.GetField("url").str);
        }

        JSONObject logoData = menu.GetField("logo");
        if (logoData != null)
        {
            
            mainPageSettings.logoLoaded = logoData.GetField("loaded").b;
            if (mainPageSettings.logoLoaded)
            {
                FileManager.addToRender(logoData.GetField("name").str, mainPageSettings.logoButton);

                foreach (Transform child in mainPageSettings.logoButton.transform)
                {
                    child.gameObject.SetActive(false);
                }

                // White keeps the logo texture untinted.
                mainPageSettings.logoButton.color = Color.white;
            }
        }

        // Buttons with their saved link indexes. Links can point to pages not built yet, so they
        // are resolved after the page loop.
        Dictionary<UIButton, int> indexies = new Dictionary<UIButton, int>();

        JSONObject mainButtons = menu.GetField("mainButtons");//main buttons
        if (mainButtons != null)
        {


            JSONObject viewType = mainButtons.GetField("viewType");

            if (viewType != null)
            {
                addButtonWindow.viewType = (MainButtonViewType)Enum.Parse(typeof(MainButtonViewType), viewType.str);
            }
            else
            {
                addButtonWindow.viewType = MainButtonViewType.Button;
            }

            JSONObject jbuttons = mainButtons.GetField("buttons");

            if (jbuttons != null)
            {
                // A Button-view save whose first button has an empty icon and a backgroundColor is
                // treated as Tile view.
                if (addButtonWindow.viewType == MainButtonViewType.Button && jbuttons.Count > 0)
                {

                    if (jbuttons[0].HasField("icon") && String.IsNullOrEmpty(jbuttons[0].GetField("icon").str) && jbuttons[0].HasField("backgroundColor"))
                    {
                        addButtonWindow.viewType = MainButtonViewType.Tile;
                    }
                }

                // The Tile container is shown before any tile is created, since tiles are built
                // inside it.
                if (addButtonWindow.viewType == MainButtonViewType.Tile)
                {
                    modernMainButtons.SetActive(true);
                }


                foreach (JSONObject jbutton in jbuttons.list)
                {
                    UnityEngine.UI.Image icon = null;
                    string iconName = jbutton.GetField("icon").str;
                    // Icons are matched by sprite name, first among the regular icons, then the
                    // exclusive ones, else the first regular icon is used.
                    foreach (UnityEngine.UI.Image candidate in addButtonWindow.icons)
                    {
                        if (candidate.sprite.name == iconName)
                        {

                            icon = candidate;
                            break;
                        }
                    }

                    if (!icon)
                    {
                        foreach (Transform child in addButtonWindow.exclusiveIcons.transform)
                        {
                            UnityEngine.UI.Image candidate = child.GetComponent<UnityEngine.UI.Image>();
                            if (candidate.sprite.name == iconName)
                            {
                                icon = candidate;
                                break;
                            }
                        }
                    }

                    if (!icon)
                    {
                        icon = addButtonWindow.icons[0];
                    }

                    string text = Regex.Unescape(jbutton.GetField("text").str);
                    string engText = jbutton.GetField("engText") ? Regex.Unescape(jbutton.GetField("engText").str) : "";
                    int link = (int)jbutton.GetField("link").i;

                    if (addButtonWindow.viewType == MainButtonViewType.Button)
                    {
                        GameObject item = createMainMenuButton(icon, text, engText);
                        MainMenuBotton iconButton = item.GetComponent<MainMenuBotton>();
                        iconButton.iconImage = icon;

                        // The background color is applied only when all four parts exist.
                        if (jbutton.HasField("color_r") && jbutton.HasField("color_g") && jbutton.HasField("color_b") && jbutton.HasField("color_alpha"))
                        {
                            item.GetComponent<Image>().color = new Color(jbutton.GetField("color_r").f, jbutton.GetField("color_g").f, jbutton.GetField("color_b").f, jbutton.GetField("color_alpha").f);
                        }

                        if (jbutton.HasField("textColor_r") || jbutton.HasField("textColor_g") || jbutton.HasField("textColor_b") || jbutton.HasField("textColor_alpha"))
                        {
                            // The text color tints both the icon image and the label.
                            iconButton.transform.Find("ImageBox").Find("Image").GetComponent<RawImage>().color = new Color(jbutton.GetField("textColor_r").f, jbutton.GetField("textColor_g").f, jbutton.GetField("textColor_b").f, jbutton.GetField("textColor_alpha").f);
                            iconButton.transform.Find("TextBox").Find("Text").GetComponent<Text>().color = new Color(jbutton.GetField("textColor_r").f, jbutton.GetField("textColor_g").f, jbutton.GetField("textColor_b").f, jbutton.GetField("textColor_alpha").f);
                        }

                        if (jbutton.HasField("CustomPosition"))
                        {
                            if (jbutton.GetField("CustomPosition").b)
                            {
                                // The coroutine lets the row lay the button out first, then fixes
                                // it at the saved spot.
                                StartCoroutine(loadButtons(data, jbutton, iconButton));
                            }
                            else
                            {
                                iconButton.transform.parent.GetComponent<HorizontalLayoutGroup>().enabled = true;
                            }
                        }
                    }

                    if (addButtonWindow.viewType == MainButtonViewType.Tile)
                    {
                        GameObject item = createModernMainMenuButton(icon, text, engText);
                        item.GetComponent<MainMenuBotton>().iconImage = icon;

                        string backgroundImageName = jbutton.GetField("backgroundImage") ? Regex.Unescape(jbutton.GetField("backgroundImage").str) : null;
                      

                        if (backgroundImageName != null)
                        {
                            item.GetComponent<MainMenuBotton>().NameBackgroundImage = backgroundImageName;
                            FileManager.addToRender(backgroundImageName, item.GetComponent<RawImage>());
                        }

                        string backgroundColor = jbutton.GetField("backgroundColor") ? jbutton.GetField("backgroundColor").str : null;

                        if (backgroundColor != null)
                        {
                            Color tColor = new Color();
                            ColorUtility.TryParseHtmlString(backgroundColor, out tColor);
                            item.GetComponent<MainMenuBotton>().backgroundButton = tColor;
                            item.GetComponent<RawImage>().color = tColor;
                        }
                    }

                    // url and urlEng go to the button just created, which is the last in
                    // iconMainButtons for either view.
                    if (jbutton.GetField("url") != null && jbutton.GetField("url").str != "")
                    {
                        iconMainButtons[iconMainButtons.Count - 1].url = Regex.Unescape(jbutton.GetField("url").str);
                    }

                    if (jbutton.GetField("urlEng") && !string.IsNullOrEmpty(jbutton.GetField("urlEng").str))
                    {
                        iconMainButtons[iconMainButtons.Count - 1].urlEng = Regex.Unescape(jbutton.GetField("urlEng").str);
                    }

                    // Each new button is recorded with its link so pageLink can be set after the
                    // pages exist.
                    indexies.Add(iconMainButtons[iconMainButtons.Count - 1], link);
                }
            }

            MainMenu.Instance.LoadModulesButton();
        }

        Paginator paginator = pageMenu.GetComponent<Paginator>();
        List<GameObject> menuItems = paginator.pageItems;

        foreach (JSONObject jpage in jpages.list)
        {
            // Template: the saved name when present, GridWithLeftMenu for pages with sub_pages,
            // otherwise Grid. The main-page entry has neither, so it becomes a Grid page and,
            // being first, starts empty.
            PageTemplate template = PageTemplate.Grid;
            if (jpage.GetField("template"))
            {
                template = (PageTemplate)Enum.Parse(typeof(PageTemplate), jpage.GetField("template").str);
            }
            else if (jpage.GetField("sub_pages") != null)
            {
                template = PageTemplate.GridWithLeftMenu;
            }
            int pageId = CreateNewPage(template);
            Page page;

            if (template == PageTemplate.GridWithLeftMenu)
            {
                // The new page is activated before its sub-pages are added, and the page's menu
                // entry, the last item, takes the page name.
                ActivatePage(pageId);
                menuItems[menuItems.Count - 1].GetComponentInChildren<InputField>().text = Regex.Unescape(jpage.GetField("name").str);
                page = pages[pageId];
                foreach (JSONObject subPage in jpage.GetField("sub_pages").list)
                {
               
                    string subPageName = Regex.Unescape(subPage.GetField("name").str);
                    string subPageURL = subPage.GetField("url") ? Regex.Unescape(subPage.GetField("url").str) : "";
                    // Each sub-page adds a left-menu button and a container, the last one in the
                    // page's list, which receives its elements.
                    page.AddLeftMenuButton(leftMenuButton, subPageName, menuItems.Count - 1, subPageURL);
                    UIContainer container = page.pageLeftMenu.containers[page.pageLeftMenu.containers.Count - 1];
                    // Only the first layout entry of each sub-page is used, and its content holds
                    // the elements. Types renderElement cannot rebuild (datetime, mark, CanteenMenu)
                    // come back as null and are skipped, as in a page's container.
                    foreach (JSONObject it in subPage.GetField("layout")[0].GetField("content").list)
                    {
                        GameObject item = renderElement(it, container.container.transform, indexies);
                        if (item)
                        {
                            container.addElement(item.GetComponent<UIElement>());
                        }
                    }
                    // The container sizes to its elements and refreshes its scrollbar.
                    container.SetAutoSize();

                    container.GetComponent<UIContainer>().UpdateVerticalScrollbar();
                }
            }
            else
            {
                page = pages[pageId];

                foreach (JSONObject j in jpage.GetField("layout").list)
                {
                    // Elements go straight onto the page and keep their own anchors;
                    // gatherNeighbour then runs on the page's container.
                    renderElement(j, page.transform, indexies);
                }

                page.container.GetComponent<UIContainer>().gatherNeighbour();


                menuItems[menuItems.Count - 1].GetComponentInChildren<InputField>().text = Regex.Unescape(jpage.GetField("name").str);
            }

            // Page background colors use the same hex parsing as tile colors.
            if (jpage.GetField("backgroundColor") != null)
            {
                Color tColor = new Color();
                ColorUtility.TryParseHtmlString(jpage.GetField("backgroundColor").str,out tColor);
                
                page.ChangeBackground(tColor);
            }
        }

        // The mask toggles are set after all pages exist.
        if (backgroundData != null && backgroundData.HasField("narrowMargin"))
        {
            pageMask.transform.Find("Image").Find("NarrowMarginToggle").GetComponent<Toggle>().isOn = backgroundData.GetField("narrowMargin").b;
        }

        if (backgroundData != null && backgroundData.HasField("templatePage"))
        {
            pageMask.transform.Find("Image").Find("TemplatePageToggle").GetComponent<Toggle>().isOn = backgroundData.GetField("templatePage").b;
        }

        foreach (var item in indexies)
        {
            // Indexes outside the menu, such as -1 for no link, leave pageLink unset.
            if (item.Value >= 0 && item.Value < paginator.pageItems.Count)
            {
                item.Key.pageLink = paginator.pageItems[item.Value];
            }
        }

        JSONObject images = menu.GetField("images");
        if (images)
        {
            foreach (JSONObject img in images.list)
            {
                string name = Regex.Unescape(img.GetField("name").str);
                string urn = Regex.Unescape(img.GetField("urn").str);
                // Extra images listed by name and urn are loaded from the cache or the server.
                loadImage(name, urn);
            }
        }

        // The main page is shown and its menu entry locked: the name field is disabled and its
        // buttons destroyed.
        if (menuItems.Count > 0)
        {
            ActivatePage(0);
            menuItems[0].GetComponent<SwitchButton>().Switch();
            menuItems[0].GetComponentInChildren<InputField>().enabled = false;

            foreach (var delButton in menuItems[0].GetComponentsInChildren<Button>())
            {
                Destroy(delButton.gameObject);
            }
        }

        // Navigation is taken from the save only while NavigationDataHolder reports no changes of
        // its own, so points changed in this session are kept.
        if (menu.HasField("navigation") && !NavigationDataHolder.HasChenged)
        {
            JSONObject navigationObj = menu.GetField("navigation");
            List<PointInfo> listPoints = JsonConvert.DeserializeObject<List<PointInfo>>(Regex.Unescape(navigationObj.GetField("listPoints").str));
            Vector3 startPos = JsonConvert.DeserializeObject<Vector3>(Regex.Unescape(navigationObj.GetField("startPoint").str));

            NavigationDataHolder.FillList(listPoints);
            NavigationDataHolder.StartPos = startPos;
        }
    }

    /// <summary>
    /// Enables the row's layout for one frame so it places the button, then disables it and moves
    /// the button to the saved x and y; with the layout off, the row no longer repositions the
    /// button.
    /// </summary>
    IEnumerator loadButtons(string data, JSONObject buttonJSON, MainMenuBotton mmButton)
    {
        mmButton.transform.parent.GetComponent<HorizontalLayoutGroup>().enabled = true;
        yield return new WaitForEndOfFrame();
        mmButton.transform.parent.GetComponent<HorizontalLayoutGroup>().enabled = false;
        mmButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(buttonJSON.GetField("x").f, buttonJSON.GetField("y").f);
        yield return null;
    }

    /// <summary>
    /// Reads a cached file in full and hands a texture named after the file to callback. Yielding
    /// the stream, which Unity does not treat as an instruction, delays the read by one frame.
    /// </summary>
    IEnumerator loadImageFromCache(string path, string name, Action<Texture2D> callback)
    {
        // 1x1 placeholder; LoadImage replaces its size and contents with the decoded image.
        Texture2D tex = new Texture2D(1, 1);

        FileStream sourceStream = new FileStream(path, FileMode.Open, FileAccess.Read);
        yield return sourceStream;

        try
        {
            using (sourceStream)
            {
                byte[] imgBytes = new byte[sourceStream.Length];

                int numBytesToRead = (int)sourceStream.Length;
                int numBytesRead = 0;

                // Read may return fewer bytes than asked, so it loops until the length is read or
                // 0 signals the end.
                while (numBytesToRead > 0)
                {
                    int n = sourceStream.Read(imgBytes, numBytesRead, numBytesToRead);
                    if (n == 0)
                        break;

                    numBytesRead += n;
                    numBytesToRead -= n;
                }

                tex.name = name;
                tex.LoadImage(imgBytes);
                
                callback(tex);
                yield break;
            }
        }
        catch (IOException ex)
        {
            // Only IOExceptions raised while reading are caught and logged, and callback is then
            // not called.
            Debug.Log(ex.Message);
        }
    }

    /// <summary>
    /// True when path resolves inside cacheDir. Full paths remove .. segments before the prefix
    /// test, and the trailing separator keeps a sibling folder from matching: with cacheDir
    /// /data/cache, /data/cache/../x.png becomes /data/x.png and fails, and /data/cache2/a fails
    /// too. Case is ignored, and an empty cacheDir means the current folder.
    /// </summary>
    private bool IsInCacheDir(string path)
    {
        string root = Path.GetFullPath(string.IsNullOrEmpty(cacheDir) ? "." : cacheDir)
            .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Loads an image by name from the cache or, if it is not cached, from the server by urn;
    /// FileManager.imageLoaded receives it in either case. Names that lead outside the cache folder
    /// are rejected.
    /// </summary>
    void loadImage(string name, string urn)
    {
        string cachedFile = Path.Combine(cacheDir, name);
        if (!IsInCacheDir(cachedFile))
        {
            Debug.Log("Invalid image name: " + name);
            return;
        }
        if (File.Exists(cachedFile))
        {
            StartCoroutine(loadImageFromCache(cachedFile, name, FileManager.imageLoaded));
            // For three fixed names the server copy is requested even when a cached copy exists,
            // so these can be loaded twice.
            if(name=="banner.jpg" || name == "background.jpg" || name == "logo.jpg")
            DataTransfer.loadImage(urn, name, FileManager.imageLoaded);
        }
        else
            DataTransfer.loadImage(urn, name, FileManager.imageLoaded);
    }

    /// <summary>
    /// Loads the view's main PDF from the cache into pdfByteArray and the view, or asks the server;
    /// the English file is fetched the same way into pdfByteArrayEng when a name is set. An invalid
    /// main name stops both.
    /// </summary>
    void loadPdf(SimplePDFView pdfView)
    {
        string cachedFile = Path.Combine(cacheDir, pdfView.PdfName);
        if (!IsInCacheDir(cachedFile))
        {
            Debug.Log("Invalid pdf name: " + pdfView.PdfName);
            return;
        }
        if (File.Exists(cachedFile))
        {
            FileStream sourceStream = new FileStream(cachedFile, FileMode.Open, FileAccess.Read);
            try
            {
                using (sourceStream)
                {
                    byte[] imgBytes = new byte[sourceStream.Length];

                    int numBytesToRead = (int)sourceStream.Length;
                    int numBytesRead = 0;

                    while (numBytesToRead > 0)
                    {
                        int n = sourceStream.Read(imgBytes, numBytesRead, numBytesToRead);
                        if (n == 0)
                            break;

                        numBytesRead += n;
                        numBytesToRead -= n;
                    }

                    pdfView.pdfByteArray = imgBytes;
                    pdfView.SetDocument(pdfView.pdfByteArray);
                }
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
            }
        }
        else
            DataTransfer.loadPdf(pdfView);

        // EN
        if (!String.IsNullOrEmpty(pdfView.PdfEngName) && IsInCacheDir(Path.Combine(cacheDir, pdfView.PdfEngName)))
        {
            cachedFile = Path.Combine(cacheDir, pdfView.PdfEngName);
            if (File.Exists(cachedFile))
            {
                // The English copy is only stored; SetDocument is called for the main copy alone.
                pdfView.pdfByteArrayEng = File.ReadAllBytes(cachedFile);
            }
            else
            {
                DataTransfer.loadPdf(pdfView, false);
            }
        }
    }

    /// <summary>
    /// Link variant: the bytes are stored but nothing is displayed, and there is no English copy.
    /// </summary>
    void loadPdf(SimplePDFLink pdfLink)
    {
        string cachedFile = Path.Combine(cacheDir, pdfLink.PdfName);
        if (!IsInCacheDir(cachedFile))
        {
            Debug.Log("Invalid pdf name: " + pdfLink.PdfName);
            return;
        }
        if (File.Exists(cachedFile))
        {
            FileStream sourceStream = new FileStream(cachedFile, FileMode.Open, FileAccess.Read);
            try
            {
                using (sourceStream)
                {
                    byte[] imgBytes = new byte[sourceStream.Length];

                    int numBytesToRead = (int)sourceStream.Length;
                    int numBytesRead = 0;

                    while (numBytesToRead > 0)
                    {
                        int n = sourceStream.Read(imgBytes, numBytesRead, numBytesToRead);
                        if (n == 0)
                            break;

                        numBytesRead += n;
                        numBytesToRead -= n;
                    }

                    pdfLink.pdfByteArray = imgBytes;
                }
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
            }
        }
        else
            DataTransfer.loadPdf(pdfLink);
    }

    /// <summary>
    /// Passes the bytes to DataTransfer.savePdf only for names inside the cache that are not there
    /// yet, so an existing file is never overwritten.
    /// </summary>
    public void savePdf(string name, byte[] pdfBytes)
    {
        if (IsInCacheDir(Path.Combine(cacheDir, name)) && !File.Exists(Path.Combine(cacheDir, name))) // Записываем если отсутвует
        {
            DataTransfer.savePdf(name, pdfBytes);
        }
    }

    /// <summary>
    /// Delegates to DataTransfer by id; no cacheDir path is built here.
    /// </summary>
    public void save3dModel(string id, byte[] objBytes)
    {
        DataTransfer.save3dModel(id, objBytes);
    }

    public void load3dModel(UIModelView modelView)
    {
        DataTransfer.load3dModel(modelView);
    }

    /// <summary>
    /// Same rule as savePdf: only new files inside the cache are passed on.
    /// </summary>
    public void saveAudio(string name, byte[] objBytes)
    {
        if (IsInCacheDir(Path.Combine(cacheDir, name)) && !File.Exists(Path.Combine(cacheDir, name)))
        {
            print("net save");
            Debug.Log(objBytes);
            DataTransfer.saveAudio(name, objBytes);
        }
    }

    /// <summary>
    /// Cached audio is loaded by the element's own coroutine, run on this component; otherwise
    /// DataTransfer loads it.
    /// </summary>
    public void loadAudio(string name, UIPageAudio pageAudio)
    {
        string cachedFile = Path.Combine(cacheDir, name);
        if (!IsInCacheDir(cachedFile))
        {
            Debug.Log("Invalid audio name: " + name);
            return;
        }
        if (File.Exists(cachedFile))
        {
            StartCoroutine(pageAudio.loadAudioFromCache(name, cachedFile));
        }
        else
            DataTransfer.loadAudio(name, pageAudio);
    }

    /// <summary>
    /// Finds every menu item whose page is pages[id] and activates it by position; when several
    /// match, each is activated in turn and the last one wins.
    /// </summary>
    public void ActivatePage(int id)
    {
        Page page = pages[id];

        List<GameObject> menuItems = pageMenu.GetComponent<Paginator>().pageItems;
        int menuItemId = 0;
        foreach (GameObject menuItem in menuItems)
        {
            if(menuItem.GetComponent<SwitchButton>().page == page)
            {
                ActivatePageItem(menuItemId);
            }
            menuItemId++;
        }
    }

    /// <summary>
    /// Hides all pages, then shows the main page with the given page over it, and the shadow.
    /// </summary>
    public void ActivatePage(Page page)
    {
        foreach (Page p in pages)
        {
            p.hide();
        }

        pages[0].show();

        page.show();

        showShadow();
    }

    /// <summary>
    /// The last menu item's switch is disabled before the chosen item is switched on and shown.
    /// </summary>
    public void ActivatePageItem(int id)
    {
        List<GameObject> menuItems = pageMenu.GetComponent<Paginator>().pageItems;

        menuItems[menuItems.Count - 1].GetComponent<SwitchButton>().diableSwitch();
        SwitchButton menuItem = menuItems[id].GetComponent<SwitchButton>();
        menuItem.Switch();

        ActivatePageItem(menuItem);
    }

    /// <summary>
    /// The main page stays visible under every page. Choosing it hides the mask and disables all
    /// tools; other pages show the mask and reset their tools, and feedback pages allow only text
    /// blocks and feedback parts.
    /// </summary>
    public void ActivatePageItem(SwitchButton switchButton)
    {
        foreach (Page p in pages)
        {
            p.hide();
        }

        pages[0].show();

        if (switchButton.page != pages[0].GetComponent<Page>())
        {
            showShadow();
            switchButton.page.show();
            switchButton.page.DefaultComponents();
            if (switchButton.page.template == PageTemplate.Feedback)
            {
                switchButton.page.DisableAllComponent();
                switchButton.page.ActivateComponent(new e_ComponentsTool[]
                {
                    e_ComponentsTool.TextBlock,
                    e_ComponentsTool.Feedback
                });
            }
        }
        else
        {
            pageMask.SetActive(false);
            switchButton.page.DisableAllComponent();
        }
    }

    /// <summary>
    /// Index of the first switched item. With none it returns the last index, and -1 for an empty
    /// menu.
    /// </summary>
    public int GetActivePageItemId()
    {
        Paginator paginator = pageMenu.GetComponent<Paginator>();

        int i = 0;
        foreach (GameObject menuItem in paginator.pageItems)
        {
            SwitchButton switchButton = menuItem.GetComponent<SwitchButton>();
            if (switchButton.switched)
            {
                return i;
            }
            i++;
        }

        return i - 1;
    }

    /// <summary>
    /// Asks for a .obj file, adds a 3D model element on the current page and hands it the path and
    /// the file bytes. It goes on only if the callback has set path by the time OpenFilePanel
    /// returns; a cancel or an empty path ends here.
    /// </summary>
    public void Open3dModel()
    {
        string path = "";

        FileBrowser.OpenFilePanel(
        title: "3D модель Wavefront",
        startDirectory: Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
        extensions: new string[] { "obj" },
        buttonText: "Open",
        callback: (canceled, filePath) =>
        {

            if (canceled)
            {
                Debug.Log("[Open File] Canceled");
            }
            else
            {
                path = filePath;
                Debug.Log("[Open File] Selected file: " + path);
            }

        });

        if (string.IsNullOrEmpty(path))
        {
            return;
        }

        byte[] objBytes = File.ReadAllBytes(path);

        GameObject modelItem;
        // No current page means no element, and the bytes read are dropped.
        createElement(ui3dModel, out modelItem);

        if (modelItem == null)
        {
            return;
        }

        modelItem.GetComponent<UIModelView>().Init(path);
        modelItem.GetComponent<UIModelView>().modelBox.objBytes = objBytes;
    }

    /// <summary>
    /// Loads build scene 1 asynchronously in the default Single mode, which replaces the open
    /// scene.
    /// </summary>
    public void OpenNavigationSession()
    {
        SceneManager.LoadSceneAsync(1);
    }
}
