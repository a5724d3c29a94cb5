/*
 * Keeps the account key, the server address, the media list and the playlists, and moves them to
 * and from the server. Every network result is raised as NetDone and handled in OnNetDone, which
 * chains the next step. A successful file upload adds the entry and re-sends the media list, a
 * confirmed list upload reloads it, and the loaded list replaces the local one and is announced by
 * MediaListLoaded. Playlists follow the same send-then-reload loop. Lists travel as XML through
 * StringSerialize inside coroutines, while single-file upload and deletion use HttpClient with an
 * optional proxy read from PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Xml.Serialization;
using System.Net.Http;
using System.Net;
using System.Text;

/// <summary>
/// Other components reach this class through Singleton&lt;MediaControlManager&gt;.Instance, so its
/// lists and events are shared by every view that subscribes to them.
/// </summary>
public class MediaControlManager : Singleton<MediaControlManager>
{
    /// <summary>
    /// Only read when nothing is stored under "address.prop"; see Awake.
    /// </summary>
    [Header("Включение тестового локального сервера")]
    [Tooltip("Подключение к тестовому серверу")]
    public bool LocalServerTest = false;
    [Tooltip("Адрес тестового сервера")]
    public string ipAdressServerTest;
    public delegate void NetHandler(NetHandleData data);
    /// <summary>
    /// Starts with an empty handler, so raising it needs no null check. Every upload, download and
    /// removal ends here, and OnNetDone, subscribed in Awake, decides what follows.
    /// </summary>
    public event NetHandler NetDone = delegate { };// делегат, который отвечает за завершение Net операции
    
    public delegate void ProgressHandler(float value);
    /// <summary>
    /// Only ever raised with 1, after a file upload ends, whether it succeeded or not.
    /// </summary>
    public event ProgressHandler ProgressChanged = delegate { }; // делегат, который отвечает за изменение прогресса (загрузки файлов)

    public Text bodyLabel;  // Заголовок

    #region Ключ аккаунта
    [ReadOnly] private string _Key; // Закрытое поле для публичного свойства Key
    /// <summary>
    /// The setter raises KeyChanged on every assignment, even when the value is unchanged. The key
    /// goes with every request and names the server folder the lists are read from.
    /// </summary>
    public string Key
    {
        get { return _Key; }
        set
        {
            _Key = value;
            KeyChanged(_Key);
        }
    }

    public event KeyHandler KeyChanged = delegate { }; // Событие на изменение ключа
    #endregion

    #region State-параметры (вкладки)
    public List<TabItem> headerTabItems;
    #endregion

    /// <summary>
    /// Created empty in Awake and replaced by a new list object on each successful download. A
    /// reference kept from before a download points to the old list, which is emptied.
    /// </summary>
    public List<MediaFileInfo> mediaFiles;  // Медиалист
    public delegate void MediaListHandler(List<MediaFileInfo> list);  // делегат на обновление медиалиста
    public event MediaListHandler MediaListLoaded = delegate { };

    /// <summary>
    /// Not created in Awake, so it must be non-null before AddPlaylist, RemovePlaylist or a
    /// playlist download touch it. Like mediaFiles, it is replaced by a new object on each
    /// download.
    /// </summary>
    public List<Playlist> playlists;  // Список плейлистов
    public delegate void PlaylistsHandler(List<Playlist> list);  // делегат на обновление списка плейлистов
    public event PlaylistsHandler PlaylistsLoaded = delegate { };

    public GameObject MediaListBoxItemPrefab;  // Префаб файла медиалиста
    public GameObject PlaylistUIPrefab;        // Префаб плейлиста

    public PanelUploadFile panelUploadFile;  // Панель с кнопкой загрузки файла
    public GameObject panelUploadFile_cup;   // Защита от нажатий мимо панели
    public PanelUploadFile panelUploadImageFile;
    public GameObject panelUploadImageFile_cap;

    public PlaylistsGrid playlistsGrid;             // Грид со списком плейлистов
    public EditPlaylistWindow editPlaylistWindow;   // Панель редактирования плейлиста
    public delegate void PlaylistHandler(Playlist playlist);  // делегат на обновление плейлиста
    public event PlaylistHandler PlaylistAdded = delegate { };

    public PanelUploadProgress panelUploadProgress; // Окно с прогрессом загрузки файла

    public PanelError panelError; // Окно ошибок

    public string cacheDir;

    protected MediaControlManager()
    {

    }

    void Awake()
    {
        cacheDir = System.IO.Path.Combine(Application.persistentDataPath, "cache/");

        // Handlers are attached before Key is read below, so restoring the stored key already goes
        // through OnKeyChanged.
        KeyChanged += OnKeyChanged;
        NetDone += OnNetDone;

        PlaylistAdded += OnPlaylistAdded;

        mediaFiles = new List<MediaFileInfo>();
        
        if (PlayerPrefs.HasKey(MainMenu.KEY_STRING))
        {
            Key = PlayerPrefs.GetString(MainMenu.KEY_STRING);
        }

        if (PlayerPrefs.HasKey("address.prop"))
        {
            if (PlayerPrefs.GetString("address.prop").IndexOf("https") == 0)
                    DataTransfer.AdressServer = PlayerPrefs.GetString("address.prop");
            else if (PlayerPrefs.GetString("address.prop").IndexOf("http") == 0)
                    DataTransfer.AdressServer = PlayerPrefs.GetString("address.prop");
            else
                    DataTransfer.AdressServer = "http://" + PlayerPrefs.GetString("address.prop");
        }
        else if (LocalServerTest)
        {
            // Same prefix rule for the test address; only reached when LocalServerTest is on and
            // no address is stored.
            if (ipAdressServerTest.IndexOf("https") == 0)
                DataTransfer.AdressServer = ipAdressServerTest;
            else if (ipAdressServerTest.IndexOf("http") == 0)
                DataTransfer.AdressServer = ipAdressServerTest;
            else
                DataTransfer.AdressServer = "http://" + ipAdressServerTest;
        }
        else
        {
            // Fallback when neither a stored nor a test address applies.
            DataTransfer.AdressServer = "http://media-api.example";
        }
    }

    void OnKeyChanged(string key)
    {
        Debug.Log("MediaControl : KeyChanged = " + key);
    }

    /// <summary>
    /// Adding raises PlaylistAdded, whose handler OnPlaylistAdded re-sends the whole playlist
    /// collection; a confirmed send then reloads it from the server.
    /// </summary>
    public void AddPlaylist(Playlist playlist)
    {
        playlists.Add(playlist);
        PlaylistAdded(playlist);
    }

    /// <summary>
    /// Marks only the sender as selected within its group and copies the sender's Text into the
    /// header, so each tab must carry a Text component.
    /// </summary>
    public void OnTabSelect(TabItem sender, List<TabItem> tabGroup)
    {
        foreach (TabItem i in tabGroup)
        {
            i.Select(i == sender);
        }

        bodyLabel.text = sender.GetComponent<Text>().text;
    }

    #region Методы работы с медиалистом
    public void StartLoadMediaList()
    {
        StartCoroutine(LoadMediaList());
    }

    public void StartLoadPlaylists()
    {
        StartCoroutine(LoadPlaylists());
    }

    /// <summary>
    /// Serializes the whole current list; a null or empty result stops here with an error and
    /// nothing is sent.
    /// </summary>
    public void StartUploadMediaList()
    {
        string xml = StringSerialize.Serialize(mediaFiles);
        if (String.IsNullOrEmpty(xml))
        {
            panelError.Show("Возникла ошибка при формировании списка файлов! Последний загруженный файл может быть не сохранён.");
            return;
        }
        StartCoroutine(UploadMediaList(xml));
    }

    /// <summary>
    /// Same as StartUploadMediaList, for playlists; also run after every AddPlaylist and
    /// RemovePlaylist.
    /// </summary>
    public void StartUploadPlaylists()
    {
        string xml = StringSerialize.Serialize(playlists);
        if (String.IsNullOrEmpty(xml))
        {
            panelError.Show("Возникла ошибка при формировании списка плейлистов!");
            return;
        }
        StartCoroutine(UploadPlaylists(xml));
    }
    #endregion

    #region Unity-методы получения и загрузки медиалиста
    public IEnumerator UploadMediaList(string xml)
    {
        // Waits one frame before building the request.
        yield return null;

        // The form carries the account key and the XML as a file part named medialist.xml; WWW
        // sends a POST because a form is given.
        WWWForm form = new WWWForm();
        form.AddField("key", Key);

        byte[] bytes = Encoding.UTF8.GetBytes(xml);
        form.AddBinaryData("file", bytes, "medialist.xml");

        WWW www = new WWW(DataTransfer.AdressServer + "/server/savemedia", form);
        yield return www;

        // Transport errors and a "false" answer are reported to the user, an unexpected body is only
        // logged; neither of the last two raises NetDone, so no reload follows.
        if (www.error != null)
        {
            // Raised as failed, but OnNetDone only reacts to failed downloads, so the message on
            // the next line is the only feedback.
            NetDone(new NetHandleData(true, NetHandleData.Type.MediaList, NetHandleData.Stage.Upload, "", null));
            panelError.Show("Возникла ошибка при отправке списка файлов на сервер! Последний загруженный файл может быть не сохранён.");
        }
        else if (www.text == "true")
        {
            // Only the exact body "true" confirms the upload; OnNetDone then reloads the list from
            // the server.
            NetDone(new NetHandleData(false, NetHandleData.Type.MediaList, NetHandleData.Stage.Upload, "", null));
            Debug.Log("Доставлено на сервер");
        }
        else if (www.text == "false")
        {
            Debug.Log("Ошибка доставки");
            panelError.Show("Возникла ошибка при отправке списка файлов на сервер! Последний загруженный файл может быть не сохранён.");
        }
        else
        {
            Debug.Log("Ошибка сервера");
            Debug.Log(www.text);
        }
    }

    /// <summary>
    /// Same request and answer handling as UploadMediaList, posted to the same endpoint but with
    /// the file part named playlists.xml; a confirmed send reloads the playlists.
    /// </summary>
    public IEnumerator UploadPlaylists(string xml)
    {
        yield return null;

        WWWForm form = new WWWForm();
        form.AddField("key", Key);

        byte[] bytes = Encoding.UTF8.GetBytes(xml);
        form.AddBinaryData("file", bytes, "playlists.xml");

        WWW www = new WWW(DataTransfer.AdressServer + "/server/savemedia", form);
        yield return www;

        if (www.error != null)
        {
            NetDone(new NetHandleData(true, NetHandleData.Type.Playlist, NetHandleData.Stage.Upload, "", null));
            panelError.Show("Возникла ошибка при отправке списка файлов на сервер! Последний загруженный файл может быть не сохранён.");
        }
        else if (www.text == "true")
        {
            NetDone(new NetHandleData(false, NetHandleData.Type.Playlist, NetHandleData.Stage.Upload, "", null));
            Debug.Log("Доставлено на сервер");
        }
        else if (www.text == "false")
        {
            Debug.Log("Ошибка доставки");
            panelError.Show("Возникла ошибка при отправке списка файлов на сервер! Последний загруженный файл может быть не сохранён.");
        }
        else
        {
            Debug.Log("Ошибка сервера");
            Debug.Log(www.text);
        }
    }

    public IEnumerator LoadMediaList()
    {
        yield return null;
        // The key is upper-cased in this path, so key "ab12" reads
        // .../public/files/AB12/medialist.xml. Key must be set before this runs.
        string uri = string.Format("{0}/public/files/{1}/medialist.xml", DataTransfer.AdressServer, Key.ToUpper());

        WWW www = new WWW(uri);
        yield return www;

        if (www.error != null)
        {
            Debug.Log("www2.error " + www.error);
            NetDone(new NetHandleData(true, NetHandleData.Type.MediaList, NetHandleData.Stage.Download, "", null));
        }
        else
        {
            // The raw body goes to OnNetDone, which deserializes it into mediaFiles.
            NetDone(new NetHandleData(false, NetHandleData.Type.MediaList, NetHandleData.Stage.Download, www.text, null));
        }
    }

    public IEnumerator LoadPlaylists()
    {
        yield return null;
        // Here the key is used as stored, without upper-casing.
        string uri = string.Format("{0}/public/files/{1}/playlists.xml", DataTransfer.AdressServer, Key);

        WWW www = new WWW(uri);
        yield return www;

        if (www.error != null)
        {
            Debug.Log("www.error " + www.error);
            NetDone(new NetHandleData(true, NetHandleData.Type.Playlist, NetHandleData.Stage.Download, "", null));
        }
        else
        {
            Debug.Log("www.text " + www.text);
            NetDone(new NetHandleData(false, NetHandleData.Type.Playlist, NetHandleData.Stage.Download, www.text, null));
        }
    }
    #endregion

    #region Методы работы с файлами (Загрузка/удаление)
    /// <summary>
    /// Starts the upload without waiting for it. UploadMediaFile is async void, so its outcome
    /// arrives only through NetDone and panelError.
    /// </summary>
    public void StartUploadMediaFile(string name, byte[] Bytes, MediaFileInfo fileInfo)
    {
        UploadMediaFile(name, Bytes, fileInfo);
    }

    /// <summary>
    /// Метод для асинхронного отправления POST запроса на выгрузку файлов на сервер
    /// </summary>
    /// 
    /// <param name="name">Имя файла</param>
    /// <param name="Bytes">Данные файла в байтах</param>
    /// <param name="fileInfo">Данные файла</param>
    public async void UploadMediaFile(string name, byte[] Bytes, MediaFileInfo fileInfo)
    {
        string uri = DataTransfer.AdressServer + "/Editor/SaveMedia";
        Debug.Log(uri);

        // Without a stored "adress_proxy" the plain client is used. With one, it is replaced by a
        // client that routes through that proxy, adding credentials only when both "login_proxy"
        // and "password_proxy" are stored. The proxy address must parse as an absolute Uri, or the
        // Uri constructor throws.
        HttpClient client = new HttpClient();
        if (PlayerPrefs.HasKey("adress_proxy"))
        {
            var proxy = new WebProxy();
            var newUri = new Uri(PlayerPrefs.GetString("adress_proxy"));
            proxy.Address = newUri;
            if (PlayerPrefs.HasKey("login_proxy") && PlayerPrefs.HasKey("password_proxy"))
                proxy.Credentials = new NetworkCredential(PlayerPrefs.GetString("login_proxy"), PlayerPrefs.GetString("password_proxy"));
            client = new HttpClient(new HttpClientHandler
            {
                Proxy = proxy,
                UseProxy = true,
                PreAuthenticate = true,
                UseDefaultCredentials = false
            }, true);
        }
        var multipartContent = new MultipartFormDataContent();
        // The key goes as a plain form part. In the file part's name, spaces become underscores
        // and the result is percent-escaped, so "a b&c.mp4" is sent as "a_b%26c.mp4".
        var stringContent = new ByteArrayContent(System.Text.Encoding.UTF8.GetBytes(Key));
        var fileContent = new ByteArrayContent(Bytes);
        multipartContent.Add(stringContent, "key");
        multipartContent.Add(fileContent, "file", Uri.EscapeDataString(name.Replace(" ", "_")));

        HttpResponseMessage response = null;
        string res = null;
        try
        {
            response = await client.PostAsync(uri, multipartContent);
            res = await response.Content.ReadAsStringAsync();
        }
        catch (Exception e) when (e is HttpRequestException || e is System.Threading.Tasks.TaskCanceledException)
        {
            // No answer (server unreachable or timed out, connection dropped): the upload ends as a
            // failed one below.
            Debug.Log("File not send: " + e.Message);
        }
        // HttpClient reports no progress on the way: the file is all sent once the answer is read.
        ProgressChanged(1);

        Debug.Log(res);

        // Compares the enum name, so only status 200 counts as success; any other code, including
        // other 2xx, or no answer is shown as a failed upload.
        if (response?.StatusCode.ToString() != "OK")
        {
            Debug.Log("File not send: " + response?.ReasonPhrase);
            panelError.Show("Видео не загружено.");
            NetDone(new NetHandleData(true, NetHandleData.Type.File, NetHandleData.Stage.Upload, "", null));
        }
        else
        {
            Debug.Log("File send: " + response.ReasonPhrase);
            panelError.Show("Видео успешно загружено.", false);
            // Success hands fileInfo to OnNetDone, which appends it to mediaFiles and re-sends the
            // list, so an entry is added only after the server accepted the file.
            NetDone(new NetHandleData(false, NetHandleData.Type.File, NetHandleData.Stage.Upload, "", fileInfo));
        }
    }

    /// <summary>
    /// Works on the rows checked in the given list box and does nothing if the object has no
    /// MediaListBox. Each deletion request starts without being awaited. Each entry leaves
    /// mediaFiles at once, matched by reference because MediaFileInfo does not override equality,
    /// so it must be the same object the row was built from. The success event raised afterwards
    /// re-sends the list without waiting for the deletions.
    /// </summary>
    public void StartRemoveMediaFile(GameObject listBox)
    {
        MediaListBox mediaListBox = listBox.GetComponent<MediaListBox>();
        if (mediaListBox == null) return;

        foreach (MediaListBoxItem item in mediaListBox.selectedItems)
        {
            RemoveMediaFile(item.fileInfo.FileName);
            mediaFiles.Remove(item.fileInfo);
        }
        NetDone(new NetHandleData(false, NetHandleData.Type.File, NetHandleData.Stage.Remove, "", null));
    }

    /// <summary>
    /// Sends the key and the file name as two form parts, with spaces turned into underscores but
    /// not escaped, through the same proxy setup as UploadMediaFile. The answer is only logged;
    /// nothing here reacts to success or failure.
    /// </summary>
    public async void RemoveMediaFile(string fileName)
    {
        string uri = DataTransfer.AdressServer + "/Editor/DeleteMedia";
        Debug.Log(uri);

        HttpClient client = new HttpClient();
        if (PlayerPrefs.HasKey("adress_proxy"))
        {
            var proxy = new WebProxy();
            var newUri = new Uri(PlayerPrefs.GetString("adress_proxy"));
            proxy.Address = newUri;
            if (PlayerPrefs.HasKey("login_proxy") && PlayerPrefs.HasKey("password_proxy"))
                proxy.Credentials = new NetworkCredential(PlayerPrefs.GetString("login_proxy"), PlayerPrefs.GetString("password_proxy"));
            client = new HttpClient(new HttpClientHandler
            {
                Proxy = proxy,
                UseProxy = true,
                PreAuthenticate = true,
                UseDefaultCredentials = false
            }, true);
        }

        var multipartContent = new MultipartFormDataContent();
        var stringContent = new ByteArrayContent(System.Text.Encoding.UTF8.GetBytes(Key));
        var fileContent = new ByteArrayContent(System.Text.Encoding.UTF8.GetBytes(fileName.Replace(" ", "_")));
        multipartContent.Add(stringContent, "key");
        multipartContent.Add(fileContent, "filename");

        HttpResponseMessage response = await client.PostAsync(uri, multipartContent);
        string res = await response.Content.ReadAsStringAsync();
        Debug.Log(res);

        if (response.StatusCode.ToString() != "OK")
        {
            Debug.Log("Не удалено: " + res);
        }
        else
        {
            Debug.Log("Удалено");
        }
    }

    public void OnPlaylistAdded(Playlist playlist)
    {
        StartUploadPlaylists();
    }

    /// <summary>
    /// A null playlist is ignored; otherwise the collection is re-sent even when the playlist was
    /// not in it.
    /// </summary>
    public void RemovePlaylist(Playlist _playlist)
    {
        if (_playlist == null) return;
        playlists.Remove(_playlist);
        StartUploadPlaylists();
    }
    #endregion

    /// <summary>
    /// Each type and stage pair matches at most one branch. Failures are shown here only for the
    /// two downloads, because failed uploads report their own errors. Successes drive the chains:
    /// File/Upload appends the entry and sends the list, MediaList/Upload and Playlist/Upload
    /// reload from the server, File/Remove re-sends the list, and the downloads replace the local
    /// collections.
    /// </summary>
    public void OnNetDone(NetHandleData eventData)  // Делегат на завершение Net операций
    {
        if (eventData.isFail) // Обработка ошибки без ответа сервера
        {
            if (eventData.type == NetHandleData.Type.MediaList && eventData.stage == NetHandleData.Stage.Download)
            {
                panelError.Show("Возникла ошибка при получении списка файлов с сервера!");
            }
            if (eventData.type == NetHandleData.Type.Playlist && eventData.stage == NetHandleData.Stage.Download)
            {
                panelError.Show("Возникла ошибка при получении списка плейлистов с сервера!");
            }
        }
        else
        {
            if (eventData.type == NetHandleData.Type.MediaList && eventData.stage == NetHandleData.Stage.Download)  // Загрузка медиалиста с сервера
            {
                // Заполняем медиалист полученными данными
                mediaFiles.Clear();  //Обнуляем локальный медиалист
                // The list is a new object, while the old one was emptied just above. A null
                // result from the deserializer becomes an empty list, so listeners can always
                // count it.
                mediaFiles = StringSerialize.Deserialize<List<MediaFileInfo>>(eventData.content);
                if (mediaFiles == null) mediaFiles = new List<MediaFileInfo>();
                MediaListLoaded(mediaFiles);  // Вызываем делегат-событие
            }
            if (eventData.type == NetHandleData.Type.File && eventData.stage == NetHandleData.Stage.Upload)
            {
                // fileInfo is the object given to UploadMediaFile, and it arrives here only after
                // the server answered with status 200.
                mediaFiles.Add(eventData.fileInfo);
                StartUploadMediaList();
            }
            if (eventData.type == NetHandleData.Type.MediaList && eventData.stage == NetHandleData.Stage.Upload)
            {
                StartLoadMediaList();
            }
            if (eventData.type == NetHandleData.Type.File && eventData.stage == NetHandleData.Stage.Remove)
            {
                StartUploadMediaList();
            }
            if (eventData.type == NetHandleData.Type.Playlist && eventData.stage == NetHandleData.Stage.Download)  // Загрузка плейлистов с сервера
            {
                // Заполняем список плейлистов полученными данными
                playlists.Clear();  //Обнуляем локальный список плейлистов
                // Same replacement as for the media list; a null result becomes an empty list.
                playlists = StringSerialize.Deserialize<List<Playlist>>(eventData.content);
                if (playlists == null) playlists = new List<Playlist>();
                PlaylistsLoaded(playlists);  // Вызываем делегат-событие
            }
            if (eventData.type == NetHandleData.Type.Playlist && eventData.stage == NetHandleData.Stage.Upload)
            {
                StartLoadPlaylists();
            }
        }
    }

    #region Методы взаимодействия с панелью выгрузки медиафайлов
    /// <summary>
    /// Each upload panel is switched together with its overlay, both here and in the matching Close
    /// method.
    /// </summary>
    public void OpenPanelUploadFile()
    {
        panelUploadFile.gameObject.SetActive(true);
        panelUploadFile_cup.SetActive(true);
    }

    public void OpenPanelUploadImageFile()
    {
        panelUploadImageFile.gameObject.SetActive(true);
        panelUploadImageFile_cap.SetActive(true);
    }

    public void ClosePanelUploadImageFile()
    {
        panelUploadImageFile.gameObject.SetActive(false);
        panelUploadImageFile_cap.SetActive(false);
    }

    public void ClosePanelUploadFile()
    {
        panelUploadFile.gameObject.SetActive(false);
        panelUploadFile_cup.SetActive(false);
    }
    #endregion

    #region Методы взаимодействия с панелью прогресса загрузки файлов
    /// <summary>
    /// The file name is set after activation, and closing does not reset it.
    /// </summary>
    public void OpenUploadProgressPanel(string fileName)
    {
        panelUploadProgress.gameObject.SetActive(true);
        panelUploadProgress.fileName = fileName;
    }

    public void CloseUploadProgressPanel()
    {
        panelUploadProgress.gameObject.SetActive(false);
    }
    #endregion

    #region Методы взаимодействия с плейлистами
    /// <summary>
    /// Метод проверки на дубликаты в файлах
    /// </summary>
    /// <param name="fileName">Имя файла для проверки</param>
    public bool CheckDuplicate(string fileName)
    {
        bool dup = false;
        for (int i = 0; i < mediaFiles.Count; i++)
        {
            if (mediaFiles[i].FileName == fileName)
            {
                dup = true;
                break;
            }
        }
        return dup;
    }

    /// <summary>
    /// Does nothing when no grid item is selected; otherwise opens the editor on that item's
    /// playlist.
    /// </summary>
    public void OpenEditPlaylistWindow()
    {
        if (playlistsGrid.selectedItem == null) return;
        editPlaylistWindow.Open(playlistsGrid.selectedItem.playlist);
    }
    #endregion

}

#region Вспомогательные классы (MediaData, MediaFileInfo)
/// <summary>
/// Bundles both lists for XML. The parameterless constructor lets XmlSerializer rebuild it, and
/// XmlSerialized and Deserialize both go through StringSerialize.
/// </summary>
[System.Serializable]
public class MediaData
{
    public List<MediaFileInfo> mediaFiles;
    public List<Playlist> playlists;

    public MediaData()
    {

    }

    public MediaData(List<MediaFileInfo> _mediaFiles, List<Playlist> _playlists)
    {
        mediaFiles = _mediaFiles;
        playlists = _playlists;
    }

    [XmlIgnore]
    public string XmlSerialized
    {
        get
        {
            return StringSerialize.Serialize<MediaData>(this);
        }
    }

    public static MediaData Deserialize(string xml)
    {
        return StringSerialize.Deserialize<MediaData>(xml);
    }
}

/// <summary>
/// One media entry as stored in the server list XML. Its public fields are what gets serialized,
/// and the empty constructor lets XmlSerializer create it.
/// </summary>
[System.Serializable]
public class MediaFileInfo
{
    public string Name;
    public string FileName;
    public string LocalPath;
    public string Description;
    public string Tag;

    public string Date;
    public int Duration;
    public int ResX;
    public int ResY;
    public int FileSize;

    public MediaFileInfo()
    {

    }

    public MediaFileInfo(string name, string filename, string localpath, string description, string tag, string date, int duration, int resx, int resy, int filesize)
    {
        Name = name;
        FileName = filename;
        LocalPath = localpath;
        Description = description;
        Tag = tag;
        Date = date;
        Duration = duration;
        ResX = resx;
        ResY = resy;
        FileSize = filesize;
    }
}
#endregion
