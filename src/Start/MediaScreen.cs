// Part of the start: builds the media library screen (MediaControlManager's tabs, lists, playlists and windows), as the main scene file would hold it.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static SceneBuilder;

public static class MediaScreen
{
    /// <summary>The screen's root, hidden until its button in the main menu opens it. The upload panels sit
    /// beside it under the canvas, as the editor's video element opens them too.</summary>
    public static GameObject Build(Transform root)
    {
        // The manager must already be under the root; the true flag reaches it while the canvas is
        // inactive.
        var manager = root.GetComponentInChildren<MediaControlManager>(true);
        // The list starts empty, before any playlist is loaded.
        manager.playlists = new List<Playlist>();
        var screen = Node("MediaScreen", root, false);
        var s = screen.transform;
        var prefabs = Node("Prefabs", s, false).transform;

        var header = Node("Header", s).transform;
        manager.bodyLabel = Label("BodyLabel", s);
        var files = Node("Files", s);
        // Files is visible and Playlists hidden, to match the tabs' start flags below.
        var playlists = Node("Playlists", s, false);
        manager.headerTabItems = new List<TabItem> { Tab(header, "FilesTab", "Медиафайлы", files, true), Tab(header, "PlaylistsTab", "Плейлисты", playlists, false) };

        BuildFiles(manager, files.transform, prefabs);
        BuildPlaylists(manager, playlists.transform, s, prefabs);
        BuildUpload(manager, root);
        return screen;
    }

    // A header tab: its Text names the body, its Button selects it.
    static TabItem Tab(Transform parent, string name, string caption, GameObject body, bool start)
    {
        var text = Label(name, parent, caption);
        var button = text.gameObject.AddComponent<Button>();
        // The button tints the label itself, shifting between the white and gray set below.
        button.targetGraphic = text;
        var tab = text.gameObject.AddComponent<TabItem>();
        tab.refObjects = new List<GameObject> { body };
        tab.IsStart = start;
        tab.colorSelected = Color.white;
        tab.colorUnselected = Color.gray;
        Listen(button.onClick, tab.OnSelect);
        return tab;
    }

    static void BuildFiles(MediaControlManager manager, Transform files, Transform prefabs)
    {
        var box = Add<MediaListBox>("MediaListBox", files);
        box.selectedItems = new List<MediaListBoxItem>();
        box.chk_SelectAll = Toggle("SelectAll", files);
        box.txtStatus = Label("Status", files);
        // Rows alternate between the even and uneven colours.
        box.even = Color.gray;
        box.uneven = Color.white;
        box.selectedItemColor = Color.blue;
        box.unselectedItemColor = Color.black;
        Button("UploadButton", files, "Загрузить", manager.OpenPanelUploadFile);
        // Delete passes the list box object to StartRemoveMediaFile.
        UnityEventTools.AddObjectPersistentListener<GameObject>(Button("DeleteButton", files, "Удалить").onClick, manager.StartRemoveMediaFile, box.gameObject);

        var row = Add<MediaListBoxItem>("MediaListBoxItem", prefabs);
        row.graphics = new List<Image> { row.gameObject.AddComponent<Image>() };
        row.chkSelected = Toggle("Check", row.transform);
        row.textFilename = Label("FileName", row.transform);
        // The file name comes first, then the five columns in loop order.
        row.texts = new List<Text> { row.textFilename };
        foreach (var field in new[] { "date", "res", "duration", "size", "tags" })
        {
            var text = Label(field, row.transform);
            // This sets dateText, resText, durationText, sizeText and tagsText by name, so the
            // strings must match MediaListBoxItem's fields.
            Set(row, field + "Text", text);
            row.texts.Add(text);
        }
        manager.MediaListBoxItemPrefab = row.gameObject;

        var preview = Add<MediaPreviewBox>("MediaPreviewBox", files);
        var p = preview.transform;
        preview.listBox = box;
        preview.lbl_fileName = Label("FileName", p);
        preview.lbl_loading = Label("Loading", p, "ЗАГРУЗКА...");
        preview.lbl_loading.enabled = false;
        preview.viewport = Rect("Viewport", p);
        preview.viewport.sizeDelta = new Vector2(800, 600);
        preview.rawImage = RawImage("Image", preview.viewport);
        preview.mediaPlayer = Add<MediaPlayerCtrl>("MediaPlayer", p);
        preview.btnPlay = Button("PlayButton", p, "Play", preview.btnPlay_CLick);
        preview.btnPause = Button("PauseButton", p, "Pause", preview.btnPause_Click);
        preview.btnVolume = Button("VolumeButton", p, "Volume");
        preview.sliderVolume = Add<Slider>("Volume", p, false);
        preview.sliderVolume.value = 1;
    }

    static StringListBox List(string name, Transform parent, StringListBoxItem prefab)
    {
        var list = Add<StringListBox>(name, parent);
        list.itemPrefab = prefab.gameObject;
        return list;
    }

    static void BuildPlaylists(MediaControlManager manager, Transform tab, Transform screen, Transform prefabs)
    {
        var grid = manager.playlistsGrid = Add<PlaylistsGrid>("PlaylistsGrid", tab);
        var item = Add<PlaylistUI>("PlaylistUI", prefabs);
        item.gameObject.AddComponent<Image>();
        item.lblName = Label("Name", item.transform);
        item.selection = Image("Selection", item.transform).gameObject;
        item.selection.SetActive(false);
        manager.PlaylistUIPrefab = item.gameObject;

        var create = Add<PlaylistCreatePanel>("PlaylistCreatePanel", screen, false);
        create.inputName = Field("Name", create.transform);
        create.lbl_error = Label("Error", create.transform);
        create.lbl_error.gameObject.SetActive(false);
        // Kept as-is: PlaylistCreatePanel.Awake adds its own listener, so none is added here.
        create.btnOk = Button("OkButton", create.transform, "OK"); // PlaylistCreatePanel.Awake listens to it
        Shows(Button("CancelButton", create.transform, "Отмена"), create.gameObject, false);
        Shows(Button("CreateButton", tab, "Создать"), create.gameObject);
        Button("EditButton", tab, "Изменить", manager.OpenEditPlaylistWindow);
        Button("DeleteButton", tab, "Удалить", grid.RemovePlaylist);

        // One line prefab serves all three string lists below.
        var line = Add<StringListBoxItem>("StringListBoxItem", prefabs);
        line.text = line.gameObject.AddComponent<Text>();
        var w = manager.editPlaylistWindow = Add<EditPlaylistWindow>("EditPlaylistWindow", screen, false);
        var t = w.transform;
        w.in_Name = Field("Name", t);
        w.lbl_NameError = Label("NameError", t);
        w.listBox_AllFiles = List("AllFiles", t, line);
        w.listBox_Files = List("Files", t, line);
        w.btn_Add = Button("AddButton", t, "Добавить", w.btn_Add_Click);
        w.btn_MoveUp = Button("MoveUpButton", t, "Вверх", w.btn_MoveUp_Click);
        w.btn_MoveDown = Button("MoveDownButton", t, "Вниз", w.btn_MoveDown_Click);
        w.btn_Remove = Button("RemoveButton", t, "Убрать", w.btn_Remove_Click);
        w.btn_Ok = Button("OkButton", t, "Сохранить", w.btn_Save_Click);
        w.btn_Cancel = Button("CancelButton", t, "Отмена", w.btn_Cancel_Click);
        w.chkBox_Default = Toggle("Default", t);
        w.toggles = new List<Toggle>();
        // The list order must stay Monday to Sunday, because the named fields below are taken from
        // it by index 0–6.
        foreach (var day in new[] { "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday", "Sunday" })
            w.toggles.Add(Toggle(day, t));
        w.chkBox_Monday = w.toggles[0]; w.chkBox_Tuesday = w.toggles[1]; w.chkBox_Wednesday = w.toggles[2];
        w.chkBox_Thursday = w.toggles[3]; w.chkBox_Friday = w.toggles[4]; w.chkBox_Saturday = w.toggles[5]; w.chkBox_Sunday = w.toggles[6];
        // Each field is stored both in its named member and in the list. The list order is start
        // hours, start minutes, end hours, end minutes.
        w.inputFieldsTimes = new List<InputField> { (w.in_StartHours = Field("StartHours", t)), (w.in_StartMinutes = Field("StartMinutes", t)),
            (w.in_EndHours = Field("EndHours", t)), (w.in_EndMinutes = Field("EndMinutes", t)) };
        // Same pattern for dates: start day, month, year, then end day, month, year.
        w.inputFieldsDates = new List<InputField> { (w.in_StartDay = Field("StartDay", t)), (w.in_StartMonth = Field("StartMonth", t)),
            (w.in_StartYear = Field("StartYear", t)), (w.in_EndDay = Field("EndDay", t)), (w.in_EndMonth = Field("EndMonth", t)), (w.in_EndYear = Field("EndYear", t)) };
        var errors = w.panelErrorEditPlaylist = Add<PanelErrorEditPlaylist>("PanelErrorEditPlaylist", t, false);
        errors.errorListBox = List("Errors", errors.transform, line);
        Shows(Button("OkButton", errors.transform, "OK"), errors.gameObject, false);
    }

    static void BuildUpload(MediaControlManager manager, Transform root)
    {
        // The upload panels sit under the root rather than the media screen, so they are available
        // when the screen is hidden.
        var cup = manager.panelUploadFile_cup = Node("PanelUploadFileCup", root, false);
        var panel = manager.panelUploadFile = Add<PanelUploadFile>("PanelUploadFile", root, false);
        var t = panel.transform;
        panel.txtFileName = Label("FileName", t);
        panel.Name = Field("Name", t);
        panel.Description = Field("Description", t);
        Button("BrowseButton", t, "Обзор", panel.BrowseFile);
        panel.btn_upload = Button("UploadButton", t, "Загрузить", panel.StartUpload);
        Button("CancelButton", t, "Отмена", manager.ClosePanelUploadFile);

        var progress = manager.panelUploadProgress = Add<PanelUploadProgress>("PanelUploadProgress", root, false);
        t = progress.transform;
        progress.panelProgress = Rect("Progress", t);
        progress.fileName1 = Label("FileName", progress.panelProgress);
        progress.leftBar = Rect("LeftBar", progress.panelProgress);
        progress.rightBar = Rect("RightBar", progress.panelProgress);
        // Only the progress part shows at first; the finished and error parts start hidden.
        progress.panelFinished = Rect("Finished", t, false);
        progress.fileName2 = Label("FileName", progress.panelFinished);
        progress.panelError = Rect("Error", t, false);
        progress.btn_ok = Button("OkButton", t, "OK", manager.CloseUploadProgressPanel);
        // OK also acts on the cup, which starts hidden.
        Shows(progress.btn_ok, cup, false);
    }
}
