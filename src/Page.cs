/*
 * Runs one editable page in the content editor. SetTemplate sets up the layout once for the page's
 * template, and addElement and deleteElement then stack elements top-down in a target container.
 * That target is the main scroll container, or the left menu's active sub-container when the menu
 * is shown. Heights are tracked by growing the container content by each element's height plus a
 * 5-unit gap. serialize walks the same containers through the recursive serializeElement to build
 * the page JSON, and writes PDF, model and audio bytes through EditContent along the way. The
 * background, margin and template-page handlers apply their change to every page in
 * EditContent.instance.pages.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Public and [SerializeField] fields are filled from the scene or prefab in the Unity inspector,
/// and the methods below expect them to be assigned.
/// </summary>
public class Page : MonoBehaviour
{
    /// <summary>
    /// Тулбар вкладки "Компоненты" - для блокировки и разрешения активации компонентов контента
    /// </summary>
    [SerializeField]
    private GameObject _componentsToolMenu;

    //Для деактивации компонентов при шаблонах отличных от обычных
    public PageTemplate template;

    /// <summary>
    /// Левый вертикальный контейнер страницы
    /// </summary>
    public PageLeftMenu pageLeftMenu;
    /// <summary>
    /// The scroll view whose GameObject carries the page's UIContainer. Its RectTransform width
    /// drives GetWidth. AddLeftMenuButton clones it for every sub-page, so layout changes made to
    /// it before cloning carry over to the clones.
    /// </summary>
    public ScrollRect container;
    /// <summary>
    /// Hidden when the InteractiveSchelude layout is applied.
    /// </summary>
    public GameObject IconSmall;
    /// <summary>
    /// Its child Text is relabelled and resized for the Feedback template, and it is hidden for
    /// InteractiveSchelude.
    /// </summary>
    public GameObject TextBox;
    /// <summary>
    /// Left-menu buttons end up under this ScrollRect's content.
    /// </summary>
    public GameObject buttonScrollView;
    public UIButton exitButton;
    public RawImage icon;
    public Text pageName;

    /// <summary>
    /// Static, so one value is shared by all pages. (0.5, 0.5) is the middle of a rect in
    /// normalized anchor and pivot terms.
    /// </summary>
    static public Vector2 vectorCenter = new Vector2(0.5f, 0.5f);
    private const int X_MIN__VERT = -500;
    private const int X_MAX__VERT = 500;
    private const int Y_MIN__VERT = -481;
    private const int Y_MAX__VERT = 552;

    /// <summary>
    /// A public const is compiled into each place that reads it, so callers only see a new value
    /// after they are rebuilt.
    /// </summary>
    public const int INITIAL_TOP_OFFSET = -42;
    /// <summary>
    /// GetWidth subtracts this and CanMove adds it back.
    /// </summary>
    private const int paddingForRightScroll = 29;

    /// <summary>
    /// Activating the GameObject makes the page and its active children render and receive updates
    /// again; hide reverses this.
    /// </summary>
    public void show()
    {
        gameObject.SetActive(true);
    }

    public void hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Every layout change here is relative (+= and -=), so applying a template twice to the same
    /// page shifts and resizes the container twice. The template value is also read later by
    /// addElement and written by serialize.
    /// </summary>
    public void SetTemplate(PageTemplate pageTemplate)
    {
        template = pageTemplate;

        switch (template)
        {
            case PageTemplate.GridWithLeftMenu:
                {
                    // The container is moved 190 units right and narrowed by 190 to make room for
                    // the left menu. It is then hidden, because content goes into the per-sub-page
                    // clones that AddLeftMenuButton makes from it, and each clone keeps this
                    // shift.
                    pageLeftMenu.gameObject.SetActive(true);
                    RectTransform containerTrans = container.transform as RectTransform;
                    containerTrans.anchoredPosition += new Vector2(190, 0);
                    containerTrans.sizeDelta -= new Vector2(190, 0);
                    container.gameObject.SetActive(false);
                    break;
                }
            // The Feedback form scrolls vertically. Its header label is set and sized to 390x36,
            // and the toolbar is cut down to just the Feedback and TextBlock tools.
            case PageTemplate.Feedback:
                container.vertical = true;
                Text text = TextBox.transform.GetComponentInChildren<Text>();
                text.text = "Шаблон страниц/Форма обратной связи";

                TextBox.GetComponent<UIElement>().rescaleObject.sizeDelta = new Vector2(390, 36f);

                DisableAllComponent();
                ActivateComponent(e_ComponentsTool.Feedback, e_ComponentsTool.TextBlock);
                break;
            // Opens the panel for picking the schedule type, then stretches the container over the
            // whole page.
            case PageTemplate.InteractiveSchelude:

                EditContent.instance.m_panelChooseScheludeType.SetActive(true);
                SetInteractiveScheludeTemplate();
                break;
            case PageTemplate.PasportZENROREL:
                // Builds a plain Image at runtime to show a fixed picture on this template.
                Image image = new GameObject("image",
                    new System.Type[]
                    {
                        typeof (Image)
                    }).GetComponent<Image>();
                // Parented without keeping its world transform, so a zoomed canvas leaves its scale
                // at one; the anchored position set below then places the image.
                image.transform.SetParent(transform, false);
                // Resources.Load looks the sprite up by path under a Resources folder, without a
                // file extension, and gives null if nothing is found there.
                image.sprite = Resources.Load<Sprite>("PageImagePasport");
                // A new RectTransform has both anchors at the centre of its parent, so this puts a
                // 350x440 picture centred horizontally and 15 units below the centre.
                image.GetComponent<RectTransform>().sizeDelta = new Vector2(350, 440);
                image.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -15);

                break;
            case PageTemplate.CanteenMenu:
                // Element creation is handed to EditContent with its canteen menu prefab; the
                // created object is not needed here, so the out value is discarded.
                EditContent.instance.createElement(
                    EditContent.instance.m_prefCanteenMenuElement,
                    out GameObject _);
                break;
            // A plain grid keeps the container exactly as laid out in the prefab.
            case PageTemplate.Grid:
                break;

            // Any template not listed above, including later additions to PageTemplate, moves the
            // container 40 units left.
            default:
                (container.transform as RectTransform).anchoredPosition -=
                new Vector2(40, 0);
                break;
        }
    }

    /// <summary>
    /// Resets the toolbar to the ten standard tools. Everything is turned off first, so any tool
    /// not listed stays hidden.
    /// </summary>
    public void DefaultComponents()
    {
        DisableAllComponent();
        ActivateComponent(new e_ComponentsTool[] { e_ComponentsTool.TextBlock, e_ComponentsTool.Tables, e_ComponentsTool.Images, e_ComponentsTool.Video, e_ComponentsTool.TypicalForms, e_ComponentsTool.Model, e_ComponentsTool.PdfDocument, e_ComponentsTool.Audio, e_ComponentsTool.VideoFeedback, e_ComponentsTool.Navigation});
    }

    /// <summary>
    /// Each enum value is used as a child index of the toolbar, so the toolbar's child order must
    /// match e_ComponentsTool. GetChild fails for an index beyond the child count.
    /// </summary>
    public void DisableComponent(params e_ComponentsTool[] components)
    {
        foreach (e_ComponentsTool tool in components)
        {
            _componentsToolMenu.transform.GetChild((int)tool).gameObject.SetActive(false);
        }
    }

    public void ActivateComponent(params e_ComponentsTool[] components)
    {
        foreach (e_ComponentsTool tool in components)
        {
            _componentsToolMenu.transform.GetChild((int)tool).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Goes by child count, not by the enum, so toolbar children that have no enum value are hidden
    /// as well.
    /// </summary>
    public void DisableAllComponent()
    {
        for (int i = 0; i < _componentsToolMenu.transform.childCount; i++)
        {
            _componentsToolMenu.transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Stretches both the ScrollRect and its content to fill their parents with zero offsets.
    /// </summary>
    public void SetInteractiveScheludeTemplate()
    {
        RectTransform scrollRect = container.GetComponent<RectTransform>();
        scrollRect.anchorMin = Vector2.zero;
        scrollRect.anchorMax = Vector2.one;
        scrollRect.offsetMax = Vector2.zero;
        scrollRect.offsetMin = Vector2.zero;
        // With the min and max anchors apart, anchoredPosition is an offset in units rather than a
        // fraction, so this moves the fitted rect by half a unit on each axis.
        scrollRect.anchoredPosition = new Vector2(0.5f, 0.5f);

        container.content.anchorMin = Vector2.zero;
        container.content.anchorMax = Vector2.one;
        container.content.offsetMax = Vector2.zero;
        container.content.offsetMin = Vector2.zero;
        container.content.anchoredPosition = new Vector2(0.5f, 0.5f);

        IconSmall.SetActive(false);
        TextBox.SetActive(false);
    }

    /// <summary>
    /// Elements are anchored at the top-left of the content, so x runs right from 0 and y runs
    /// downward as negative values. The right limit is the container's full width. For example,
    /// with a container 1220 wide, GetWidth gives 1191 and an element at x = 100 with width 1100
    /// passes, because 1200 &lt;= 1220.
    /// </summary>
    public bool CanMove(float x, float y, Vector2 size)
    {
        return x >= GetLeftX()
            && x + size.x <= GetWidth() + paddingForRightScroll
            && y <= 0;
    }

    /// <summary>
    /// sizeDelta.x is the real width only while the container's horizontal anchors coincide. After
    /// SetInteractiveScheludeTemplate stretches the container with zero offsets, sizeDelta.x is 0
    /// and this returns -29.
    /// </summary>
    public float GetWidth()
    {
        // CanMove adds these units back.
        return container.transform.GetComponent<RectTransform>().sizeDelta.x - paddingForRightScroll;
    }

    /// <summary>
    /// Always 0, because elements are anchored to the content's left edge.
    /// </summary>
    public float GetLeftX()
    {
        return 0;
    }

    /// <summary>
    /// Half the usable width; for a container 1220 wide that is (1220 - 29) / 2 = 595.5.
    /// </summary>
    public float GetMiddleX()
    {
        return GetWidth() / 2;
    }

    /// <summary>
    /// Every template except InteractiveSchelude replaces the given position with one computed from
    /// the target container, so the argument only matters for that template. The element's own size
    /// is read before reparenting, and it may be widened or replaced below before being written
    /// back.
    /// </summary>
    public void addElement(GameObject newElement, Vector2 position)
    {

        UIElement element = newElement.GetComponent<UIElement>();
        Vector2 elementOwnSize = element.rescaleObject.sizeDelta;

        UIContainer activeCont = null;
        // When the left menu is shown, the element goes into the active sub-page's container
        // instead of the main one. Reparenting without keeping world values puts the element in
        // the container's local space.
        if (!pageLeftMenu.gameObject.activeSelf)
        {
            activeCont = container.GetComponent<UIContainer>();
            newElement.transform.SetParent(activeCont.container.transform, false);
        }
        else
        {
            activeCont = pageLeftMenu.containers[pageLeftMenu.activeId];
            newElement.transform.SetParent(activeCont.container.transform, false);
        }

        // Forces unit scale, whatever scale the element had inside its previous parent.
        newElement.transform.localScale = Vector3.one;

        float width = GetWidth();
        float widthRate = width / elementOwnSize.x;

        switch (template)
        {
            // Full-width element, anchored at the top-left (Vector2.up is (0, 1)). A
            // video-feedback element gets a 16:9 height plus 38 units; for example, width 1191
            // gives 1191 * 0.5625 + 38 = 707.94.
            case PageTemplate.GridWithLeftMenu:
                {
                    elementOwnSize = new Vector2(width, elementOwnSize.y);
                    if (element.type == ElementType.VideoFeedback)
                    {
                        elementOwnSize = new Vector2(width, width * 0.5625f + 38);
                    }
                    newElement.GetComponent<RectTransform>().anchorMax = Vector2.up;
                    newElement.GetComponent<RectTransform>().anchorMin = Vector2.up;

                    if (pageLeftMenu == null)
                    {
                        // The new element's y comes from the container's running offset, which is
                        // the next free slot below the existing elements.
                        position = new Vector2(0, container.GetComponent<UIContainer>().GetOffset());
                        break;
                    }
                    else
                        position = new Vector2(0, pageLeftMenu.activeTopOffset());
                    break;
                }
            case PageTemplate.Grid:
                {
                    elementOwnSize = new Vector2(width, elementOwnSize.y);
                    if (element.type == ElementType.VideoFeedback)
                    {
                        elementOwnSize = new Vector2(width, width * 0.5625f + 38);
                    }
                    newElement.GetComponent<RectTransform>().anchorMax = Vector2.up;
                    newElement.GetComponent<RectTransform>().anchorMin = Vector2.up;

                    position = new Vector2(0, container.GetComponent<UIContainer>().GetOffset());
                    break;
                }

            case PageTemplate.InteractiveSchelude:
                {
                    newElement.GetComponent<RectTransform>().anchorMax = Vector2.one;
                    newElement.GetComponent<RectTransform>().anchorMin = Vector2.zero;
                    newElement.GetComponent<RectTransform>().offsetMax = Vector2.zero;
                    newElement.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                    break;
                }

            // Feedback elements keep their own width, except text fields, and start 20 units in
            // from the left edge.
            case PageTemplate.Feedback:
                {

                    newElement.GetComponent<RectTransform>().anchorMax = Vector2.up;
                    newElement.GetComponent<RectTransform>().anchorMin = Vector2.up;

                    position = new Vector2(20, container.GetComponent<UIContainer>().GetOffset());


                    // A new text field gets placeholder text, left alignment and the full usable
                    // width less 10 units.
                    if (element.type == ElementType.TextField)
                    {
                        newElement.GetComponentInChildren<Text>().text =
                        "Текст ";
                        newElement.GetComponentInChildren<Text>().alignment = TextAnchor.MiddleLeft;

                        elementOwnSize = new Vector2(width - 10, elementOwnSize.y);
                    }

                    if (element.type == ElementType.FeedCategory)
                    {
                        activeCont.GrowsContent(-(elementOwnSize.y + 5));
                    }
                    break;
                }
            default:
                {
                    // Full width at the top-left, stacked below the main container's last element
                    // or the active sub-page's last element, depending on whether the left menu is
                    // shown.
                    elementOwnSize = new Vector2(width, elementOwnSize.y);

                    newElement.GetComponent<RectTransform>().anchorMax = Vector2.up;
                    newElement.GetComponent<RectTransform>().anchorMin = Vector2.up;
                    if (pageLeftMenu == null || !pageLeftMenu.gameObject.activeSelf)
                    {
                        position = new Vector2(0, container.GetComponent<UIContainer>().GetOffset());
                    }
                    else
                    {
                        position = new Vector2(0, pageLeftMenu.activeTopOffset());
                    }
                    break;
                }
        }

        // The size is applied to the element's rescaleObject, which may be a child of the element,
        // while the position is applied to the element's root RectTransform.
        element.rescaleObject.sizeDelta = elementOwnSize;
        newElement.GetComponent<RectTransform>().anchoredPosition = position;

        // Content grows by the element height plus a 5-unit gap. deleteElement and
        // AddLeftMenuButton use the same 5-unit gap, so the stacking stays consistent.
        activeCont.GrowsContent(elementOwnSize.y + 5);

        activeCont.addElement(element);
    }

    /// <summary>
    /// Unregisters the element, shifts the elements below it up by its height plus the gap, then
    /// destroys it. Inside a left-menu sub-page the shift is done by the sub-container; otherwise
    /// it goes through this page's MoveBelow, which only moves elements while Left Shift is held.
    /// </summary>
    public void deleteElement(UIElement element)
    {
        if (pageLeftMenu.gameObject.activeSelf)
        {
            UIContainer activeCont = pageLeftMenu.containers[pageLeftMenu.activeId];

            activeCont.deleteElement(element);

            activeCont.MoveBelow(element, -element.rescaleObject.sizeDelta.y - 5);
        }
        else
        {
            container.GetComponent<UIContainer>().deleteElement(element);

            MoveBelow(element, -element.rescaleObject.sizeDelta.y - 5);
        }

        // Destroy takes effect at the end of the frame, so the element object still exists until
        // then.
        Destroy(element.gameObject);
    }

    public void setLogo(Texture2D texture)
    {
        // The left menu's logo RawImage shows the given texture.
        pageLeftMenu.logo.texture = texture;
    }

    public void AddLeftMenuButton(GameObject button)
    {
        // A button added from the UI gets a default label and no url, and is tied to the page item
        // that is currently active.
        int pageId = EditContent.instance.GetActivePageItemId();

        AddLeftMenuButton(button, "пункт", pageId, "");
    }

    /// <summary>
    /// Adds a left-menu entry together with its own content container, so that leftMenuItems[i] and
    /// containers[i] always describe the same sub-page; serialize relies on this pairing. The
    /// button passed in is a prefab; only its clone is used.
    /// </summary>
    public void AddLeftMenuButton(GameObject button, string name, int pageId, string url)
    {
        button = Instantiate(button);

        RectTransform actMenuButton = pageLeftMenu.menuButton;
        float newX = actMenuButton.anchoredPosition.x;

        // The new item takes the current slot of the add button, and the add button moves down one
        // slot. For example, with the add button at y = -10 and height 20, the first item lands at
        // -10 and the add button moves to -35. The second item lands at -10 - 20 - 5 = -35, and
        // the add button moves to -60.
        float newY;

        if (pageLeftMenu.leftMenuItems.Count > 0)
        {
            RectTransform oldButton = pageLeftMenu.leftMenuItems[pageLeftMenu.leftMenuItems.Count - 1].transform as RectTransform;
            newY = oldButton.anchoredPosition.y - actMenuButton.sizeDelta.y - 5;
        }
        else
        {
            newY = actMenuButton.anchoredPosition.y;
        }

        actMenuButton.anchoredPosition -= new Vector2(0, actMenuButton.sizeDelta.y + 5);

        UIButton newPageButton = button.GetComponent<UIButton>();
        newPageButton.text.rescaleObject.GetComponent<Text>().text = name;
        newPageButton.url = url;

        pageLeftMenu.leftMenuItems.Add(newPageButton);


        // Every sub-page gets a copy of the main scroll container, including any layout already
        // applied to it, placed under the left menu.
        ScrollRect newContainer = Instantiate(container);
        newContainer.transform.SetParent(pageLeftMenu.transform, false);

        pageLeftMenu.containers.Add(newContainer.GetComponent<UIContainer>()); ;

        int id = pageLeftMenu.containers.Count - 1;

        // The first sub-page is shown through the page item that already exists. Each later
        // sub-page gets a new paginator item whose action opens that sub-page, and pageId is
        // replaced by the new item's id.
        if (id > 0)
        {
            Paginator paginator = EditContent.instance.pageMenu.GetComponent<Paginator>();

            pageId = paginator.CreateNewPage(
                this,
                () =>
                {
                    pageLeftMenu.showPage(id);
                });

            pageLeftMenu.showPage(id);
            paginator.pageItems[pageId].GetComponent<SwitchButton>().parentPage = this;

            // The new item's label shows the sub-page name behind a "... / " prefix and can't be
            // edited. All of its buttons are hidden as well.
            InputField field = paginator.pageItems[pageId].GetComponentInChildren<InputField>();
            field.text = "... / " + name;
            field.enabled = false;


            foreach (Button itemButton in paginator.pageItems[pageId].GetComponentsInChildren<Button>())
            {
                itemButton.gameObject.SetActive(false);
            }

        }
        else
        {
            Paginator paginator = EditContent.instance.pageMenu.GetComponent<Paginator>();
            // Pressing the existing page item opens the first sub-page. A new listener is added on
            // each call that takes this branch.
            paginator.pageItems[pageId].GetComponent<SwitchButton>().OnPress.AddListener(() =>
            {
                pageLeftMenu.showPage(0);
            });
            pageLeftMenu.showPage(0);
            paginator.pageItems[pageId].GetComponent<SwitchButton>().parentPage = this;
        }

        // The second SetParent sets the final parent, the button scroll view's content. The
        // position and the 1x20 size are set after that, in the content's space.
        button.transform.SetParent(pageLeftMenu.transform, false);
        button.transform.SetParent(buttonScrollView.GetComponent<ScrollRect>().content, false);

        button.transform.localScale = Vector3.one;
        button.GetComponent<RectTransform>().anchoredPosition = new Vector2(newX, newY);
        button.GetComponent<RectTransform>().sizeDelta = new Vector2(1, 20);
    }

    /// <summary>
    /// Uses the element's current y as the threshold, so the element itself, whose y equals the
    /// threshold, is not moved.
    /// </summary>
    public void MoveBelow(UIElement resized, float shift)
    {
        MoveBelow(resized.trans.anchoredPosition.y, shift);
    }

    /// <summary>
    /// Moves selectable elements strictly below from by subtracting shift from their y. A negative
    /// shift therefore moves them up: deleting a 100-unit element passes -105, and each element
    /// below rises 105 units. Content size changes through GrowsContent, under its own Shift rule.
    /// </summary>
    public void MoveBelow(float from, float shift)
    {
        //высчитывание роста длинной ленты после изменения размера элемента
        GrowsContent(shift);

        // Without Left Shift held, only the content height may change; the elements stay where
        // they are.
        if (!Input.GetKey(KeyCode.LeftShift))
        {
            return;
        }
        //сдвиг всех элементов ниже вертикальной координаты "from" на значение "shift"
        List<UIElement> existedElements = getElements();

        foreach (UIElement elem in existedElements)
        {
            if (elem.selectable && (elem.trans.anchoredPosition.y < from))
            {
                elem.trans.anchoredPosition -= new Vector2(0, shift);
            }
        }
    }

    /// <summary>
    /// Growth is always applied, but shrinking only happens while Left Shift is held. For example,
    /// h = 105 adds 105 to the content height, while h = -105 is ignored unless Shift is down.
    /// </summary>
    public void GrowsContent(float h)
    {
        if (Input.GetKey(KeyCode.LeftShift) || h > 0)
        {
            container.content.sizeDelta += new Vector2(0, h);
        }
    }

    /// <summary>
    /// With the left menu shown, the active sub-page's elements are returned. Otherwise the page's
    /// direct children are collected, and every direct child must carry a UIElement. Special
    /// elements are skipped, and containers are flattened one level into their children; a
    /// container nested inside another is added as it is, without its contents.
    /// </summary>
    public List<UIElement> getElements()
    {
        if (pageLeftMenu.gameObject.activeSelf)
        {
            return pageLeftMenu.getActiveElements();
        }

        List<UIElement> existedElements = new List<UIElement>();

        foreach (Transform child in transform)
        {
            UIElement element = child.GetComponent<UIElement>();

            if (element.type == ElementType.Special)
            {
                continue;
            }

            if (element.type != ElementType.Container)
            {
                existedElements.Add(element);
            }
            else
            {
                foreach (Transform containerChild in (element as UIContainer).container.transform)
                {
                    UIElement containerElement = containerChild.GetComponent<UIElement>();
                    if (containerElement.type == ElementType.Special)
                    {
                        continue;
                    }

                    existedElements.Add(containerElement);
                }
            }
        }

        return existedElements;
    }

    /// <summary>
    /// Every element gets x and y from its root RectTransform, and w and h from its rescaleObject.
    /// The type-specific fields follow. A type not handled below, or a failed component check,
    /// leaves only those four fields and no "type" field. Links to other pages are saved as their
    /// index in pageItems, which is -1 when the target is not in the list.
    /// </summary>
    JSONObject serializeElement(UIElement element, List<GameObject> pageItems)
    {
        JSONObject bufObj = new JSONObject(JSONObject.Type.OBJECT);

        Vector2 posButton = element.GetComponent<RectTransform>().anchoredPosition;

        bufObj.AddField("x", posButton.x);
        bufObj.AddField("y", posButton.y);

        Vector2 size = element.rescaleObject.GetComponent<RectTransform>().sizeDelta;

        bufObj.AddField("w", size.x);
        bufObj.AddField("h", size.y);

        switch (element.type)
        {
            case ElementType.TextField:
                {
                    bufObj.AddField("type", "text");

                    Text text = element.rescaleObject.GetComponent<Text>();

                    // The alignment is saved as its enum name. The colour is saved as "#" plus six
                    // RGB hex digits, without alpha.
                    bufObj.AddField("align", text.alignment.ToString());
                    bufObj.AddField("size", text.fontSize);
                    bufObj.AddField("color", "#" + ColorUtility.ToHtmlStringRGB(text.color));
                    bufObj.AddField("font", text.font.name);


                    JSONObject langsObj = new JSONObject(JSONObject.Type.OBJECT);

                    // Each language's text goes through StringUtils.inUtfSequence. The plain
                    // "text" field repeats the "Русский" entry, and the indexer throws if that key
                    // is missing.
                    foreach (KeyValuePair<string, string> pair in element.langs)
                    {
                        langsObj.AddField(pair.Key, StringUtils.inUtfSequence(pair.Value));
                    }

                    bufObj.AddField("langs", langsObj);
                    bufObj.AddField("text", StringUtils.inUtfSequence(element.langs["Русский"]));
                    break;
                }
            case ElementType.Image:
                {
                    // An image with no picture picked yet is saved without a type, so loading skips it.
                    if (!(element as UIImage).imageLangs.ContainsKey("Русский")) break;
                    bufObj.AddField("type", "image");

                    RawImage rawImage = element.rescaleObject.GetComponent<RawImage>();

                    bufObj.AddField("name", (element as UIImage).imageLangs["Русский"].name);
                    // The stored image size replaces the w and h written above from the rect.
                    bufObj.SetField("w", (element as UIImage).imageLangs["Русский"].w);
                    bufObj.SetField("h", (element as UIImage).imageLangs["Русский"].h);


                    JSONObject langsObj = new JSONObject(JSONObject.Type.ARRAY);

                    foreach (KeyValuePair<string, UIImage.ImageLang> pair in (element as UIImage).imageLangs)
                    {
                        // Languages without a texture are left out of imageLangs.
                        if (pair.Value.texture != null)
                        {
                            JSONObject imageLangObj = new JSONObject(JSONObject.Type.OBJECT);
                            imageLangObj.AddField("name", pair.Value.texture.name);

                            // Когда на странице огромные картинки, то создается запись со свойствами картинки в файле сохранений недопустимо больших размеров
                            Debug.Log("Log component image");

                            imageLangObj.AddField("w", pair.Value.w);
                            imageLangObj.AddField("h", pair.Value.h);

                            langsObj.AddField(pair.Key, imageLangObj);
                        }
                    }

                    bufObj.AddField("imageLangs", langsObj);

                    bufObj.AddField("text", StringUtils.inUtfSequence((element as UIImage).soundText));

                    break;
                }

            case ElementType.Button:
                {
                    bufObj.AddField("type", "button");

                    RawImage rawImage = element.rescaleObject.GetComponent<RawImage>();

                    // The button's RawImage must have a texture at this point, because its name is
                    // read directly.
                    bufObj.AddField("name", rawImage.texture.name);

                    UIButton button = element as UIButton;

                    bufObj.AddField("link", pageItems.IndexOf(button.pageLink));
                    bufObj.AddField("url", button.url);

                    // The label is saved as a nested element under "content".
                    // GetComponentInChildren(true) also finds it when it is inactive.
                    if (button.text)
                    {
                        UIElement text = button.text.GetComponentInChildren<UIElement>(true);
                        bufObj.AddField("content", serializeElement(text, pageItems));
                    }

                    break;
                }
            case ElementType.Container:
                {
                    bufObj.AddField("type", "container");
                    JSONObject content = new JSONObject(JSONObject.Type.ARRAY);
                    bufObj.AddField("content", content);

                    // Children are collected into a list before any of them is serialized, and
                    // each child must carry a UIElement. Nested containers recurse through this
                    // same method.
                    List<UIElement> elements = new List<UIElement>();
                    foreach (Transform child in (element as UIContainer).container.transform)
                    {
                        elements.Add(child.GetComponent<UIElement>());
                    }

                    foreach (UIElement elem in elements)
                    {
                        content.Add(
                            serializeElement(elem, pageItems));
                    }

                    break;
                }
            case ElementType.Widget:
                {
                    bufObj.AddField("type", "widget");
                    break;
                }
            case ElementType.DateTime:
                {
                    bufObj.AddField("type", "datetime");
                    break;
                }
            case ElementType.Table:
                {
                    bufObj.AddField("type", "table");
                    NTable table = element.GetComponent<NTable>();

                    // Tables, teachers, news and video feedback delegate their content to their
                    // own components.
                    JSONObject content = table.CellsJson();
                    bufObj.AddField("content", content);

                    break;
                }
            case ElementType.Mark:
                {
                    bufObj.AddField("type", "mark");

                    UIMark mark = element as UIMark;
                    bufObj.AddField("link", pageItems.IndexOf(mark.pageLink));
                    break;
                }
            case ElementType.Teachers:
                {
                    bufObj.AddField("type", "teachers");
                    TeacherForm teacherForm = element.GetComponent<TeacherForm>();

                    JSONObject content = teacherForm.SaveTeachers();
                    bufObj.AddField("content", content);
                    break;
                }
            case ElementType.News:
                {
                    bufObj.AddField("type", "news");
                    NewsForm newsForm = element.GetComponent<NewsForm>();

                    JSONObject content = newsForm.Save(pageItems);
                    bufObj.AddField("content", content);
                    break;
                }

            // Serializing also writes the PDF bytes through EditContent.savePdf as a side effect.
            // The English file and its name are only written when English bytes exist and are not
            // empty.
            case ElementType.PDF:
                {
                    SimplePDFView pdfView = element.GetComponent<SimplePDFView>();

                    if (pdfView != null)
                    {
                        bufObj.AddField("type", "pdf");
                        bufObj.AddField("pdflabel", StringUtils.inUtfSequence(element.langs["Русский"]));
                        bufObj.AddField("pdfname", pdfView.PdfName);

                        JSONObject langsObj = new JSONObject(JSONObject.Type.OBJECT);

                        foreach (KeyValuePair<string, string> pair in element.langs)
                        {
                            langsObj.AddField(pair.Key, StringUtils.inUtfSequence(pair.Value));
                        }

                        bufObj.AddField("langs", langsObj);

                        EditContent.instance.savePdf(pdfView.PdfName, pdfView.pdfByteArrayRus);
                        if (pdfView.pdfByteArrayEng != null && pdfView.pdfByteArrayEng.Length != 0)
                        {
                            EditContent.instance.savePdf(pdfView.PdfEngName, pdfView.pdfByteArrayEng);
                            bufObj.AddField("pdfEngName", pdfView.PdfEngName);
                        }
                    }

                    break;
                }

            // Same layout as the PDF case, read from a SimplePDFLink and saved with the type
            // "pdflink".
            case ElementType.PDFLink:
                {
                    SimplePDFLink pdfView = element.GetComponent<SimplePDFLink>();

                    if (pdfView != null)
                    {
                        bufObj.AddField("type", "pdflink");
                        bufObj.AddField("pdflabel", StringUtils.inUtfSequence(element.langs["Русский"]));

                        bufObj.AddField("pdfname", pdfView.PdfName);


                        JSONObject langsObj = new JSONObject(JSONObject.Type.OBJECT);

                        foreach (KeyValuePair<string, string> pair in element.langs)
                        {
                            langsObj.AddField(pair.Key, StringUtils.inUtfSequence(pair.Value));
                        }

                        bufObj.AddField("langs", langsObj);

                        EditContent.instance.savePdf(pdfView.PdfName, pdfView.pdfByteArrayRus);
                        if (pdfView.pdfByteArrayEng != null && pdfView.pdfByteArrayEng.Length != 0)
                        {
                            EditContent.instance.savePdf(pdfView.PdfEngName, pdfView.pdfByteArrayEng);
                            bufObj.AddField("pdfEngName", pdfView.PdfEngName);
                        }
                    }

                    break;
                }

            case ElementType.ModelView:
                {
                    UIModelView modelView = element.GetComponent<UIModelView>();
                    if (modelView != null)
                    {
                        // Rotation and scale are saved as the scrollbar positions, which Unity
                        // keeps between 0 and 1. The model bytes are written out under the model's
                        // id.
                        bufObj.AddField("type", "model");
                        bufObj.AddField("id", modelView.Id);
                        bufObj.AddField("rot", modelView.rotScrollbar.value);
                        bufObj.AddField("scale", modelView.scaleScrollbar.value);
                        EditContent.instance.save3dModel(modelView.Id, modelView.modelBox.objBytes);
                    }

                    break;
                }

            case ElementType.Video:
                {
                    UIPageVideoElement videoElement = element.GetComponent<UIPageVideoElement>();
                    if (videoElement != null)
                    {
                        bufObj.AddField("type", "video");
                        bufObj.AddField("IsYoutubeVideo", videoElement.IsYoutubeVideo);
                        bufObj.AddField("VideoLink", videoElement.VideoLink);
                    }
                    break;
                }

            case ElementType.InteractiveSchelude:
                {
                    UIInteractiveSchelude interactiveSchelude = element.GetComponent<UIInteractiveSchelude>();
                    if (interactiveSchelude != null)
                    {
                        // The schedule object is turned into a string, then into bytes, then into
                        // Base64, so that it fits into the JSON as a single plain string field.
                        string data = StringSerialize.Serialize<CInteractiveSchedule>(interactiveSchelude.m_InteractiveSchelude);
                        data = Convert.ToBase64String(StringSerialize.StrToByteArray(data));
                        bufObj.AddField("type", "InteractiveSchelude");
                        bufObj.AddField("InteractiveScheludeData", data);
                    }

                    break;
                }

            // перепись обратной связи
            case ElementType.FeedCategory:
                {
                    bufObj.AddField("type", "FeedCategory");
                    bufObj.AddField("SaveText", StringUtils.inUtfSequence((element as Feedback).SaveText.text));
                    break;
                }
            case ElementType.FeedComment:
                {
                    bufObj.AddField("type", "FeedComment");
                    bufObj.AddField("SaveText", StringUtils.inUtfSequence((element as Feedback).SaveText.text));
                    // Only the first Toggle of the first group is read, inactive too (the page may not be on show).
                    bool SaveToggle = (element as Feedback).SaveToggleGroup[0].GetComponentInChildren<Toggle>(true).isOn;
                    bufObj.AddField("SaveToggle", SaveToggle);
                    break;
                }
            case ElementType.FeedContactData:
                {
                    bufObj.AddField("type", "FeedContactData");
                    // For each toggle group, the name of the first child whose Toggle is on is
                    // saved under the group's name. A group with nothing selected writes no field,
                    // and every child of a group must carry a Toggle.
                    foreach (ToggleGroup tg in (element as Feedback).SaveToggleGroup)

                    {
                        foreach (Transform tr in tg.transform)
                        {
                            if (tr.GetComponent<Toggle>().isOn)
                            {

                                bufObj.AddField(tg.name, tr.name);
                                break;
                            }
                        }
                    }
                    break;
                }
            case ElementType.FeedName:
                {
                    bufObj.AddField("type", "FeedName");
                    break;
                }

            case ElementType.FeedRating:
                {
                    bufObj.AddField("type", "FeedRating");
                    bufObj.AddField("SaveText", StringUtils.inUtfSequence((element as Feedback).SaveText.text));
                    foreach (ToggleGroup tg in (element as Feedback).SaveToggleGroup)

                    {
                        foreach (Transform tr in tg.transform)
                        {
                            if (tr.GetComponent<Toggle>().isOn)
                            {
                                bufObj.AddField(tg.name, tr.name);
                                break;
                            }
                        }
                    }
                    break;
                }
            case ElementType.FeedBtnPlus:
                {
                    bufObj.AddField("type", "FeedBtnPlus");
                    break;
                }
            case ElementType.CanteenMenu:
                {
                    bufObj.AddField("type", "CanteenMenu");
                    break;
                }
            case ElementType.Audio:
                {
                    bufObj.AddField("type", "audio");
                    UIPageAudio uiPageAudio = element.GetComponent<UIPageAudio>();
                    AudioSource audioSource = uiPageAudio.GetComponent<AudioSource>();

                    // The clip name is written, and the audio bytes saved, only when a clip is
                    // loaded; otherwise just the type is written.
                    if (audioSource.clip != null)
                    {
                        bufObj.AddField("name", audioSource.clip.name);
                        EditContent.instance.saveAudio(audioSource.clip.name, uiPageAudio.objBytes);
                    }

                    break;
                }
            case ElementType.VideoFeedback:
                {
                    bufObj.AddField("type", "videoFeedback");
                    var videoFeedback = element.GetComponent<UIPageVideoFeedback>();
                    bufObj.AddField("content", videoFeedback.SaveJson());
                    break;
                }
        }

        return bufObj;
    }

    /// <summary>
    /// Writes the page name and template name, plus a background colour taken from the first
    /// UIContainer found, including inactive ones. The elements go under "layout", or under
    /// "sub_pages" when the left menu is shown.
    /// </summary>
    public JSONObject serialize(string pageName, List<GameObject> pageItems)
    {
        JSONObject bufObj = new JSONObject(JSONObject.Type.OBJECT);
        bufObj.AddField("name", pageName);
        bufObj.AddField("template", template.ToString());

        JSONObject layoutObject = new JSONObject(JSONObject.Type.ARRAY);
        bufObj.AddField("layout", layoutObject);

        UIContainer uICont = transform.GetComponentInChildren<UIContainer>(true);

        if (uICont)
        {
            bufObj.AddField("backgroundColor", '#' + ColorUtility.ToHtmlStringRGB(uICont.GetComponent<Image>().color));
        }

        if (pageLeftMenu.gameObject.activeSelf)
        {
            JSONObject subPagesObject = new JSONObject(JSONObject.Type.ARRAY);
            bufObj.AddField("sub_pages", subPagesObject);

            // One entry per sub-page container. Its name and url come from the left-menu item at
            // the same index, so leftMenuItems needs at least as many entries as containers. The
            // url is written only when it is non-empty.
            for (int i = 0; i < pageLeftMenu.containers.Count; i++)
            {
                UIContainer container = pageLeftMenu.containers[i];

                JSONObject pageObj = new JSONObject(JSONObject.Type.OBJECT);
                subPagesObject.Add(pageObj);

                string subPageName = pageLeftMenu.leftMenuItems[i].text.rescaleObject.GetComponent<Text>().text;

                pageObj.AddField("name", StringUtils.inUtfSequence(subPageName));

                if (pageLeftMenu.leftMenuItems[i].url != "")
                {
                    pageObj.AddField("url", pageLeftMenu.leftMenuItems[i].url);
                }

                JSONObject subPageLayout = new JSONObject(JSONObject.Type.ARRAY);
                pageObj.AddField("layout", subPageLayout);

                JSONObject transObject = serializeElement(container, pageItems);
                subPageLayout.Add(transObject);
            }
        }
        else
        {
            JSONObject transObject = serializeElement(container.GetComponent<UIContainer>(), pageItems);

            // For the page with this name, and only when EditContent's KEY equals this value,
            // twelve fixed mark areas linking to page items 3 through 14 are written before the
            // container. This needs at least 15 page items. A single mark instance is reset and
            // serialized twelve times, then destroyed.
            if (EditContent.instance.KEY == "LICENSE_KEY_PLACEHOLDER" && pageName == "Навигация")
            {
                UIMark mark;

                mark = Instantiate(EditContent.instance.markBox);
                mark.setParams(43f, -450f, 156f, 161, pageItems[3]);
                layoutObject.Add(serializeElement(mark, pageItems));

                mark.setParams(120f, -612f, 195, 157, pageItems[14]);
                layoutObject.Add(serializeElement(mark, pageItems));

                mark.setParams(328f, -612f, 175, 157f, pageItems[13]);
                layoutObject.Add(serializeElement(mark, pageItems));

                mark.setParams(503, -612f, 171, 157, pageItems[12]);
                layoutObject.Add(serializeElement(mark, pageItems));

                mark.setParams(681, -614, 188, 154, pageItems[11]);
                layoutObject.Add(serializeElement(mark, pageItems));

                mark.setParams(787, -450, 166, 164, pageItems[10]);
                layoutObject.Add(serializeElement(mark, pageItems));

                mark.setParams(774, -300, 179, 149, pageItems[9]);
                layoutObject.Add(serializeElement(mark, pageItems));

                mark.setParams(681, -135, 175, 165, pageItems[8]);
                layoutObject.Add(serializeElement(mark, pageItems));

                mark.setParams(503, -135, 177, 165, pageItems[7]);
                layoutObject.Add(serializeElement(mark, pageItems));

                mark.setParams(323, -135, 175, 165, pageItems[6]);
                layoutObject.Add(serializeElement(mark, pageItems));

                mark.setParams(135, -135, 181, 156, pageItems[5]);
                layoutObject.Add(serializeElement(mark, pageItems));

                mark.setParams(43, -292, 165, 158, pageItems[4]);
                layoutObject.Add(serializeElement(mark, pageItems));
                Destroy(mark.gameObject);
            }

            // The container's object comes last, after any marks.
            layoutObject.Add(transObject);
        }

        return bufObj;
    }

    public void ChangeBackground(Color color)
    {
        // Passing true includes inactive containers, such as hidden sub-pages and nested
        // containers, and each of them must have an Image.
        UIContainer[] containers = transform.GetComponentsInChildren<UIContainer>(true);

        foreach (UIContainer cont in containers)
        {
            cont.GetComponent<Image>().color = color;
        }
    }

    public void ChangeAllBackground(Color color)
    {
        foreach (Page page in EditContent.instance.pages)
        {
            page.ChangeBackground(color);
        }
    }

    /// <summary>
    /// Finds the ColorPicker by name under the Constructor canvas and opens it with the current
    /// background colour.
    /// </summary>
    public void OnChangeAllBackground()
    {
        var canvasTrans = Constructor.instance.transform;

        var colorPicker = canvasTrans.Find("ColorPicker");
        colorPicker.GetComponent<uCPf.ColorPicker>().Show(transform.GetComponentInChildren<UIContainer>().GetComponent<Image>().color);
        Button apply = colorPicker.Find("Apply").GetComponent<Button>();

        // Listeners added from code are cleared so that repeated opens don't stack handlers;
        // listeners set in the inspector are not affected. The colour is read from the picker at
        // the moment Apply is clicked.
        apply.onClick.RemoveAllListeners();
        apply.onClick.AddListener(delegate
        {
            ChangeAllBackground(colorPicker.GetComponent<uCPf.ColorPicker>().hsv);
        });
    }

    public void OnChangeAllBackgroundMargin(bool isNarrow)
    {
        // Narrowing takes 80 units off the mask image and moves it and both toggles 40 units
        // right; widening undoes this. Calling it twice with the same value applies the change
        // twice. Each page then changes its own margin by 40 units.
        if (isNarrow)
        {
            (EditContent.instance.pageMask.transform.Find("Image") as RectTransform).sizeDelta -= new Vector2(80, 0);
            (EditContent.instance.pageMask.transform.Find("Image") as RectTransform).anchoredPosition += new Vector2(40, 0);
            (EditContent.instance.pageMask.transform.Find("Image").Find("NarrowMarginToggle") as RectTransform).anchoredPosition += new Vector2(40, 0);
            (EditContent.instance.pageMask.transform.Find("Image").Find("TemplatePageToggle") as RectTransform).anchoredPosition += new Vector2(40, 0);
        }
        else
        {
            (EditContent.instance.pageMask.transform.Find("Image") as RectTransform).sizeDelta += new Vector2(80, 0);
            (EditContent.instance.pageMask.transform.Find("Image") as RectTransform).anchoredPosition -= new Vector2(40, 0);
            (EditContent.instance.pageMask.transform.Find("Image").Find("NarrowMarginToggle") as RectTransform).anchoredPosition -= new Vector2(40, 0);
            (EditContent.instance.pageMask.transform.Find("Image").Find("TemplatePageToggle") as RectTransform).anchoredPosition -= new Vector2(40, 0);
        }

        foreach (Page page in EditContent.instance.pages)
        {
            page.ChangeMargin(isNarrow);
        }
    }

    /// <summary>
    /// The panel and toggle changes below only happen in Horizontal orientation. The container
    /// widths after them are updated in every orientation.
    /// </summary>
    public void OnChangeTemplatePage(bool isTemplate)
    {
        GameObject availableMedGO = EditContent.instance.mainPageSettings.GetComponent<MainPageSettings>().availableMedium.gameObject;
        RectTransform availableRectTransform = availableMedGO.GetComponent<RectTransform>();

        AvailableMediumSettings availableMediumSettings = availableMedGO.GetComponent<AvailableMedium>().availableMediumSettings;
        if (EditContent.instance.orientation == Orientation.Horizontal)
        {
            Constructor.instance.interfaceElements.availableMediumToggle.isOn = !isTemplate;
            Constructor.instance.interfaceElements.availableMediumToggle.interactable = !isTemplate;
            Constructor.instance.interfaceElements.Save();

            // In template mode the panel is moved to a fixed slot. Zoom, language and monochrome
            // are switched on, and free positioning is switched off. The other four options are
            // switched off and locked.
            if (isTemplate)
            {
                availableRectTransform.anchoredPosition = new Vector2(-1388f, 0f);
                availableRectTransform.sizeDelta = new Vector2(-1388f, 189f);
                availableMedGO.SetActive(isTemplate);

                availableMediumSettings.ZoomToggle.isOn = true;
                availableMediumSettings.LangToggle.isOn = true;
                availableMediumSettings.MonohrToggle.isOn = true;
                availableMediumSettings.freePositionToggle.isOn = false;
                availableMediumSettings.MGNToggle.isOn = false;
                availableMediumSettings.EarToggle.isOn = false;
                availableMediumSettings.HelpToggle.isOn = false;
                availableMediumSettings.SpeakToggle.isOn = false;

                availableMediumSettings.MGNToggle.interactable = false;
                availableMediumSettings.EarToggle.interactable = false;
                availableMediumSettings.HelpToggle.interactable = false;
                availableMediumSettings.SpeakToggle.interactable = false;
            }
            else
            {
                availableRectTransform.anchoredPosition = new Vector2(0f, 0f);
                availableRectTransform.sizeDelta = new Vector2(-532f, 189f);

                // Leaving template mode switches the four options back on and unlocks them.
                // Settings are saved once before and once after free positioning is switched back
                // on.
                availableMediumSettings.MGNToggle.isOn = true;
                availableMediumSettings.EarToggle.isOn = true;
                availableMediumSettings.HelpToggle.isOn = true;
                availableMediumSettings.SpeakToggle.isOn = true;

                availableMediumSettings.MGNToggle.interactable = true;
                availableMediumSettings.EarToggle.interactable = true;
                availableMediumSettings.HelpToggle.interactable = true;
                availableMediumSettings.SpeakToggle.interactable = true;

                availableMediumSettings.Save();
                availableMediumSettings.freePositionToggle.isOn = true;
            }

            availableMediumSettings.Save();
        }

        // The width is set per page while the height comes from pageOne's container. cont carries
        // over between pages, so an orientation not listed leaves the previous page's width in
        // place.
        RectTransform contRectTransform = EditContent.instance.pageOne.GetComponent<Page>().container.GetComponent<RectTransform>();
        var cont = contRectTransform.sizeDelta;
        foreach (Page page in EditContent.instance.pages)
        {
            if (page.template == PageTemplate.GridWithLeftMenu)
            {
                // Template mode makes left-menu sub-containers 130 units narrower in every
                // orientation: 930 instead of 1060, 779 instead of 909, and 570 instead of 700.
                if (isTemplate)
                {
                    if (EditContent.instance.orientation == Orientation.Horizontal)
                    {
                        cont.x = 930f;
                    }
                    else if (EditContent.instance.orientation == Orientation.Horizontal54)
                    {
                        cont.x = 779f;
                    }
                    else if (EditContent.instance.orientation == Orientation.Vertical)
                    {
                        cont.x = 570f;
                    }
                }
                else
                {
                    if (EditContent.instance.orientation == Orientation.Horizontal)
                    {
                        cont.x = 1060f;
                    }
                    else if (EditContent.instance.orientation == Orientation.Horizontal54)
                    {
                        cont.x = 909f;
                    }
                    else if (EditContent.instance.orientation == Orientation.Vertical)
                    {
                        cont.x = 700f;
                    }
                }

                // Only sub-containers tagged "ScrollView" are resized.
                foreach (UIContainer container in page.transform.GetComponentInChildren<PageLeftMenu>().containers)
                {
                    if (container.tag == "ScrollView")
                    {
                        (container.transform as RectTransform).sizeDelta = cont;
                    }
                }
            }

            if (page.container != null)
            {
                // The main containers are 1140 wide in template mode and 1220 otherwise.
                if (isTemplate)
                {
                    cont.x = 1140f;
                }
                else
                {
                    cont.x = 1220f;
                }
                (page.container.transform as RectTransform).sizeDelta = cont;
            }
            // pageOne's container is written on every pass, so it ends up with the value computed
            // for the last page.
            contRectTransform.sizeDelta = cont;
        }
    }

    /// <summary>
    /// A narrow margin takes 40 units off the page width and moves the scroll view, text box and
    /// left menu 40 units left. When the "Scroll View" child exists, the other two named children
    /// must exist as well, because Find gives null for a missing name.
    /// </summary>
    public void ChangeMargin(bool isNarrow)
    {
        if (isNarrow)
        {
            (transform as RectTransform).sizeDelta -= new Vector2(40, 0);
            if (transform.Find("Scroll View"))
            {
                (transform.Find("Scroll View") as RectTransform).anchoredPosition -= new Vector2(40, 0);
                (transform.Find("TextBox") as RectTransform).anchoredPosition -= new Vector2(40, 0);
                (transform.Find("PageLeftMenu") as RectTransform).anchoredPosition -= new Vector2(40, 0);
            }
        }
        else
        {
            (transform as RectTransform).sizeDelta += new Vector2(40, 0);
            if (transform.Find("Scroll View"))
            {
                (transform.Find("Scroll View") as RectTransform).anchoredPosition += new Vector2(40, 0);
                (transform.Find("TextBox") as RectTransform).anchoredPosition += new Vector2(40, 0);
                (transform.Find("PageLeftMenu") as RectTransform).anchoredPosition += new Vector2(40, 0);
            }
        }
    }
}
