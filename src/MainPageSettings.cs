/*
 * Lays out the main-page editor for three screen formats and lets the user swap in banner,
 * custom-logo and background images. Horizontal, Horizontal54 and Vertical place each widget at
 * fixed sizes and positions. Each UpdateInterfaceElements* method resets inset and size to a full
 * screen height and calls InterfaceElementsUpdate, which shows each widget according to its
 * Constructor toggle and takes its height out of the budget. The background is then fitted into
 * the height that is left. The loaded flags set by the file-dialog handlers tell the layout
 * methods to stop rewriting the upload prompts once a picture is in place. The page and language
 * handlers act on whichever banner slider is active.
 */
using PygmyMonkey.FileBrowser;
using System;
using System.IO;
using UI.Pagination;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Expects children named BannerSlider and BannerSliderMuseumGid, each carrying a PagedRect; the
/// page handlers look them up by name on every call rather than using the cached fields.
/// </summary>
public class MainPageSettings : MonoBehaviour
{

    /// <summary>
    /// bannerButton and logoCustomButton each have a Title Text child that acts as an upload
    /// prompt. The file-dialog handlers hide all of their children once a texture decodes.
    /// </summary>
    public RawImage bannerButton;
    public RawImage logoCustomButton;
    public RawImage logoButton;
    public RawImage background;

    /// <summary>
    /// Set true only after a successful decode. While false, Horizontal and Vertical rewrite the
    /// Title prompt with the button's current pixel size.
    /// </summary>
    public bool bannerLoaded;
    public bool logoCustomLoaded;
    public bool backgroundLoaded;
    public bool logoLoaded;

    /// <summary>
    /// When true, InterfaceElementsUpdate shows tactilePanel and reserves its height from animH
    /// (the bottom stack), not from inset.
    /// </summary>
    public bool tactilePanelEnable;

    public RectTransform dateTimeTicker;
    public RectTransform currencyWeather;
    public RectTransform infoScreen;
    public RectTransform availableMedium;
    public RectTransform tactilePanel;

    /// <summary>
    /// inset is the height already taken from the top by stacked widgets. It is reset by each
    /// UpdateInterfaceElements* method, grown in InterfaceElementsUpdate, and then passed to
    /// SetInsetAndSizeFromParentEdge.
    /// </summary>
    public float inset;

    /// <summary>
    /// Remaining height for the background. It starts at the screen height (1920, 1080 or 1024) and
    /// shrinks by every visible widget's height.
    /// </summary>
    public float size;


    private GameObject _bannerSlider;
    private GameObject _bannerMuseumGid;

    /// <summary>
    /// Anchor positions that Horizontal and Vertical restore for background's ButtonsSettings and
    /// ChooseButton children, after Horizontal54 has moved them to (0,-82.5) and (0,-16).
    /// </summary>
    private Vector2 _btnSettingDefaultAnhPos;
    private Vector2 _chooseBtnDefaultAnhPos;

    // Awake, not Start: render can run inside EditContent.Start when the layout comes back at once.
    void Awake()
    {
        _btnSettingDefaultAnhPos = new Vector2(0, -154.5f);
        _chooseBtnDefaultAnhPos = new Vector2(0, -88);
        // Both sliders are cached here because later code toggles them; every layout method needs
        // these fields.
        _bannerSlider = transform.Find("BannerSlider").gameObject;
        _bannerMuseumGid = transform.Find("BannerSliderMuseumGid").gameObject;
    }
    /// <summary>
    /// Reads the whole file at path into memory, decodes it as an image and makes it the banner
    /// texture.
    /// </summary>
    private void FileDialogResult(string filename, string path)
    {
        try
        {
            FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
            using (fs)
            {
                // The buffer is sized from the stream length up front; if the file ends early, the
                // loop stops and the tail of the buffer stays zero.
                byte[] bytes = new byte[fs.Length];
                int read;
                int numBytesToRead = (int)fs.Length;
                int numBytesRead = 0;
                while (numBytesToRead > 0)
                {
                    // Read may return anything from 0 to numBytesToRead.
                    read = fs.Read(bytes, numBytesRead, numBytesToRead);

                    // Break when the end of the file is reached.
                    if (read == 0)
                        break;

                    numBytesRead += read;
                    numBytesToRead -= read;
                }

                // The 1x1 size is only a starting point; LoadImage replaces it with the decoded
                // image's dimensions.
                Texture2D texture = new Texture2D(1, 1);
                texture.name = StringUtils.NewName(filename);
                // A file that does not decode leaves the banner as it was.
                if (!texture.LoadImage(bytes)) return;
                bannerButton.texture = texture;
                bannerLoaded = true;
                // Hiding every child removes the upload prompt, so the picture shows on its own.
                foreach (Transform child in bannerButton.transform)
                {
                    child.gameObject.SetActive(false);
                }
            }
            fs.Close();
        }
        catch (Exception e)
        {
            // IO errors, such as a missing or locked file, are logged by message only, and the
            // banner state stays unchanged.
            Debug.Log(e.Message);
        }
    }

    /// <summary>
    /// Same read, decode and assign sequence as FileDialogResult, but it writes logoCustomButton
    /// and logoCustomLoaded.
    /// </summary>
    private void FileDialogResultLogoCustom(string filename, string path)
    {
        try
        {
            FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
            using (fs)
            {
                byte[] bytes = new byte[fs.Length];
                int read;
                int numBytesToRead = (int)fs.Length;
                int numBytesRead = 0;
                while (numBytesToRead > 0)
                {
                    // Read may return anything from 0 to numBytesToRead.
                    read = fs.Read(bytes, numBytesRead, numBytesToRead);

                    // Break when the end of the file is reached.
                    if (read == 0)
                        break;

                    numBytesRead += read;
                    numBytesToRead -= read;
                }

                Texture2D texture = new Texture2D(1, 1);
                texture.name = StringUtils.NewName(filename);
                // A file that does not decode leaves the logo as it was.
                if (!texture.LoadImage(bytes)) return;
                logoCustomButton.texture = texture;
                logoCustomLoaded = true;
                foreach (Transform child in logoCustomButton.transform)
                {
                    child.gameObject.SetActive(false);
                }
            }
            fs.Close();
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
    }



    /// <summary>
    /// Opens a picker at the user's Pictures folder, filtered to jpg, jpeg and png. On confirm it
    /// passes the file name and full path to FileDialogResult; on cancel it only logs.
    /// </summary>
    public void ShowBannerSettings()
    {
        FileBrowser.OpenFilePanel("Выберите изображение", Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), new string[] { "jpg", "jpeg", "png" }, "Open", (canceled, filePath) =>
        {
            if (canceled)
            {
                Debug.Log("[Open File] Canceled");
                return;
            }
            FileDialogResult(Path.GetFileName(filePath), filePath);
            Debug.Log("[Open File] Selected file: " + filePath);
        });
    }
    /// <summary>
    /// Same picker as ShowBannerSettings, routed to FileDialogResultLogoCustom.
    /// </summary>
    public void ShowLogoSettings()
    {
        FileBrowser.OpenFilePanel("Выберите изображение", Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), new string[] { "jpg", "jpeg", "png" }, "Open", (canceled, filePath) =>
        {
            if (canceled)
            {
                Debug.Log("[Open File] Canceled");
                return;
            }
            FileDialogResultLogoCustom(Path.GetFileName(filePath), filePath);
            Debug.Log("[Open File] Selected file: " + filePath);
        });
    }

    /// <summary>
    /// Reuses the shared ChooseButtonBackgroundWindow under Constructor. It clears the window's
    /// preview, aims it at background, shows it behind the UI mask and enables its SiteAsBg option.
    /// MapSettings.ChooseMap does the same for the map image.
    /// </summary>
    public void ChooseBackground()
    {
        ChooseLogoDynamic logoDynamic = Constructor.instance.transform.Find("ChooseButtonBackgroundWindow").GetComponent<ChooseLogoDynamic>();
        logoDynamic.preview = null;
        logoDynamic.target = background;
        logoDynamic.gameObject.SetActive(true);
        EditContent.instance.UIMaskWindow.EnableMask(logoDynamic.transform);
        logoDynamic.noImage.transform.Find("SiteAsBg").gameObject.SetActive(true);
    }
    public void DynamicPageExample_AddPage()
    {
        PagedRect pagedRect;
        // Slider choice: BannerSlider if active, otherwise BannerSliderMuseumGid if active. If
        // neither is active it still falls back to BannerSlider; the same rule is repeated in the
        // next three handlers.
        if (transform.Find("BannerSlider").gameObject.activeSelf)
        {
            pagedRect = transform.Find("BannerSlider").GetComponent<PagedRect>();
        }
        else if (transform.Find("BannerSliderMuseumGid").gameObject.activeSelf)
        {
            pagedRect = transform.Find("BannerSliderMuseumGid").GetComponent<PagedRect>();
        }
        else
        {
            pagedRect = transform.Find("BannerSlider").GetComponent<PagedRect>();
        }
        // C# evaluates the assignment target first, so NumberOfPages is read after
        // AddPageUsingTemplate has run.
        pagedRect.AddPageUsingTemplate().PageTitle = "Page " + pagedRect.NumberOfPages;
        pagedRect.ShowLastPage();
    }
    /// <summary>
    /// Removes the current page, which need not be the last one.
    /// </summary>
    public void DynamicPageExample_RemoveLastPage()
    {
        PagedRect pagedRect;
        if (transform.Find("BannerSlider").gameObject.activeSelf)
        {
            pagedRect = transform.Find("BannerSlider").GetComponent<PagedRect>();
        }
        else if (transform.Find("BannerSliderMuseumGid").gameObject.activeSelf)
        {
            pagedRect = transform.Find("BannerSliderMuseumGid").GetComponent<PagedRect>();
        }
        else
        {
            pagedRect = transform.Find("BannerSlider").GetComponent<PagedRect>();
        }
        UI.Pagination.Page curPage = pagedRect.GetCurrentPage();
        // wasLast is true only when there are at least two pages and the current page is
        // Pages[NumberOfPages - 1]. In that case SetCurrentPage(NumberOfPages - 1) runs before
        // RemovePage.
        bool wasLast = pagedRect.NumberOfPages > 1 && curPage == pagedRect.Pages[pagedRect.NumberOfPages - 1];
        if (wasLast) pagedRect.SetCurrentPage(pagedRect.NumberOfPages - 1);
        pagedRect.RemovePage(curPage, true);
    }
    /// <summary>
    /// Copies the text of option value from the active slider's Langs dropdown into the current
    /// page's BannerButton.lang.
    /// </summary>
    public void onLangChanged(int value)
    {
        PagedRect pagedRect;
        if (transform.Find("BannerSlider").gameObject.activeSelf)
        {
            pagedRect = transform.Find("BannerSlider").GetComponent<PagedRect>();
        }
        else if (transform.Find("BannerSliderMuseumGid").gameObject.activeSelf)
        {
            pagedRect = transform.Find("BannerSliderMuseumGid").GetComponent<PagedRect>();
        }
        else
        {
            pagedRect = transform.Find("BannerSlider").GetComponent<PagedRect>();
        }
        // The dropdown option is read before the null-page check, so the index is used even when
        // no page is current.
        string newLang = pagedRect.Pagination.transform.Find("Langs").GetComponent<Dropdown>().options[value].text;
        UI.Pagination.Page page = pagedRect.GetCurrentPage();
        if (page == null)
            return;
        page.GetComponentInChildren<BannerButton>().lang = newLang;
    }
    /// <summary>
    /// Keeps the Langs dropdown in step with the page now shown. A null curr does nothing.
    /// </summary>
    public void onPageChanged(UI.Pagination.Page curr, UI.Pagination.Page prev)
    {
        if (curr != null)
        {
            PagedRect pagedRect;
            if (transform.Find("BannerSlider").gameObject.activeSelf)
            {
                pagedRect = transform.Find("BannerSlider").GetComponent<PagedRect>();
            }
            else if (transform.Find("BannerSliderMuseumGid").gameObject.activeSelf)
            {
                pagedRect = transform.Find("BannerSliderMuseumGid").GetComponent<PagedRect>();
            }
            else
            {
                pagedRect = transform.Find("BannerSlider").GetComponent<PagedRect>();
            }
            Dropdown langs = pagedRect.Pagination.transform.Find("Langs").GetComponent<Dropdown>();
            BannerButton bannerButton = curr.transform.Find("BannerButton").GetComponent<BannerButton>();
            // Selects the first option whose text equals the page's lang. If none matches, the
            // dropdown keeps its previous value.
            for (int i = 0; i < langs.options.Count; i++)
                if (bannerButton.lang == langs.options[i].text)
                {
                    langs.value = i;
                    break;
                }
        }
    }

    /// <summary>
    /// Landscape layout: the logo and banner stack in a 532-wide left column, and the background
    /// fills the 1388-wide area to the right (532 + 1388 = 1920).
    /// </summary>
    internal void Horizontal()
    {
        logoCustomButton.rectTransform.sizeDelta = new Vector2(532, 518);
        logoCustomButton.rectTransform.anchoredPosition = new Vector2(0, 0);
        if (!logoCustomLoaded)
        {
            Text title = logoCustomButton.transform.Find("Title").GetComponent<Text>();
            // The text is set before preferredHeight is read, so the height reflects the new
            // prompt. The prompt is then raised by half that height plus 10.
            title.text = string.Format("Загрузить логотип\r\n({0}х{1} пикс.)", logoCustomButton.rectTransform.sizeDelta.x, logoCustomButton.rectTransform.sizeDelta.y);
            RectTransform rt = title.rectTransform;
            rt.anchoredPosition = new Vector2(0, title.preferredHeight / 2 + 10);
            rt.sizeDelta = new Vector2(0, title.preferredHeight);

        }

        bannerButton.rectTransform.sizeDelta = new Vector2(532, 463);
        if (!bannerLoaded)
        {
            Text title = bannerButton.transform.Find("Title").GetComponent<Text>();
            title.text = string.Format("Загрузить рекламный баннер\r\n({0}х{1} пикс.)", bannerButton.rectTransform.sizeDelta.x, bannerButton.rectTransform.sizeDelta.y);
            RectTransform rt = title.rectTransform;
            rt.anchoredPosition = new Vector2(0, title.preferredHeight / 2 + 10);
            rt.sizeDelta = new Vector2(0, title.preferredHeight);

        }

        _bannerSlider.SetActive(false);

        (background.transform.Find("ChooseButton") as RectTransform).anchoredPosition = _chooseBtnDefaultAnhPos;

        (background.transform.Find("ButtonsSettings") as RectTransform).anchoredPosition = _btnSettingDefaultAnhPos;

        // With the museum-guide banner on, the background shrinks to 562 and moves down 329. 329 +
        // 562 = 891, the height used when the banner is off.
        if (Constructor.instance.interfaceElements.bannerMuseumGidToogle.isOn)
        {
            background.rectTransform.sizeDelta = new Vector2(1388, 562);
            background.rectTransform.anchoredPosition = new Vector2(532, -329);
        }
        else
        {

            background.rectTransform.sizeDelta = new Vector2(1388, 891);
            background.rectTransform.anchoredPosition = new Vector2(532, 0);
        }

        logoButton.rectTransform.anchoredPosition = new Vector2(46, -71);
        // Below the 463-high banner sits currencyWeather at y -463, 36 high, so dateTimeTicker
        // starts at 463 + 36 = 499.
        currencyWeather.anchoredPosition = new Vector2(0, -463);
        currencyWeather.sizeDelta = new Vector2(532, 36);
        dateTimeTicker.anchoredPosition = new Vector2(0, -499);
        dateTimeTicker.sizeDelta = new Vector2(532, 64);
        infoScreen.anchoredPosition = new Vector2(0, 0);
        infoScreen.sizeDelta = new Vector2(532, 517);
        infoScreen.Find("Vertical").gameObject.SetActive(false);
        infoScreen.Find("Horizontal").gameObject.SetActive(true);
        // For one specific KEY value, the horizontal logo is hidden, the background takes the full
        // 1080 height and mainButtons return to the origin.
        if (EditContent.instance.KEY == "CUSTOMER_KEY_PLACEHOLDER")
        {
            infoScreen.Find("Horizontal/Logo").gameObject.SetActive(false);
            background.rectTransform.sizeDelta = new Vector2(1388, 1080);
            (EditContent.instance.mainButtons.transform as RectTransform).anchoredPosition = Vector2.zero;
        }
        transform.Find("BannerSlider").gameObject.SetActive(false);
        // AvailableMedium applies its own matching landscape layout last.
        availableMedium.GetComponent<AvailableMedium>().Horizontal();
    }
    /// <summary>
    /// Layout for the 1280-wide format: the ticker (649) and currency/weather (631) share one
    /// 82-high row at the top, since 649 + 631 = 1280. Banner and logo sizes are left as they were.
    /// </summary>
    internal void Horizontal54()
    {
        (background.transform.Find("ButtonsSettings") as RectTransform).anchoredPosition = new Vector2(0, -82.5f);
        (background.transform.Find("ChooseButton") as RectTransform).anchoredPosition = new Vector2(0, -16);
        dateTimeTicker.anchoredPosition = new Vector2(0, 0);
        dateTimeTicker.sizeDelta = new Vector2(649, 82);
        currencyWeather.anchoredPosition = new Vector2(649, 0);
        currencyWeather.sizeDelta = new Vector2(631, 82);
        availableMedium.GetComponent<AvailableMedium>().Horizontal54();
        logoButton.rectTransform.anchoredPosition = new Vector2(10, -10);
    }

    /// <summary>
    /// Portrait layout on a 1080-wide screen: the banner spans the width at 329 high, and the
    /// ticker and currency/weather share an 82-high row (649 + 431 = 1080). Their y positions are
    /// set later by InterfaceElementsUpdate.
    /// </summary>
    internal void Vertical()
    {
        bannerButton.rectTransform.sizeDelta = new Vector2(1080, 329);
        if (!bannerLoaded)
        {
            Text title = bannerButton.transform.Find("Title").GetComponent<Text>();
            title.text = string.Format("Загрузить рекламный баннер ({0}х{1} пикс.)", bannerButton.rectTransform.sizeDelta.x, bannerButton.rectTransform.sizeDelta.y);
            RectTransform rt = title.rectTransform;
            rt.anchoredPosition = new Vector2(0, title.preferredHeight / 2 + 10);
            rt.sizeDelta = new Vector2(0, title.preferredHeight);

        }
        (background.transform.Find("ButtonsSettings") as RectTransform).anchoredPosition = _btnSettingDefaultAnhPos;
        (background.transform.Find("ChooseButton") as RectTransform).anchoredPosition = _chooseBtnDefaultAnhPos;
        logoButton.rectTransform.anchoredPosition = new Vector2(46, -71);

        // The custom logo moves to x 394 at 324x290, matching the 290 height given to infoScreen
        // below.
        logoCustomButton.rectTransform.anchoredPosition = new Vector2(394, 0);
        logoCustomButton.rectTransform.sizeDelta = new Vector2(324, 290);

        dateTimeTicker.sizeDelta = new Vector2(649, 82);
        currencyWeather.sizeDelta = new Vector2(431, 82);
        infoScreen.sizeDelta = new Vector2(1080, 290);
        infoScreen.anchoredPosition = new Vector2(0, 189);

        availableMedium.GetComponent<AvailableMedium>().Vertical();
    }


    /// <summary>
    /// Budget starts at the full 1920 portrait height. Heights come from the widgets' current
    /// sizeDelta, so Vertical should run first. Example: with only the banner and info widgets on,
    /// inset = 329 + 82 = 411 and size = 1920 - 411 = 1509.
    /// </summary>
    public void UpdateInterfaceElementsVertical()
    {
        inset = 0;
        size = 1920;
        InterfaceElementsUpdate();

        background.rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, inset, size);
        // SetInsetAndSizeFromParentEdge fixes only the vertical extent; width and x are then
        // forced to 1080 and 0.
        background.rectTransform.sizeDelta = new Vector2(1080, background.rectTransform.sizeDelta.y);
        background.rectTransform.anchoredPosition = new Vector2(0, background.rectTransform.anchoredPosition.y);
    }
    /// <summary>
    /// Budget starts at 1080, but the vertical placement from SetInsetAndSizeFromParentEdge is
    /// overwritten below by a fixed rectangle.
    /// </summary>
    public void UpdateInterfaceElementsHorizontal()
    {
        inset = 0;
        size = 1080;
        InterfaceElementsUpdate();
        // Undoes the slider activation that InterfaceElementsUpdate makes when the banner toggle
        // is on, so landscape shows no BannerSlider after this call.
        _bannerSlider.SetActive(false);

        background.rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, inset, size);

        // The four branches cover every combination of the two toggles, so exactly one applies.
        // Example: guide on and medium off gives 751 high at y -329, and 329 + 751 = 1080; with
        // the medium on it is 562, leaving 1080 - 891 = 189.
        if (Constructor.instance.interfaceElements.bannerMuseumGidToogle.isOn && Constructor.instance.interfaceElements.availableMediumToggle.isOn)
        {
            background.rectTransform.sizeDelta = new Vector2(1388, 562);
            background.rectTransform.anchoredPosition = new Vector2(532, -329);
        }
        else if (!Constructor.instance.interfaceElements.bannerMuseumGidToogle.isOn && Constructor.instance.interfaceElements.availableMediumToggle.isOn)
        {
            background.rectTransform.sizeDelta = new Vector2(1388, 891);
            background.rectTransform.anchoredPosition = new Vector2(532, 0);
        }
        else if (Constructor.instance.interfaceElements.bannerMuseumGidToogle.isOn && !Constructor.instance.interfaceElements.availableMediumToggle.isOn)
        {

            background.rectTransform.sizeDelta = new Vector2(1388, 751);
            background.rectTransform.anchoredPosition = new Vector2(532, -329);
        }
        else if (!Constructor.instance.interfaceElements.bannerMuseumGidToogle.isOn && !Constructor.instance.interfaceElements.availableMediumToggle.isOn)
        {
            background.rectTransform.anchoredPosition = new Vector2(532, 0);
            background.rectTransform.sizeDelta = new Vector2(1388, 1080);
        }

    }
    /// <summary>
    /// Forces the banner and developer widgets off before computing the budget from 1024, so only
    /// the info row, tactile panel and available medium can reduce it.
    /// </summary>
    public void UpdateInterfaceElementsHorizontal54()
    {
        inset = 0;
        size = 1024;
        Constructor.instance.interfaceElements.bannerToggle.isOn = false;
        Constructor.instance.interfaceElements.developerWidgetsToggle.isOn = false;
        InterfaceElementsUpdate();

        // The fixed rectangle is overridden by SetInsetAndSizeFromParentEdge. The two checks then
        // move any negative y to -80 and raise any height under 754 to 756 at width 1280.
        background.rectTransform.sizeDelta = new Vector2(1280, 756);
        background.rectTransform.anchoredPosition = new Vector2(0, -82);
        background.rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, inset, size);
        if (background.rectTransform.anchoredPosition.y < 0) { background.rectTransform.anchoredPosition = new Vector2(0, -80); }
        if (background.rectTransform.sizeDelta.y < 754) { background.rectTransform.sizeDelta = new Vector2(1280, 756); }
    }

    /// <summary>
    /// Shows or hides each widget by its toggle and spends its height. Top widgets (banner, info
    /// row) add to inset and subtract from size. Bottom widgets (tactile panel, non-free available
    /// medium) accumulate in animH, the y offset given to the next of them. Callers must set inset
    /// and size first.
    /// </summary>
    private void InterfaceElementsUpdate()
    {
        float animH = 0;
        Debug.Log("Update Interface elements");
        // The museum-guide banner appears only in horizontal orientation, whatever its toggle
        // says.
        if (EditContent.instance.orientation == Orientation.Horizontal)
        {
            if (Constructor.instance.interfaceElements.bannerMuseumGidToogle.isOn)
            {
                _bannerMuseumGid.SetActive(true);
            }
            else
            {
                _bannerMuseumGid.SetActive(false);
            }
        }
        else
        {
            _bannerMuseumGid.SetActive(false);
        }
        if (Constructor.instance.interfaceElements.bannerToggle.isOn)
        {
            _bannerSlider.SetActive(true);
            bannerButton.gameObject.SetActive(true);
            // The banner's height moves from size into inset, so the widgets placed next start
            // below it.
            size -= bannerButton.rectTransform.sizeDelta.y;
            inset += bannerButton.rectTransform.sizeDelta.y;
        }
        else
        {
            _bannerSlider.SetActive(false);
            bannerButton.gameObject.SetActive(false);
        }
        if (Constructor.instance.interfaceElements.infoWidgetsToggle.isOn)
        {
            dateTimeTicker.gameObject.SetActive(true);
            currencyWeather.gameObject.SetActive(true);
            // In portrait the info row goes right under the current inset, e.g. y -329 below the
            // banner. currencyWeather sits at x 649, just after the 649-wide ticker.
            if (EditContent.instance.orientation == Orientation.Vertical)
            {
                dateTimeTicker.anchoredPosition = new Vector2(0, -inset);
                currencyWeather.anchoredPosition = new Vector2(649, -inset);
            }
            size -= dateTimeTicker.sizeDelta.y;
            inset += dateTimeTicker.sizeDelta.y;
        }
        else
        {
            dateTimeTicker.gameObject.SetActive(false);
            currencyWeather.gameObject.SetActive(false);
        }
        tactilePanel.gameObject.SetActive(tactilePanelEnable);
        if (tactilePanelEnable)
        {
            size -= tactilePanel.sizeDelta.y;
            animH += tactilePanel.sizeDelta.y;
        }

        if (Constructor.instance.interfaceElements.availableMediumToggle.isOn)
        {
            availableMedium.gameObject.SetActive(true);
            AvailableMedium medium = availableMedium.GetComponent<AvailableMedium>();
            // Any stored position other than (0, animH) is applied as is; otherwise the medium
            // goes to (0, animH).
            if (medium.xPosition != 0 || medium.yPosition != animH)
            {
                availableMedium.anchoredPosition = new Vector2(medium.xPosition, medium.yPosition);
            }
            else
            {
                availableMedium.anchoredPosition = new Vector2(0, animH);

            }
            // Without free positioning the medium is forced to (0, animH), and its height is added
            // to animH for infoScreen above. Its height comes off size either way.
            if (!medium.availableMediumSettings.freePositionToggle.isOn)
            {
                availableMedium.anchoredPosition = new Vector2(0, animH);
                animH += availableMedium.sizeDelta.y;
            }
            size -= availableMedium.sizeDelta.y;
        }
        else if (EditContent.instance.pageMask.transform.Find("Image/TemplatePageToggle").GetComponent<Toggle>().isOn)
        {
            availableMedium.gameObject.SetActive(true);
        }
        else
        {
            availableMedium.gameObject.SetActive(false);
        }
        if (Constructor.instance.interfaceElements.developerWidgetsToggle.isOn)
        {
            infoScreen.gameObject.SetActive(true);
            if (EditContent.instance.orientation == Orientation.Vertical)
            {
                // In portrait infoScreen sits at animH only when the medium is off; with the
                // medium on, the fixed y 189 is used.
                if (!Constructor.instance.interfaceElements.availableMediumToggle.isOn)
                {
                    infoScreen.anchoredPosition = new Vector2(0, animH);
                }
                else
                    infoScreen.anchoredPosition = new Vector2(0, 189);
                infoScreen.Find("Vertical").gameObject.SetActive(true);
                infoScreen.Find("Horizontal").gameObject.SetActive(false);
            }
            if (EditContent.instance.orientation == Orientation.Horizontal)
            {
                infoScreen.anchoredPosition = new Vector2(0, animH);
                infoScreen.Find("Horizontal").gameObject.SetActive(true);
                infoScreen.Find("Vertical").gameObject.SetActive(false);
            }
            // infoScreen reduces size in both orientations but never adds to inset.
            size -= infoScreen.sizeDelta.y;
        }
        else
        {
            infoScreen.gameObject.SetActive(false);
        }
    }

}
