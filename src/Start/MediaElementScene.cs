// Part of the start: builds the media elements' prefabs and windows (image, PDF, 3D model, audio, video, video feedback, button links, image list), as the main scene file would hold them.
using Paroxe.PdfRenderer;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static SceneBuilder;

public static class MediaElementScene
{
    public static void Build(Constructor constructor, EditContent edit)
    {
        var c = constructor.transform;
        var prefabs = c.Find("Prefabs");
        var tools = c.Find("ComponentsTool");
        // The true flag is needed because the canvas is still inactive while this runs.
        var manager = c.parent.GetComponentInChildren<MediaControlManager>(true);
        var mask = edit.UIMaskWindow;

        // Image: the element, its toolbar (sound text, language), the upload panel and the picked-images list.
        var image = Element<UIImage>("ImageBox", prefabs, ElementType.Image, 400, 300);
        // The picture, not the box, is resized, and it starts at the box's 400×300.
        image.rescaleObject = RawImage("Image", image.transform).rectTransform;
        image.rescaleObject.sizeDelta = new Vector2(400, 300);
        image.uploadButton = Button("UploadButton", image.transform, "Загрузить", image.uploadImage).gameObject;
        Button("EditButton", image.transform, "Изменить", image.Edit);
        edit.imageBox = image.gameObject;
        Create(tools, "Images", "ImageButton", edit, image.gameObject);
        var toolbar = constructor.imageEditToolbar = Node("ImageEditToolbar", c, false);
        Field("SoundInputField", toolbar.transform);
        Dropdown("Langs", toolbar.transform, "Русский", "English");
        Shows(Button("CloseButton", toolbar.transform, "X"), toolbar, false);

        // The cap and the upload panel sit beside the constructor, not inside it.
        var cap = manager.panelUploadImageFile_cap = Node("PanelUploadImageFileCap", c.parent, false);
        var upload = manager.panelUploadImageFile = Add<PanelUploadFile>("PanelUploadImageFile", c.parent, false);
        upload.txtFileName = Label("FileName", upload.transform);
        upload.Name = Field("Name", upload.transform);
        upload.Description = Field("Description", upload.transform);
        Button("BrowseButton", upload.transform, "Обзор", upload.BrowseImageFile);
        upload.btn_upload = Button("UploadButton", upload.transform, "Загрузить", upload.StartImageUpload);
        // The upload button also acts on the cap, which starts hidden.
        Shows(upload.btn_upload, cap, false);
        Button("CancelButton", upload.transform, "Отмена", manager.ClosePanelUploadImageFile);

        var row = Add<ImageItem>("ImageItem", prefabs);
        row.image = RawImage("Image", row.transform);
        row.name = Label("Name", row.transform);
        var images = edit.imageManager = Node("ImageManager", c, false);
        var list = Add<UIImageList>("ImageList", images.transform);
        list.itemPrefab = row.gameObject;
        Add<OpenFileDialog>("AddButton", images.transform).imageList = list;
        Shows(Button("CloseButton", images.transform, "X"), images, false);
        Shows(Button("ImageListButton", tools.Find("Images"), "Изображения"), images);

        // PDF: the chooser panel (view or link) and the two element prefabs; each keeps a document per language.
        var pdfPanel = Add<SimplePDFEditingPanel>("PdfEditPanel", c, false);
        pdfPanel.editContent = edit;
        // One view prefab is shared by the edit content and the chooser panel; the link prefab
        // below is shared the same way.
        edit.pdfView = pdfPanel.pdfView = Pdf<SimplePDFView>("PdfView", prefabs, ElementType.PDF, v => v.EditPDF, v => v.onLangChanged, (v, f) => v.inputField = f);
        pdfPanel.pdfView.AddComponent<PDFViewer>();
        edit.pdfLink = pdfPanel.pdfLink = Pdf<SimplePDFLink>("PdfLink", prefabs, ElementType.PDFLink, v => v.EditPDF, v => v.onLangChanged, (v, f) => v.inputField = f);
        // The false pass builds the view button and the true pass the link button. OpenPDF gets
        // the flag as its stored argument, and both buttons also hide the panel.
        foreach (var link in new[] { false, true })
        {
            var open = Button(link ? "LinkButton" : "ViewButton", pdfPanel.transform, link ? "Ссылка" : "Документ");
            UnityEventTools.AddBoolPersistentListener(open.onClick, pdfPanel.OpenPDF, link);
            Listen(open.onClick, pdfPanel.Hide);
        }
        Button("CloseButton", pdfPanel.transform, "X", pdfPanel.Hide);
        edit.pdfEditPanel = pdfPanel.gameObject;
        Shows(Button("PdfButton", tools.Find("PdfDocument"), "PDF"), pdfPanel.gameObject);

        // 3D model: the element with its rotation and scale bars; the render rigs live in ModelsContainer.
        var model = Element<UIElement>("Model3d", prefabs, ElementType.ModelView, 600, 600);
        model.gameObject.AddComponent<RawImage>();
        var view = model.gameObject.AddComponent<UIModelView>();
        view.rotScrollbar = Add<Scrollbar>("Rotation", model.transform);
        view.scaleScrollbar = Add<Scrollbar>("Scale", model.transform);
        // Set before its listener is added, so setModelScale is not called during the build. The
        // scale starts mid-range.
        view.scaleScrollbar.value = 0.5f;
        UnityEventTools.AddVoidPersistentListener(view.rotScrollbar.onValueChanged, view.setModelRotation);
        UnityEventTools.AddVoidPersistentListener(view.scaleScrollbar.onValueChanged, view.setModelScale);
        edit.ui3dModel = model.gameObject;
        edit.modelsContainer = Add<ModelsContainer>("ModelsContainer", c);
        Button("ModelButton", tools.Find("Model"), "3D", edit.Open3dModel);

        // Audio: the player element (upload, play, pause, seek slider).
        var audio = Element<UIPageAudio>("Audio", prefabs, ElementType.Audio, 600, 100);
        audio.gameObject.AddComponent<AudioSource>();
        Button("UploadButton", audio.transform, "Загрузить", audio.uploadFile);
        audio.btnPlay = Button("PlayButton", audio.transform, "Play", audio.btnPlay_Click);
        audio.btnPlay.interactable = false;
        audio.btnPause = Button("PauseButton", audio.transform, "Pause", audio.btnPause_Click);
        audio.btnPause.gameObject.SetActive(false);
        audio.slider = Add<Slider>("Slider", audio.transform);
        UnityEventTools.AddVoidPersistentListener(audio.slider.onValueChanged, audio.SetTime);
        edit.uiPageAudioElement = audio.gameObject;
        Create(tools, "Audio", "AudioButton", edit, audio.gameObject);

        BuildVideo(c, edit, prefabs, tools, manager);
        BuildVideoFeedback(c, edit, prefabs, tools, mask);

        // Button: its picture, caption, link (AttachPage) and edit menu (page link, picture).
        var menu = Add<ButtonEditMenu>("ButtonEditMenu", c, false);
        menu.pg = edit.pageMenu.GetComponent<Paginator>();
        menu.dropDown = Dropdown("PageDropdown", menu.transform);
        UnityEventTools.AddVoidPersistentListener(menu.dropDown.onValueChanged, menu.OnDDSelect);
        menu.image = RawImage("Preview", menu.transform);
        Button("ImageButton", menu.transform, "Картинка", menu.imageEditClick);
        Shows(Button("CloseButton", menu.transform, "X"), menu.gameObject, false);
        edit.buttonEditMenu = menu.gameObject;
        var button = Element<UIButton>("ButtonBox", prefabs, ElementType.Button, 300, 100);
        button.url = "";
        // The picture and caption are elements themselves, each with its own type and size inside
        // the button.
        button.image = Element<UIElement>("Image", button.transform, ElementType.Image, 300, 100);
        var picture = button.image.gameObject.AddComponent<RawImage>();
        picture.texture = new Texture2D(4, 4) { name = "button.png" };
        // Overrides the default from Element, so the picture is resized instead of the button's
        // box.
        button.rescaleObject = picture.rectTransform;
        button.text = Element<UIElement>("TextBox", button.transform, ElementType.TextField, 300, 40);
        var caption = button.text.gameObject.AddComponent<Text>();
        caption.text = "Кнопка";
        caption.font = new Font("Arial");
        Button("LinkButton", button.transform, "Ссылка", button.ShowAttachPage);
        Shows(Button("EditButton", button.transform, "Изменить"), menu.gameObject);
        edit.buttonBox = button.gameObject;
        Create(tools, "Navigation", "ButtonButton", edit, button.gameObject);
    }

    // The video element (player stand-in, volume and seek sliders) and its editing window (server file or YouTube link).
    static void BuildVideo(Transform c, EditContent edit, Transform prefabs, Transform tools, MediaControlManager manager)
    {
        // The window is built first because the video element keeps a reference to it.
        var w = edit.uiPageVideoElementEditing = Add<UIPageVideoElementEditing>("VideoEditingWindow", c, false);
        w.dropdown_Type = Dropdown("Type", w.transform, "Файл", "YouTube");
        // The cast needs Node to give UI objects a RectTransform; with a plain Transform it
        // throws.
        w.panel_MyFiles = (RectTransform)Node("MyFiles", w.transform).transform;
        w.dropdown_MyFiles = Dropdown("Files", w.panel_MyFiles);
        w.btn_NewFile = Button("NewFileButton", w.panel_MyFiles, "Новый файл");
        w.panel_Youtube = (RectTransform)Node("Youtube", w.transform, false).transform;
        w.in_YoutubeLink = Field("Link", w.panel_Youtube);
        w.btn_Save = Button("SaveButton", w.transform, "OK");
        Shows(Button("CloseButton", w.transform, "X"), w.gameObject, false);

        var e = Element<UIElement>("Video", prefabs, ElementType.Video, 800, 450).gameObject;
        var v = e.AddComponent<UIPageVideoElement>();
        v.videoLink = "";
        v.editingWindow = w;
        v.viewport = (RectTransform)Node("Viewport", e.transform).transform;
        // Stretched anchors with a zero sizeDelta make the viewport fill the 800×450 element
        // exactly.
        v.viewport.anchorMin = Vector2.zero;
        v.viewport.anchorMax = Vector2.one;
        v.viewport.sizeDelta = Vector2.zero;
        v.rawImage = RawImage("Image", v.viewport);
        v.lbl_loading = Label("Loading", e.transform, "ЗАГРУЗКА...");
        v.lbl_loading.enabled = false;
        v.mediaPlayer = Add<MediaPlayerCtrl>("MediaPlayer", e.transform);
        v.btnPlay = Button("PlayButton", e.transform, "Play");
        v.btnPause = Button("PauseButton", e.transform, "Pause");
        v.btnVolume = Button("VolumeButton", e.transform, "Volume");
        v.sliderVolume = Add<Slider>("Volume", e.transform, false);
        // A Slider's default range is 0 to 1, so 1 is full volume.
        v.sliderVolume.value = 1;
        v.sliderVideo = Add<Slider>("Seek", e.transform);
        // The seek helper is given the same slider and player that the element holds.
        var seek = v.sliderVideo.gameObject.AddComponent<VideoSlider>();
        seek.slider = v.sliderVideo;
        seek.mediaPlayer = v.mediaPlayer;
        v.btn_OpenEditWindow = Button("EditButton", e.transform, "Изменить");
        v.btn_RemoveUIElement = Button("RemoveButton", e.transform, "X");
        edit.uiPageVideoElement = e;
        // The editing window lists the server's media files: the create button loads that list.
        Listen(Create(tools, "Video", "VideoButton", edit, e).onClick, manager.StartLoadMediaList);
    }

    // The video feedback element (preview of the start button and message length) and its settings dialog.
    static void BuildVideoFeedback(Transform c, EditContent edit, Transform prefabs, Transform tools, UIMaskWindow mask)
    {
        var w = edit.uiPageVideoFeedbackEditing = Add<UIPageVideoFeedbackEditing>("VideoFeedbackWindow", c, false);
        w.messageMaxLengthInputField = Field("LengthInputField", w.transform);
        // The end-edit handler receives the typed text.
        UnityEventTools.AddPersistentListener(w.messageMaxLengthInputField.onEndEdit, w.OnLengthInputChanged);
        w.messageMaxLengthSlider = Add<Slider>("LengthSlider", w.transform);
        // Setting maxValue before minValue keeps min below max at every step. The value, 0 by
        // default, is clamped into 10–500 and starts at 10.
        w.messageMaxLengthSlider.wholeNumbers = true;
        w.messageMaxLengthSlider.maxValue = 500;
        w.messageMaxLengthSlider.minValue = 10;
        UnityEventTools.AddPersistentListener(w.messageMaxLengthSlider.onValueChanged, w.OnLengthSliderChanged);
        w.startButtonBgInputField = Field("StartTextInputField", w.transform);
        w.startButtonBgColorPicker = Picker("StartColorPicker", w.transform);
        w.stopButtonBgInputField = Field("StopTextInputField", w.transform);
        w.stopButtonBgColorPicker = Picker("StopColorPicker", w.transform);
        w.emailToSendInputField = Field("EmailInputField", w.transform);
        // Save both runs the dialog's handler and removes the mask.
        Listen(Button("SaveButton", w.transform, "Сохранить", w.btn_Save_Click).onClick, mask.DisableMask);

        var e = Element<UIElement>("VideoFeedback", prefabs, ElementType.VideoFeedback, 800, 488);
        var f = e.gameObject.AddComponent<UIPageVideoFeedback>();
        f.messageMaxLengthText = Label("MaxLength", e.transform);
        f.startButtonBgImage = Image("StartButton", e.transform);
        f.startButtonTextText = Label("Text", f.startButtonBgImage.transform);
        Button("EditButton", e.transform, "Изменить", f.btn_OpenEditWindow_Click);
        edit.uiPageVideoFeedback = e.gameObject;
        Create(tools, "VideoFeedback", "VideoFeedbackButton", edit, e.gameObject);
    }

    // The colour picker asset; its hex field stands for the asset's own controls.
    static uCPf.ColorPicker Picker(string name, Transform parent)
    {
        var picker = Add<uCPf.ColorPicker>(name, parent);
        // The field holds hex without the leading "#", which the parser needs. For example,
        // "FF0000" becomes "#FF0000", which is red. Unparsable text leaves the colour unchanged.
        Field("Hex", picker.transform).onEndEdit.AddListener(hex => { if (ColorUtility.TryParseHtmlString("#" + hex, out Color color)) picker.color = color; });
        return picker;
    }

    // An element prefab: its kind and size; it resizes itself unless a part is set as rescaleObject later.
    static T Element<T>(string name, Transform parent, ElementType type, float w, float h) where T : UIElement
    {
        var element = Add<T>(name, parent);
        element.type = type;
        element.rescaleObject = (RectTransform)element.transform;
        element.rescaleObject.sizeDelta = new Vector2(w, h);
        return element;
    }

    /// <summary>
    /// The delegates pick T's edit handler, language handler and caption field, so one builder
    /// serves both PDF kinds.
    /// </summary>
    static GameObject Pdf<T>(string name, Transform prefabs, ElementType type, System.Func<T, UnityAction> edit, System.Func<T, UnityAction<bool>> lang, System.Action<T, InputField> caption) where T : MonoBehaviour
    {
        var e = Element<UIElement>(name, prefabs, type, 600, 800).gameObject;
        var pdf = e.AddComponent<T>();
        caption(pdf, Field("Caption", e.transform));
        Button("EditButton", e.transform, "Заменить", edit(pdf));
        // The toggle starts off, and its bool goes to the element's language handler.
        Toggle("EnglishToggle", e.transform, false, lang(pdf));
        return e;
    }

    // A create button under its tool (Constructor/ComponentsTool/<tool>).
    static Button Create(Transform tools, string tool, string name, EditContent edit, GameObject prefab)
    {
        // The tool must be a direct child of tools, or Find returns null. The button's caption is
        // its name.
        var button = Button(name, tools.Find(tool), name);
        // Every click passes this prefab to createElement.
        UnityEventTools.AddObjectPersistentListener<GameObject>(button.onClick, edit.createElement, prefab);
        return button;
    }
}
