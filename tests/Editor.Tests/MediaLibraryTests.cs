using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The media screen (issue 11), opened behind the licence check by activating its root, against the server stand-in.</summary>
[Collection("Engine")]
public class MediaLibraryTests
{
    /// <summary>
    /// Owns the World for one test and is disposed by the using block around each test.
    /// </summary>
    sealed class Screen : IDisposable
    {
        public readonly World World = new World();
        public GameObject Canvas;
        public MediaControlManager M;
        public MediaListBox List;
        public string Files => Path.Combine(World.ServerDir, "public", "files", World.Key);

        /// <summary>
        /// Every listed file gets a 4x2 PNG and a medialist.xml entry whose Name is the upper-cased
        /// file name, so rows read like "A.PNG (a.png)"; with no files nothing is written.
        /// </summary>
        public Screen(params string[] files)
        {
            Directory.CreateDirectory(Files);
            if (files.Length > 0)
            {
                foreach (var f in files) File.WriteAllBytes(Path.Combine(Files, f), Picture(4, 2));
                // A fixed date, shown as it stands in each row's date label.
                Save("medialist.xml", files.Select(f => new MediaFileInfo { Name = f.ToUpper(), FileName = f, Date = "1/3/2024" }).ToList());
            }
        }

        public void Save<T>(string name, T value) => File.WriteAllText(Path.Combine(Files, name), StringSerialize.Serialize(value));
        public T Saved<T>(string name) => StringSerialize.Deserialize<T>(File.ReadAllText(Path.Combine(Files, name)));

        public void Start()
        {
            Canvas = World.Start();
            // true includes inactive objects: the manager and list sit under the screen, which is
            // still hidden.
            M = Canvas.GetComponentInChildren<MediaControlManager>(true);
            List = Canvas.GetComponentInChildren<MediaListBox>(true);
            World.Frames(2);
        }

        public void Open(int rows)
        {
            Start();
            Canvas.transform.Find("MediaScreen").gameObject.SetActive(true);
            // Waits until the list loaded from the server has built the expected number of rows.
            Assert.True(World.Until(() => Rows.Count == rows));
            World.Frames(2);
        }

        /// <summary>
        /// Skips destroyed rows, which compare equal to null, and rows with no file info yet.
        /// </summary>
        public List<MediaListBoxItem> Rows => List.Items.Where(r => r != null && r.fileInfo != null).ToList();
        public void Click(Component c) => World.Input("click " + PathOf(c.transform));
        public void Click(string path) => World.Input("click Canvas/" + path);
        public void Dispose() => World.Dispose();
    }

    static byte[] Picture(int w, int h) => new Texture2D(w, h).EncodeToPNG();

    /// <summary>
    /// Always adds a sibling index, [0] for the first namesake; only earlier active siblings with
    /// the same name are counted.
    /// </summary>
    static string PathOf(Transform t) => t.parent == null ? t.name
        : PathOf(t.parent) + "/" + t.name + "[" + Enumerable.Range(0, t.GetSiblingIndex()).Count(i => t.parent.GetChild(i).name == t.name && t.parent.GetChild(i).gameObject.activeSelf) + "]";

    [Fact]
    public void OpeningLoadsBothListsAndTheTabsSelectOneAtATime()
    {
        using (var s = new Screen("a.png", "b.mp4"))
        {
            // One playlist with a single file, to check the playlists tab lists it.
            s.Save("playlists.xml", new List<Playlist> { new Playlist("Утро", new List<string> { "a.png" }, new List<int> { 1 }) });
            s.Open(2);
            // Rows show the list's Name followed by the file name in brackets.
            Assert.Equal(new[] { "A.PNG (a.png)", "B.MP4 (b.mp4)" }, s.Rows.Select(r => r.textFilename.text));
            Assert.Equal("1/3/2024", s.Rows[0].transform.Find("date").GetComponent<Text>().text);
            Assert.Equal("Медиафайлы", s.M.bodyLabel.text);

            s.Click("MediaScreen/Header/PlaylistsTab");
            Assert.Equal("Плейлисты", s.M.bodyLabel.text);
            Assert.False(s.List.gameObject.activeInHierarchy);
            // Only the playlists tab is selected after the click.
            Assert.Equal(new[] { false, true }, s.M.headerTabItems.Select(t => t.IsSelected));
            Assert.True(s.World.Until(() => s.M.playlistsGrid.transform.childCount == 1));
            Assert.Equal("Утро", s.M.playlistsGrid.GetComponentInChildren<PlaylistUI>().lblName.text);
        }
    }

    [Fact]
    public void RowsAreCheckedOneByOneOrAllAndASelectedRowIsPreviewed()
    {
        using (var s = new Screen("wide.png", "clip.mp4", "b.png"))
        {
            // Replaces wide.png with a 1600x900 picture so the preview's fit can be checked.
            File.WriteAllBytes(Path.Combine(s.Files, "wide.png"), Picture(1600, 900));
            s.Open(3);
            foreach (var row in s.Rows) s.Click(row.chkSelected);
            // Checking every row by hand turns select-all on.
            Assert.True(s.List.chk_SelectAll.isOn);
            s.Click(s.List.chk_SelectAll);
            // Clicking select-all while it is on clears every check; the second click checks all
            // three again.
            Assert.Empty(s.List.selectedItems);
            s.Click(s.List.chk_SelectAll);
            Assert.Equal(3, s.List.selectedItems.Count);

            var preview = MediaPreviewBox.instance;
            s.Click(s.Rows[0]);
            Assert.True(s.World.Until(() => preview.rawImage.texture != null && !preview.lbl_loading.enabled));
            Assert.Equal(1600, preview.rawImage.texture.width);
            // The 1600x900 picture is fitted to 798x448, near its 16:9 ratio.
            Assert.Equal(new Vector2(798, 448), preview.rawImage.rectTransform.sizeDelta);
            Assert.Same(s.Rows[0], s.List.selectedItem);
            // The next image takes the pane's place and the one it replaces is released.
            var wide = preview.rawImage.texture;
            s.Click(s.Rows[2]);
            Assert.True(s.World.Until(() => preview.rawImage.texture != wide && !preview.lbl_loading.enabled));
            // Unity's equality makes the replaced texture compare equal to null once it is
            // destroyed.
            Assert.True(wide == null);

            s.Click(s.Rows[1]);
            var player = preview.mediaPlayer;
            Assert.True(s.World.Until(() => player.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING));
            Assert.Equal("clip.mp4", preview.lbl_fileName.text);
            s.Click(preview.btnPause);
            Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED, player.GetCurrentState());
            s.Click(preview.btnPlay);
            Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, player.GetCurrentState());
            s.Click(preview.btnVolume);
            s.World.Input("select " + PathOf(preview.sliderVolume.transform) + " 0.25");
            // The player's volume is a private field, read by reflection.
            Assert.Equal(0.25f, typeof(MediaPlayerCtrl).GetField("volume", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(player));

            // Leaving the tab while an image loads leaves the new rows selectable on return.
            var old = s.Rows[2];
            s.Click(old);
            s.Click("MediaScreen/Header/PlaylistsTab");
            s.Click("MediaScreen/Header/FilesTab");
            // Returning to the files tab rebuilds the rows: the old row is destroyed and three new
            // ones appear.
            Assert.True(s.World.Until(() => old == null && s.Rows.Count == 3));
            s.Click(s.Rows[0]);
            Assert.Same(s.Rows[0], s.List.selectedItem);
        }
    }

    [Fact]
    public void AnUploadedFileIsSavedListedAndItsProgressShown()
    {
        using (var s = new Screen("a.png"))
        {
            s.Open(1);
            string local = Path.Combine(s.World.Dir, "my clip.mp4");
            File.WriteAllBytes(local, new byte[] { 1, 2, 3 });
            s.Click("MediaScreen/Files/UploadButton");
            var panel = s.M.panelUploadFile;
            // Upload stays disabled until a file is picked.
            Assert.False(panel.btn_upload.interactable);
            panel.filePath = local; // what the file dialog's result handler sets
            Assert.Equal("my clip.mp4", panel.txtFileName.text);
            s.World.Input("type Canvas/PanelUploadFile/Name Мой клип");
            s.Click(panel.btn_upload);

            var progress = s.M.panelUploadProgress;
            Assert.True(s.World.Until(() => s.Rows.Count == 2));
            Assert.True(progress.panelFinished.gameObject.activeSelf);
            Assert.Equal("my clip.mp4 - 100%", progress.fileName2.text);
            // The server stores the file with the space turned into an underscore, while the list
            // keeps the original FileName and the typed Name.
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(s.Files, "my_clip.mp4")));
            var saved = s.Saved<List<MediaFileInfo>>("medialist.xml");
            Assert.Equal(new[] { "a.png", "my clip.mp4" }, saved.Select(f => f.FileName));
            Assert.Equal("Мой клип", saved[1].Name);
            Assert.Equal("Мой клип (my clip.mp4)", s.Rows[1].textFilename.text);
            s.Click(progress.btn_ok);
            // OK closes both the progress panel and the upload panel's backdrop.
            Assert.False(progress.gameObject.activeSelf || s.M.panelUploadFile_cup.activeSelf);

            // The same file name again is refused before anything is sent.
            s.Click("MediaScreen/Files/UploadButton");
            panel.filePath = local;
            s.Click(panel.btn_upload);
            // The refusal comes from the list already loaded, so the panel stays open and no
            // progress is shown.
            Assert.Equal("Файл с этим именем и расширением уже есть на сервере.", s.M.panelError.text.text);
            Assert.True(panel.gameObject.activeSelf);
            Assert.False(progress.gameObject.activeSelf);

            // With the server gone the upload ends in an error.
            var loaded = s.M.mediaFiles;
            Assert.True(s.World.Until(() => s.M.mediaFiles != loaded)); // the list the panel loads on opening
            // With the server stopped, the next upload cannot be sent.
            s.World.Server.Stop();
            File.WriteAllBytes(local = Path.Combine(s.World.Dir, "other.mp4"), new byte[] { 4 });
            panel.filePath = local;
            s.Click(panel.btn_upload);
            Assert.True(s.World.Until(() => progress.panelError.gameObject.activeSelf));
            // OK is enabled after the error so the panel can be closed.
            Assert.True(progress.btn_ok.interactable);
            Assert.Equal("Видео не загружено.", s.M.panelError.text.text);
        }
    }

    [Fact]
    public void AnUploadFromOutsideTheScreenAddsToTheServersList()
    {
        using (var s = new Screen("a.png"))
        {
            s.Start();
            s.M.OpenPanelUploadFile(); // as the editor's video element does
            // Waits for the server's list, which the refusal of a repeated name below depends on.
            Assert.True(s.World.Until(() => s.M.mediaFiles.Count == 1));
            s.M.panelUploadFile.filePath = Path.Combine(s.Files, "a.png");
            s.Click(s.M.panelUploadFile.btn_upload);
            Assert.Equal("Файл с этим именем и расширением уже есть на сервере.", s.M.panelError.text.text);
            File.WriteAllBytes(Path.Combine(s.World.Dir, "b.png"), Picture(2, 2));
            s.M.panelUploadFile.filePath = Path.Combine(s.World.Dir, "b.png");
            s.Click(s.M.panelUploadFile.btn_upload);
            // Saved returns null while the list file is being rewritten, so the count is read
            // through ?.
            Assert.True(s.World.Until(() => s.Saved<List<MediaFileInfo>>("medialist.xml")?.Count == 2));
            Assert.Equal(new[] { "a.png", "b.png" }, s.Saved<List<MediaFileInfo>>("medialist.xml").Select(f => f.FileName));
        }
    }

    [Fact]
    public void CheckedFilesAreDeletedAndAReloadForgetsTheOldChecksAndSelection()
    {
        using (var s = new Screen("a.png", "b.png", "c.png"))
        {
            s.Open(3);
            s.Click(s.Rows[0].chkSelected);
            s.Click(s.Rows[0]);
            s.M.StartLoadMediaList(); // a reload, as after an upload, builds new rows
            // The rebuilt rows are awaited with no checks carried over from the old ones.
            Assert.True(s.World.Until(() => s.List.transform.childCount == 3 && s.Rows.All(r => !r.chkSelected.isOn)));
            // ReferenceEquals skips Unity's null override, so the selection must be truly cleared,
            // not only point at a destroyed row.
            Assert.True(ReferenceEquals(s.List.selectedItem, null));
            s.Click(s.Rows[1].chkSelected);
            s.Click("MediaScreen/Files/DeleteButton");
            Assert.True(s.World.Until(() => s.Rows.Count == 2));
            Assert.Equal(new[] { "a.png", "c.png" }, s.Saved<List<MediaFileInfo>>("medialist.xml").Select(f => f.FileName));
            // The list is rewritten first; the file itself is removed afterwards.
            Assert.True(s.World.Until(() => !File.Exists(Path.Combine(s.Files, "b.png"))));
            Assert.True(File.Exists(Path.Combine(s.Files, "a.png")));
        }
    }

    [Fact]
    public void RowsLoadedBeforeTheListStartsAreCheckedOnce()
    {
        using (var s = new Screen("a.png", "b.png"))
        {
            s.Start();
            s.M.StartLoadMediaList(); // as the editor's video button does
            Assert.True(s.World.Until(() => s.M.mediaFiles.Count == 2));
            s.Canvas.transform.Find("MediaScreen").gameObject.SetActive(true);
            s.List.OnMediaListLoaded(s.M.mediaFiles); // that load ending in the frame the screen opens, before the list's Start
            s.World.Frames(1);
            s.Click(s.Rows[1].chkSelected);
            // A single click selects exactly that row once, even though the rows were built before
            // the list's Start.
            Assert.Equal(new[] { s.Rows[1] }, s.List.selectedItems);
        }
    }

    static Playlist Playlist(string name, bool isDefault, int day, int from, int to) =>
        new Playlist(name, new List<string> { "a.png" }, new List<int> { day }, new DateTime(2025, 1, 1, from, 0, 0), new DateTime(2025, 12, 31, to, 0, 0), from, 0, to, 0) { IsDefault = isDefault };

    [Fact]
    public void PlaylistsAreCreatedEditedSavedAndDeleted()
    {
        using (var s = new Screen("a.png", "b.png"))
        {
            // An empty playlist file so the screen starts with no playlists.
            s.Save("playlists.xml", new List<Playlist>());
            s.Open(2);
            s.Click("MediaScreen/Header/PlaylistsTab");
            var create = s.Canvas.GetComponentInChildren<PlaylistCreatePanel>(true);
            s.Click("MediaScreen/Playlists/CreateButton");
            s.Click(create.btnOk);
            // OK with an empty name is refused with an error on the create panel.
            Assert.Equal("Укажите название!", create.lbl_error.text);
            s.World.Input("type Canvas/MediaScreen/PlaylistCreatePanel/Name Утро");
            s.Click(create.btnOk);
            Assert.True(s.World.Until(() => s.M.playlistsGrid.GetComponentsInChildren<PlaylistUI>().Length == 1));
            Assert.Equal("Утро", s.Saved<List<Playlist>>("playlists.xml").Single().Name);
            s.Click("MediaScreen/Playlists/CreateButton");
            s.Click(create.btnOk);
            // The name field still holds Утро, so a second OK hits the duplicate name check.
            Assert.Equal("Плейлист с таким названием уже есть!", create.lbl_error.text);
            s.Click(create.transform.Find("CancelButton"));

            var item = s.M.playlistsGrid.GetComponentInChildren<PlaylistUI>();
            s.Click(item);
            Assert.True(item.selection.activeSelf);
            s.Click("MediaScreen/Playlists/EditButton");
            var w = s.M.editPlaylistWindow;
            Assert.Equal("Утро", w.in_Name.text);
            Assert.Equal(new[] { "a.png", "b.png" }, w.listBox_AllFiles.StringItems);
            // Each file of the full list is selected and added, giving a.png then b.png.
            foreach (var line in w.listBox_AllFiles.Items) { s.Click(line); s.Click(w.btn_Add); }
            s.Click(w.listBox_Files.Items[1]);
            // Moving b.png up gives b, a; moving it back down and removing the selected b.png
            // leaves only a.png.
            s.Click(w.btn_MoveUp);
            Assert.Equal(new[] { "b.png", "a.png" }, w.listBox_Files.StringItems);
            s.Click(w.btn_MoveDown);
            s.Click(w.btn_Remove);
            Assert.Equal(new[] { "a.png" }, w.listBox_Files.StringItems);
            s.Click(w.chkBox_Monday);
            s.Click(w.chkBox_Wednesday);
            // Only these fields are typed; the others keep the values the window opened with.
            foreach (var (field, text) in new[] { (w.in_StartHours, "9"), (w.in_StartMinutes, "5"), (w.in_EndHours, "17"), (w.in_StartYear, "2025"), (w.in_EndYear, "2025"), (w.in_EndMonth, "6"), (w.in_EndDay, "30") })
                s.World.Input("type " + PathOf(field.transform) + " " + text);
            s.Click(w.btn_Ok);
            Assert.True(s.World.Until(() => s.Saved<List<Playlist>>("playlists.xml")?[0].days.Count == 2));
            var saved = s.Saved<List<Playlist>>("playlists.xml")[0];
            // Monday and Wednesday are stored as days 1 and 3.
            Assert.Equal(new[] { 1, 3 }, saved.days);
            Assert.Equal(new[] { "a.png" }, saved.fileNames);
            Assert.Equal((new DateTime(2025, 1, 1, 9, 5, 0), new DateTime(2025, 6, 30, 17, 0, 0), 9, 5, 17), (saved.StartDateTime, saved.EndDateTime, saved.StartHours, saved.StartMinutes, saved.EndHours));
            Assert.False(w.gameObject.activeSelf);

            // The reloaded playlists are awaited so the grid item clicked below is the rebuilt
            // one.
            Assert.True(s.World.Until(() => s.M.playlists.Count == 1 && s.M.playlists[0].days.Count == 2));
            s.World.Frames(2);
            s.Click(s.M.playlistsGrid.GetComponentInChildren<PlaylistUI>());
            s.Click("MediaScreen/Playlists/DeleteButton");
            Assert.True(s.World.Until(() => s.Saved<List<Playlist>>("playlists.xml")?.Count == 0));
        }
    }

    // Opens the edit window on the named playlist, edits it and saves: the errors listed, or none once saved and reloaded.
    static List<string> Edit(Screen s, string name, Action<EditPlaylistWindow> edit)
    {
        var w = s.M.editPlaylistWindow;
        // Kept to detect the reload: after a save without errors the manager's list is replaced.
        var loaded = s.M.playlists;
        w.Open(loaded.First(p => p.Name == name));
        edit(w);
        w.btn_Save_Click();
        // Errors are read only while the error panel is shown; otherwise the save passed.
        var errors = w.panelErrorEditPlaylist.gameObject.activeSelf ? w.panelErrorEditPlaylist.errorListBox.StringItems : new List<string>();
        w.panelErrorEditPlaylist.gameObject.SetActive(false);
        // Both windows are closed so the next call starts from a closed window.
        w.gameObject.SetActive(false);
        if (errors.Count == 0) Assert.True(s.World.Until(() => s.M.playlists != loaded));
        return errors;
    }

    [Fact]
    public void SaveListsEveryErrorRefusesClashesOnSharedDaysAndKeepsOneDefault()
    {
        using (var s = new Screen("a.png"))
        {
            // Утро runs Monday 10 to 12, Фон is the default on Monday 0 to 23, and Новый starts
            // empty.
            s.Save("playlists.xml", new List<Playlist> { Playlist("Утро", false, 1, 10, 12), Playlist("Фон", true, 1, 0, 23), new Playlist("Новый", new List<string>(), new List<int>()) });
            s.Open(1);
            s.Click("MediaScreen/Header/PlaylistsTab");
            Assert.True(s.World.Until(() => s.M.playlists.Count == 3));

            Assert.Equal(new[] { "Укажите название.", "Пустой список файлов.", "Выберите по крайней мере 1 день из списка.", "Время: пустые поля", "Дата: пустые поля" },
                Edit(s, "Новый", w => { w.in_Name.text = ""; w.in_EndMinutes.text = ""; w.in_StartDay.text = ""; }));
            Assert.Equal(new[] { "Плейлист с таким именем уже есть." }, Edit(s, "Новый", w => { w.in_Name.text = "Утро"; w.listBox_Files.Add("a.png"); w.chkBox_Sunday.isOn = true; }));
            // A name clash is also shown next to the name field.
            Assert.Equal("Плейлист с таким именем уже есть.", s.M.editPlaylistWindow.lbl_NameError.text);
            // A month of 13 and an hour with a non-digit each give the single date and time error.
            Assert.Equal(new[] { "Дата и время: неверные значения" }, Edit(s, "Новый", w => { w.listBox_Files.Add("a.png"); w.chkBox_Sunday.isOn = true; w.in_StartMonth.text = "13"; }));
            Assert.Equal(new[] { "Дата и время: неверные значения" }, Edit(s, "Новый", w => { w.listBox_Files.Add("a.png"); w.chkBox_Sunday.isOn = true; w.in_EndHours.text = "9ч"; }));

            Action<EditPlaylistWindow> monday11to13 = w =>
            {
                w.listBox_Files.Add("a.png");
                w.chkBox_Monday.isOn = true;
                w.in_StartHours.text = "11"; w.in_EndHours.text = "13"; w.in_StartYear.text = w.in_EndYear.text = "2025";
            };
            const string clash = "Плейлист пересекается по времени с другим.";
            // Monday 11 to 13 overlaps Утро's 10 to 12 and gives one clash; the default Фон is not
            // counted.
            Assert.Equal(new[] { clash }, Edit(s, "Новый", monday11to13));
            // On Tuesday alone no other playlist shares a day, so the save passes.
            Assert.Empty(Edit(s, "Новый", w => { monday11to13(w); w.chkBox_Monday.isOn = false; w.chkBox_Tuesday.isOn = true; }));

            // Made default it clashes with nobody, and the former default gives up its flag.
            Assert.Empty(Edit(s, "Новый", w => { w.chkBox_Monday.isOn = true; w.chkBox_Default.isOn = true; }));
            Assert.Equal(new[] { "Новый" }, s.Saved<List<Playlist>>("playlists.xml").Where(p => p.IsDefault).Select(p => p.Name));
            // Unchecked again it clashes on Monday with both others, the former default now among them.
            Assert.Equal(new[] { clash, clash }, Edit(s, "Новый", w => w.chkBox_Default.isOn = false));
        }
    }
}

