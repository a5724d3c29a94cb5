/*
 * Exercises page media elements in the opened editor through a per-test World: most tests open the
 * editor on a new page, create an element with a tool button or place it directly, feed it a file
 * by calling its result handler, and check what it shows. They then save through the menu, read
 * the stored layout JSON from the server directory, restart on the same server data, and check the
 * element loads back. Helpers share the World and the current EditContent in edit, so Open must
 * run before Create, Click or Save, and Reopen replaces edit. Input goes to World as text commands
 * naming a hierarchy path, which PathOf builds.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Media elements on pages (issue 8) in the opened editor; each test starts behind the file dialog, at its result handler.</summary>
[Collection("Engine")]
public class MediaElementsTests : IDisposable
{
    /// <summary>
    /// Path prefix of the editor's constructor canvas, joined onto every tool, toolbar and window
    /// path below.
    /// </summary>
    const string C = "Canvas/Constructor/";
    /// <summary>
    /// Pure green with full alpha, the colour the hex 00FF00 typed into the start colour picker
    /// must give.
    /// </summary>
    static readonly Color Green = new Color(0, 1, 0);
    /// <summary>
    /// xUnit builds a new class instance for each fact, so every test gets its own World, torn down
    /// in Dispose.
    /// </summary>
    readonly World w = new World();
    /// <summary>
    /// Set by Open; Reopen overwrites it with the editor of the restarted program.
    /// </summary>
    EditContent edit;

    public void Dispose() => w.Dispose();

    // The editor opened as a licensed install has it, on a new Grid page (page item 1).
    void Open(bool page = true)
    {
        edit = w.OpenEditor();
        if (page) edit.ActivatePageItem(edit.CreateNewPage(PageTemplate.Grid));
    }

    // The program started again on the same server data, with page item 1 shown.
    void Reopen()
    {
        w.Restart();
        // No new page is made here: the page comes from the layout already on the server.
        Open(false);
        edit.ActivatePageItem(1);
    }

    // Saves through the menu; an upload's own save may still be landing, so the stored layout is read once whole.
    JObject Save()
    {
        JObject layout = null;
        // Hiding the status window first means the wait below ends only when this save shows it
        // again, not on one left over from an earlier action.
        edit.statusWindow.SetActive(false);
        w.Input("click " + C + "EditorMenu/SaveButton");
        Assert.True(w.Until(() =>
        {
            // The file can be mid-write while a save lands, so a parse or read failure just
            // retries on the next poll.
            try { layout = JObject.Parse(File.ReadAllText(Path.Combine(w.ServerDir, "keys", World.Key, "layout.json"))); }
            catch (Exception) { return false; }
            return edit.statusWindow.activeSelf;
        }));
        // The save leaves the mask on, which would block the clicks that follow.
        edit.UIMaskWindow.DisableMask();
        return layout;
    }

    /// <summary>
    /// Elements of a page sit in pages[page].layout[0].content; with the default page 1 this is the
    /// Grid page that Open made.
    /// </summary>
    static JToken Elements(JObject layout, int page = 1) => layout["pages"][page]["layout"][0]["content"];
    string Served(string name) => Path.Combine(w.ServerDir, "public", "files", World.Key, name);

    // The path the input stand-in resolves (Name[k]: the k-th active sibling so named).
    static string PathOf(Transform t)
    {
        if (t.parent == null) return t.name;
        // k counts only earlier siblings with the same name that are active: an object whose two
        // active earlier namesakes precede it gets "Name[2]", the first one gets no suffix, and
        // inactive namesakes are skipped.
        int k = Enumerable.Range(0, t.GetSiblingIndex()).Count(i => t.parent.GetChild(i).name == t.name && t.parent.GetChild(i).gameObject.activeSelf);
        return PathOf(t.parent) + "/" + t.name + (k > 0 ? "[" + k + "]" : "");
    }

    /// <summary>
    /// With child given, Transform.Find resolves it relative to the component, so a nested button
    /// such as EditButton is clicked instead of the element.
    /// </summary>
    void Click(Component c, string child = null) => w.Input("click " + PathOf(child == null ? c.transform : c.transform.Find(child)));

    // A tool's create button; the new element is the selected one.
    T Create<T>(string tool) where T : Component
    {
        w.Input("click " + C + "ComponentsTool/" + tool);
        // The selection is read only after two frames have run, once the created element has
        // become the selected one.
        w.Frames(2);
        return SelectRect.sChecker.GetComponent<T>();
    }

    string Picked(string name, byte[] bytes)
    {
        // Picked files go under World.Dir/picked, created on first use; the full path is what the
        // file dialog result handlers receive.
        string path = Path.Combine(Directory.CreateDirectory(Path.Combine(w.Dir, "picked")).FullName, name);
        File.WriteAllBytes(path, bytes);
        return path;
    }

    string Picture(string name, int width, int height)
    {
        var t = new Texture2D(width, height);
        // The extension picks the encoder, so a .jpg name really holds JPEG bytes; the pixels are
        // the texture's defaults.
        return Picked(name, name.EndsWith(".jpg") ? t.EncodeToJPG() : t.EncodeToPNG());
    }

    // 16-bit mono PCM.
    static byte[] Wav(int rate, int frames)
    {
        var s = new MemoryStream();
        var b = new BinaryWriter(s, Encoding.ASCII);
        // A 44-byte WAV header: the RIFF size is 36 header bytes plus the data, fmt is 16 bytes,
        // and 0x10001 packs format 1 (PCM) and 1 channel as two little-endian shorts.
        b.Write("RIFF".ToCharArray()); b.Write(36 + frames * 2); b.Write("WAVEfmt ".ToCharArray()); b.Write(16); b.Write(0x10001);
        // Byte rate is rate * 2 for one 2-byte channel; 0x100002 packs block align 2 and 16 bits
        // per sample. Wav(8000, 16000) gives 32000 data bytes, a 2 second clip.
        b.Write(rate); b.Write(rate * 2); b.Write(0x100002); b.Write("data".ToCharArray()); b.Write(frames * 2);
        // Each sample is a sine of amplitude 8000, so the data is not silent.
        for (int i = 0; i < frames; i++) b.Write((short)(8000 * Math.Sin(i * 0.1)));
        return s.ToArray();
    }

    /// <summary>
    /// Reaches handlers whether public or not; the method name must be unique on the type, since
    /// GetMethod throws AmbiguousMatchException when overloads share it.
    /// </summary>
    static object Handler(object target, string method, params object[] args) =>
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);

    /// <summary>
    /// Null while the image has no picture, which the tests use to tell an edited image from an
    /// untouched one.
    /// </summary>
    static Texture Shown(UIImage image) => image.rescaleObject.GetComponent<RawImage>().texture;

    [Fact]
    public void ImageUploadIsScaledFittedNamedSavedAndFetchedBackOnTheEditedImage()
    {
        Open();
        var first = Create<UIImage>("Images/ImageButton");
        var second = Create<UIImage>("Images/ImageButton");
        // The first image's upload button opens the shared upload panel, so only that image
        // receives the result.
        Click(first.uploadButton.transform);
        var panel = MediaControlManager.Instance.panelUploadImageFile;
        Assert.True(panel.gameObject.activeSelf);
        // Setting filePath stands for what the file dialog result would set.
        panel.filePath = Picture("hall.png", 2160, 1440);
        w.Input("click Canvas/PanelUploadImageFile/UploadButton");

        var texture = (Texture2D)Shown(first);
        Assert.Null(Shown(second));
        // The 2160x1440 source is stored halved, keeping its 3:2 ratio.
        Assert.Equal((1080, 720), (texture.width, texture.height));
        // The stored name keeps the original stem and extension with a dash and eight capital
        // letters inserted.
        Assert.Matches("^hall-[A-Z]{8}\\.png$", texture.name);
        // The displayed 923x615 keeps the picture's 3:2 ratio (923 / 615 ≈ 1.5).
        Assert.Equal((923, 615), (Mathf.RoundToInt(first.rescaleObject.sizeDelta.x), (int)first.rescaleObject.sizeDelta.y));
        Assert.Contains(texture, FileManager.images);
        // Both the scaled copy under its new name and the original file reach the server's public
        // folder.
        Assert.True(w.Until(() => File.Exists(Served(texture.name)) && File.Exists(Served("hall.png"))));

        // The image without a picture is saved without a type, so saving does not fail on it.
        var saved = Elements(Save());
        Assert.Equal(texture.name, (string)saved[0]["name"]);
        Assert.Null(saved[1]["type"]);

        Reopen();
        var back = edit.pages[1].GetComponentInChildren<UIImage>();
        // Shown(back) as a condition uses Unity's object truth test, false until a texture is set;
        // the name check proves the saved picture came back.
        Assert.True(w.Until(() => Shown(back) && Shown(back).name == texture.name));
        Assert.Equal(1080, Shown(back).width);
    }

    [Fact]
    public void ScalerAveragesAndTheKeyRuleKeepsTheFullPicture()
    {
        var source = new Texture2D(4, 2);
        // Left half red, right half blue on both rows, so each 2x2 block averaged into one pixel
        // is a single pure colour.
        source.SetPixels(new[] { Color.red, Color.red, Color.blue, Color.blue, Color.red, Color.red, Color.blue, Color.blue });
        var half = TextureScaler.ScaleTexture(source, 2, 1);
        Assert.Equal(new[] { Color.red, Color.blue }, half.GetPixels());

        Open();
        // With this KEY value the picture below is kept at full size instead of being halved.
        edit.KEY = "CLIENT_LICENSE_KEY";
        var image = Create<UIImage>("Images/ImageButton");
        // Calling the result handler directly skips the upload panel.
        image.FileDialogResult(Picture("wide.png", 2160, 1080));
        Assert.Equal(2160, Shown(image).width);
        // 1920x960 keeps the 2:1 ratio of the 2160x1080 picture.
        Assert.Equal((1920, 960), ((int)image.rescaleObject.sizeDelta.x, Mathf.RoundToInt(image.rescaleObject.sizeDelta.y)));
    }

    [Fact]
    public void ToolbarLanguageSwitchesOnlyTheLastEditedImage()
    {
        Open();
        var first = Create<UIImage>("Images/ImageButton");
        first.FileDialogResult(Picture("a.png", 400, 200));
        var second = Create<UIImage>("Images/ImageButton");
        second.FileDialogResult(Picture("b.png", 400, 300));
        // The picture of language 0, kept to check it comes back after the English one is set.
        var russian = Shown(second);
        Click(first, "EditButton");
        // Editing first and then second makes second the last edited image, the one the toolbar
        // acts on.
        Click(second, "EditButton");
        // Typing the sound text then selecting language 1 hides second's picture, which has none
        // in that language, while first is left alone.
        w.Input("type " + C + "ImageEditToolbar/SoundInputField Зал", "select " + C + "ImageEditToolbar/Langs 1");
        Assert.False(second.rescaleObject.gameObject.activeSelf);
        Assert.True(first.rescaleObject.gameObject.activeSelf);

        second.FileDialogResult(Picture("b_en.jpg", 800, 300));
        // Both heights follow one width of 923: 923 * 300 / 800 ≈ 346.1 here, and 923 * 300 / 400
        // = 692.25 for the 400x300 picture below.
        Assert.Equal(346.1, second.rescaleObject.sizeDelta.y, 1);
        w.Input("select " + C + "ImageEditToolbar/Langs 0");
        Assert.Same(russian, Shown(second));
        Assert.Equal(692.25, second.rescaleObject.sizeDelta.y, 1);

        var saved = Elements(Save())[1];
        Assert.Equal("Зал", (string)saved["text"]);
        // The English picture is saved under imageLangs.English with the same renamed form as the
        // main picture.
        Assert.Matches("^b_en-[A-Z]{8}\\.jpg$", (string)saved["imageLangs"]["English"]["name"]);

        Reopen();
        var back = edit.pages[1].GetComponentsInChildren<UIImage>()[1];
        // Waits for both the English texture and the main picture, since they load separately.
        Assert.True(w.Until(() => back.imageLangs["English"].texture && Shown(back)));
        Assert.Equal(800, back.imageLangs["English"].texture.width);
        Assert.Equal("Зал", back.soundText);
    }

    [Fact]
    public void PdfKeepsADocumentPerLanguageUploadedAndLoadedBackThroughTheCache()
    {
        Open();
        // Two tiny byte arrays with a PDF header, different per language so each buffer can be
        // told apart.
        byte[] ru = Encoding.ASCII.GetBytes("%PDF-1.1 ru"), en = Encoding.ASCII.GetBytes("%PDF-1.1 en");
        edit.createElement(edit.pdfView, out GameObject placed);
        var view = placed.GetComponent<SimplePDFView>();
        // ReadPDF fills the document of the language selected by the toggle; the field shows the
        // file name without its extension.
        Handler(view, "ReadPDF", Picked("guide.pdf", ru));
        Click(view, "EnglishToggle");
        Handler(view, "ReadPDF", Picked("guide_en.pdf", en));
        Assert.Equal("guide_en", view.inputField.text);
        Assert.Equal(en, view.pdfViewer.DataBuffer);
        // Toggling back shows the Russian name and buffer again, proving each language keeps its
        // own document.
        Click(view, "EnglishToggle");
        Assert.Equal("guide", view.inputField.text);
        Assert.Equal(ru, view.pdfViewer.DataBuffer);

        var saved = Elements(Save())[0];
        // The Russian and English file names are saved in separate fields next to the type.
        Assert.Equal(("pdf", "guide.pdf", "guide_en.pdf"), ((string)saved["type"], (string)saved["pdfname"], (string)saved["pdfEngName"]));
        Assert.True(w.Until(() => File.Exists(Served("guide_en.pdf")) && File.Exists(Served("guide.pdf"))));

        Reopen();
        view = edit.pages[1].GetComponentInChildren<SimplePDFView>();
        // Both languages load back asynchronously, so both arrays are awaited before comparing.
        Assert.True(w.Until(() => view.pdfByteArrayRus != null && view.pdfByteArrayEng != null));
        Assert.Equal(en, view.pdfByteArrayEng);
        // The Russian document also lands in the editor's cache directory under its file name.
        Assert.Equal(ru, File.ReadAllBytes(Path.Combine(edit.cacheDir, "guide.pdf")));
    }

    [Fact]
    public void ModelLoadsItsFacesTurnsAndScalesUploadsAndLoadsBack()
    {
        Open();
        // One quad face and one triangle: the quad becomes two triangles, so the mesh has 3
        // triangles, 9 indices.
        string obj = "o box\nv 0 0 0\nv 1 0 0\nv 1 1 0\nv 0 1 0\nv 0 0 1\nf 1 2 3 4\nf 1 2 5\n";
        string path = Picked("box.obj", Encoding.ASCII.GetBytes(obj));
        edit.createElement(edit.ui3dModel, out GameObject placed);
        var model = placed.GetComponent<UIModelView>();
        model.Init(path);
        // Setting objBytes builds the mesh under modelParent from the file's bytes.
        model.modelBox.objBytes = File.ReadAllBytes(path);
        Assert.Equal(9, model.modelBox.modelParent.GetComponentInChildren<MeshFilter>().mesh.triangles.Length);
        // The two scrollbars drive the model's turn around Y and its uniform scale.
        model.rotScrollbar.value = 0.25f;
        model.scaleScrollbar.value = 0.75f;
        Assert.Equal(90, model.modelBox.modelParent.eulerAngles.y, 1);
        Assert.Equal(1.5f, model.modelBox.modelParent.localScale.x, 3);

        // The model is saved by its Id, and its file is uploaded as Id.obj.
        Assert.Equal(model.Id, (string)Elements(Save())[0]["id"]);
        Assert.True(w.Until(() => File.Exists(Served(model.Id + ".obj"))));

        Reopen();
        var back = edit.pages[1].GetComponentInChildren<UIModelView>();
        Assert.True(w.Until(() => back.modelBox != null));
        Assert.Equal(9, back.modelBox.modelParent.GetComponentInChildren<MeshFilter>().mesh.triangles.Length);
        // The reloaded model keeps the scale, so the scrollbar setting is saved with it.
        Assert.Equal(1.5f, back.modelBox.modelParent.localScale.x, 3);
    }

    [Fact]
    public void AudioLoadsTheWavPlaysPausesSeeksUploadsAndComesBack()
    {
        Open();
        var audio = Create<UIPageAudio>("Audio/AudioButton");
        // 16000 frames at 8000 Hz make the 2 second clip checked below.
        Handler(audio, "FileDialogResult", Picked("bell.wav", Wav(8000, 16000)));
        var source = audio.GetComponent<AudioSource>();
        // The clip loads asynchronously after the result handler returns.
        Assert.True(w.Until(() => source.clip));
        Assert.Equal(2f, source.clip.length, 3);
        Assert.Matches("^bell-[A-Z]{8}\\.wav$", source.clip.name);
        Click(audio.btnPlay);
        w.Frames(30);
        Assert.True(source.isPlaying);
        Click(audio.btnPause);
        Assert.False(source.isPlaying);
        // After 30 frames of playback the slider shows the fraction played, between 0.2 and 0.3 of
        // the clip.
        Assert.InRange(audio.slider.value, 0.2f, 0.3f);
        w.Input("select " + PathOf(audio.slider.transform) + " 0.75");
        // Slider 0.75 of a 2 second clip seeks to 0.75 * 2 = 1.5 s.
        Assert.Equal(1.5f, source.time, 2);
        // Played to its end, the clip offers Play again.
        Click(audio.btnPlay);
        // From 1.5 s the remaining 0.5 s runs out within these 45 frames.
        w.Frames(45);
        Assert.Equal((false, true, false), (source.isPlaying, audio.btnPlay.gameObject.activeSelf, audio.btnPause.gameObject.activeSelf));

        Assert.Equal(source.clip.name, (string)Elements(Save())[0]["name"]);
        Assert.True(w.Until(() => File.Exists(Served(source.clip.name))));

        Reopen();
        source = edit.pages[1].GetComponentInChildren<AudioSource>();
        // The reloaded clip is awaited until it has its full 2 second length.
        Assert.True(w.Until(() => source.clip && source.clip.length == 2));
    }

    [Fact]
    public void VideoWindowListsUploadsShowsAPicturePlaysAVideoAndRemoves()
    {
        Open();
        var video = Create<UIPageVideoElement>("Video/VideoButton");
        var window = edit.uiPageVideoElementEditing;
        var upload = MediaControlManager.Instance.panelUploadFile;
        // With no files uploaded yet, OK closes the window and leaves the element as it is.
        Click(video.btn_OpenEditWindow);
        Click(window.btn_Save);
        Assert.Equal((false, ""), (window.gameObject.activeSelf, video.VideoLink));
        // Each file goes through the New file button and the upload panel; the dropdown caption
        // turning to the file's name shows the upload finished and selected it.
        foreach (var file in new[] { Picked("clip.mp4", new byte[64]), Picture("hall.png", 1600, 800) })
        {
            Click(video.btn_OpenEditWindow);
            Click(window.btn_NewFile);
            upload.filePath = file;
            w.Input("click Canvas/PanelUploadFile/UploadButton");
            Assert.True(w.Until(() => window.dropdown_MyFiles.captionText.text == Path.GetFileName(file)));
            Click(window.btn_Save);
        }
        // The dropdown lists the uploads in the order they were made.
        Assert.Equal(new[] { "clip.mp4", "hall.png" }, window.dropdown_MyFiles.options.Select(o => o.text));
        var rect = video.rawImage.rectTransform;
        Assert.True(w.Until(() => video.rawImage.texture && video.rawImage.texture.width == 1600));
        // The last file saved is the 1600x800 picture, shown at 900x450, keeping its 2:1 ratio.
        Assert.Equal(new Vector2(900, 450), rect.sizeDelta);

        Click(video.btn_OpenEditWindow);
        // Index 0 picks clip.mp4, so saving switches the element from the picture to the video.
        w.Input("select " + PathOf(window.dropdown_MyFiles.transform) + " 0");
        Click(window.btn_Save);
        Assert.True(w.Until(() => video.mediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.READY));
        w.Frames(2);
        // The video view settles to 800x450 two frames after the player is ready.
        Assert.Equal(new Vector2(800, 450), rect.sizeDelta);
        Click(video.btnPlay);
        w.Frames(2);
        Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, video.mediaPlayer.GetCurrentState());
        // The remove button is hidden while the video plays.
        Assert.False(video.btn_RemoveUIElement.gameObject.activeSelf);
        Click(video.btnPause);
        var seek = video.sliderVideo.GetComponent<VideoSlider>();
        // The seek is applied on pointer up, so the value is set between the down and up events.
        seek.OnPointerDown(null);
        video.sliderVideo.value = 0.4f;
        seek.OnPointerUp(null);
        Assert.Equal(0.4f, video.mediaPlayer.GetSeekBarValue());
        Assert.Equal("clip.mp4", (string)Elements(Save())[0]["VideoLink"]);

        // Removal is checked only after the save and two frames have passed.
        w.Frames(2);
        Click(video.btn_RemoveUIElement);
        w.Frames(2);
        // Assert.False on a Unity object is true once it is destroyed, showing the element was
        // removed.
        Assert.False(video);
    }

    [Fact]
    public void VideoFitsATallPictureIntoATallViewportByItsHeight()
    {
        Open();
        var video = Create<UIPageVideoElement>("Video/VideoButton");
        ((RectTransform)video.transform).sizeDelta = new Vector2(450, 800);
        Directory.CreateDirectory(Path.GetDirectoryName(Served("")));
        // The picture is placed straight into the served folder, so setting VideoLink loads it
        // without an upload.
        File.Copy(Picture("tall.png", 300, 600), Served("tall.png"));
        video.VideoLink = "tall.png";
        Assert.True(w.Until(() => video.rawImage.texture && video.rawImage.texture.width == 300));
        // Fitted by height: 800 tall and 300 * 800 / 600 = 400 wide.
        Assert.Equal(new Vector2(400, 800), video.rawImage.rectTransform.sizeDelta);
    }

    [Fact]
    public void VideoFeedbackDialogClampsTheLengthAndTheSettingsSaveAndLoad()
    {
        Open();
        var feedback = Create<UIPageVideoFeedback>("VideoFeedback/VideoFeedbackButton");
        // Defaults of a new feedback element, before the dialog changes any of them.
        Assert.Equal((300, "Запись", "Стоп", Color.red), (feedback.messageMaxLength, feedback.startButtonText, feedback.stopButtonText, feedback.stopButtonBgColor));
        Assert.Equal(0.875f, feedback.startButtonBgColor.r, 3);
        Click(feedback, "EditButton");
        var d = edit.uiPageVideoFeedbackEditing;
        Assert.True(edit.UIMaskWindow.gameObject.activeSelf);
        string W = "type " + C + "VideoFeedbackWindow/";
        // Typed lengths are clamped into a range and the slider follows: 900 becomes 500, and 5
        // becomes 10.
        w.Input(W + "LengthInputField 900");
        Assert.Equal(("500", 500f), (d.messageMaxLengthInputField.text, d.messageMaxLengthSlider.value));
        w.Input(W + "LengthInputField 5");
        Assert.Equal(("10", 10f), (d.messageMaxLengthInputField.text, d.messageMaxLengthSlider.value));
        w.Input("select " + C + "VideoFeedbackWindow/LengthSlider 120", W + "StartTextInputField Пишите", W + "StopTextInputField Хватит",
            W + "StartColorPicker/Hex 00FF00", W + "EmailInputField kiosk@example.org");
        // The stop colour is set on the picker directly rather than through typed input.
        d.stopButtonBgColorPicker.color = Color.blue;
        w.Input("click " + C + "VideoFeedbackWindow/SaveButton");
        Assert.False(edit.UIMaskWindow.gameObject.activeSelf || d.gameObject.activeSelf);
        // Saving the dialog applies its values to the element's shown length text and start button
        // colour.
        Assert.Equal(("120", Green), (feedback.messageMaxLengthText.text, feedback.startButtonBgImage.color));

        // Colours are stored in the layout as hex strings.
        Assert.Equal("#0000FF", (string)Elements(Save())[0]["content"]["stopButtonBgColor"]);

        Reopen();
        var back = edit.pages[1].GetComponentInChildren<UIPageVideoFeedback>();
        Assert.Equal((120, "Пишите", "Хватит", "kiosk@example.org", Green, Color.blue),
            (back.messageMaxLength, back.startButtonText, back.stopButtonText, back.emailToSend, back.startButtonBgColor, back.stopButtonBgColor));
    }

    [Fact]
    public void ButtonAndLeftMenuLinksSurviveSaveAndLoad()
    {
        Open();
        var menu = edit.pageMenu.GetComponent<Paginator>();
        string A = C + "ChoosePageTemplate/";
        var home = Create<UIButton>("Navigation/ButtonButton");
        Click(home, "LinkButton");
        // Dropdown entry 1 links the button to the first page item.
        w.Input("select " + A + "PageDropdown 1", "click " + A + "SaveButton");
        Assert.Same(menu.pageItems[0], home.pageLink);
        var web = Create<UIButton>("Navigation/ButtonButton");
        Click(web, "LinkButton");
        // A web link is set through its own save button and kept as the button's url.
        w.Input("type " + A + "Url https://example.org/ru", "click " + A + "SaveWebButton");
        Assert.Equal("https://example.org/ru", web.url);
        var fresh = Create<UIButton>("Navigation/ButtonButton");
        Click(fresh, "LinkButton");
        // Creating a GridWithLeftMenu page from the link dialog links the button to the new third
        // page item.
        w.Input("click " + A + "NewPageToggle", "click " + A + "CreateNewPage/GridWithLeftMenu", "click " + A + "SaveButton");
        Assert.Same(menu.pageItems[2], fresh.pageLink);

        // The new page has a left menu; its first item gets a web link through the attach window.
        var left = edit.pages[2].pageLeftMenu;
        Click(left, "MenuButton");
        Click(left.leftMenuItems[0], "WebButton");
        w.Input("type " + C + "AttachWebPageWindow/Url https://example.org/left", "click " + C + "AttachWebPageWindow/OkButton");

        edit.ActivatePageItem(1);
        Click(home);
        Click(home, "EditButton");
        // The edit menu's dropdown shows 1, the entry for the home button's first-page link.
        Assert.Equal(1, edit.buttonEditMenu.GetComponent<ButtonEditMenu>().dropDown.value);
        // Entry 3 relinks the home button to the third page item.
        w.Input("select " + C + "ButtonEditMenu/PageDropdown 3");
        Assert.Same(menu.pageItems[2], home.pageLink);

        // Saved links are 2 for both buttons linked to the third page item and -1 for the web
        // button.
        Assert.Equal(new[] { 2, -1, 2 }, Elements(Save()).Select(b => (int)b["link"]));

        // Saved again from another page: the hidden buttons keep their captions and links.
        Reopen();
        // From page 2 the buttons of page 1 are hidden while this save runs.
        edit.ActivatePageItem(2);
        var again = Save();
        Assert.Equal(new[] { 2, -1, 2 }, Elements(again).Select(b => (int)b["link"]));
        // Кнопка is the caption a new button gets.
        Assert.Equal(("https://example.org/ru", "Кнопка"), ((string)Elements(again)[1]["url"], (string)Elements(again)[0]["content"]["text"]));
        Assert.Equal("https://example.org/left", (string)again["pages"][2]["sub_pages"][0]["url"]);
    }

    [Fact]
    public void ImageListAddsThePickedPictureToFileManagerAndAsARow()
    {
        Open();
        w.Input("click " + C + "ComponentsTool/Images/ImageListButton");
        var list = edit.imageManager.GetComponentInChildren<UIImageList>();
        string path = Picture("logo.png", 64, 32);
        // The dialog result is the file name, an at sign, then a file URL of the path.
        list.transform.parent.GetComponentInChildren<OpenFileDialog>().FileDialogResult("logo.png@file:///" + path);
        Assert.True(w.Until(() => list.transform.childCount == 1));
        var row = list.GetComponentInChildren<ImageItem>();
        Assert.Equal(("logo.png", 64), (row.name.text, row.image.texture.width));
        // The row's picture is also registered with FileManager, as uploads are.
        Assert.Contains(row.image.texture, FileManager.images);

        // A name with an at sign keeps it, and its picture loads.
        path = Picture("logo@2x.png", 128, 64);
        list.transform.parent.GetComponentInChildren<OpenFileDialog>().FileDialogResult("logo@2x.png@file:///" + path);
        Assert.True(w.Until(() => list.transform.childCount == 2));
        row = list.transform.GetChild(1).GetComponent<ImageItem>();
        Assert.Equal(("logo@2x.png", 128), (row.name.text, row.image.texture.width));
    }

    // An image picker as a scene holds one: a 600 px viewport that scrolls the picture, a 400 px crop.
    static T Picker<T>() where T : Component
    {
        var picker = SceneBuilder.Add<T>("Picker", SceneBuilder.Node("PickerCanvas").transform);
        ((RectTransform)picker.transform).sizeDelta = new Vector2(600, 600);
        picker.gameObject.AddComponent<ScrollRect>();
        // Fields are set by name: a 400x400 crop inside the 600x600 viewport.
        SceneBuilder.Set(picker, "width", 400);
        SceneBuilder.Set(picker, "height", 400);
        SceneBuilder.Set(picker, "selectableImage", SceneBuilder.RawImage("Image", picker.transform));
        return picker;
    }

    [Fact]
    public void ImagePickersZoomAPictureThatFitsTheViewportAndCropPastItsEdge()
    {
        byte[] picture = new Texture2D(500, 500).EncodeToPNG();
        var picker = Picker<ImagePicker>();
        picker.LoadImage(picture);
        picker.ResizeImage(0.1f);
        // A 0.1 step zooms the image to 1.1 of its size.
        Assert.Equal(1.1f, picker.selectableImage.transform.localScale.x, 3);
        picker.ResizeTexture();
        // The texture is the zoomed 500 * 1.1 = 550 plus 100 on each side.
        Assert.Equal(550 + 2 * 100, picker.selectableImage.texture.width);

        // Centred, the crop is the area under the frame; dragged so the frame passes the picture's bottom, the whole picture.
        var dynamic = Picker<ImagePickerDynamic>();
        dynamic.LoadImage(picture);
        dynamic.selectableImage.rectTransform.anchoredPosition = new Vector2(300, -300);
        // At (300, -300) the picture sits centred and the crop is the 400 px under the frame.
        Assert.Equal(400, dynamic.SaveArea().width);
        dynamic.selectableImage.rectTransform.anchoredPosition = new Vector2(300, 0);
        // At (300, 0) the frame passes the picture's bottom and the crop widens to 700, covering
        // the whole picture.
        Assert.Equal(700, dynamic.SaveArea().width);
    }
}
