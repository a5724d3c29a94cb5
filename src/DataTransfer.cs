/*
 * Sends editor data to one base address over HTTP and fetches it back: layouts, settings, history,
 * images, PDFs, OBJ models, audio, feedback and statistics. Each public method is an async void
 * that builds its own HttpClient, routed through a proxy when one is stored in PlayerPrefs. It
 * then posts a form or issues a GET and hands the result to a callback, to a view object passed
 * in, or to shared EditContent.instance state. Callers cannot await these methods, so results
 * arrive only through those callbacks and objects, and two calls may complete in either order.
 * Downloads cached on disk go through GetCacheFilePath, which keeps them inside
 * EditContent.instance.cacheDir.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Holds no instance state. The static base address is the only shared field, and each method reads
/// it when it builds its request URL.
/// </summary>
class DataTransfer
{
    private static string URL = "http://server.example";

    /// <summary>
    /// Reads and writes URL with no validation. A new value applies to requests whose URL is built
    /// after the assignment; requests already awaiting keep the address they started with.
    /// </summary>
    public static string AdressServer
    {
        get
        {
            return URL;
        }
        set
        {
            URL = value;
        }
    }

    /// <summary>
    /// Turns a bare file name into an absolute path inside the cache folder and throws IOException
    /// if the resolved path would land anywhere else. The download methods catch IOException around
    /// their writes, so a rejected name is only logged and nothing is written.
    /// </summary>
    private static string GetCacheFilePath(string fileName)
    {
        string cacheDir = EditContent.instance.cacheDir;
        // A null or empty cacheDir falls back to the process's current working directory.
        string baseDir = Path.GetFullPath(string.IsNullOrEmpty(cacheDir) ? "." : cacheDir);
        // The prefix always ends in a separator so that a sibling folder sharing the leading name
        // is rejected. For base "/data/cache" the prefix is "/data/cache/", so
        // "/data/cache2/a.pdf" fails the check even though it starts with "/data/cache".
        string prefix = baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()) ? baseDir : baseDir + Path.DirectorySeparatorChar;
        string fullPath = Path.GetFullPath(Path.Combine(baseDir, fileName));
        // With base "/data/cache", the name "../x.pdf" resolves to "/data/x.pdf", misses the
        // prefix and throws. A rooted name makes Path.Combine ignore the base, so it passes only
        // if it already lies inside the folder. The comparison is ordinal, so case differences
        // count.
        if (!fullPath.StartsWith(prefix, StringComparison.Ordinal))
        {
            throw new IOException("File name points outside the cache folder: " + fileName);
        }
        return fullPath;
    }

    /// <summary>
    /// Posts the key with forceLoad=1 as a URL-encoded form; the other posting methods use
    /// multipart forms.
    /// </summary>
    public static async void loadSettings(string id, Action<string> callback)
    {
        Debug.Log(URL + "/server/loadsettings");
        HttpClient client = new HttpClient();
        // When PlayerPrefs holds a proxy address, the plain client created above is replaced by
        // one whose handler sends traffic through that proxy. A stored address that is not an
        // absolute URI makes the Uri constructor throw, which ends the method before any request
        // is made. The same block repeats in every method below.
        if (PlayerPrefs.HasKey("adress_proxy"))
        {
            WebProxy proxy = new WebProxy();
            Uri newUri = new Uri(PlayerPrefs.GetString("adress_proxy"));
            proxy.Address = newUri;

            // Credentials are attached only when both the login and the password keys exist. A
            // stored login without a password sends none. Because UseDefaultCredentials is off,
            // the process's own login is never offered instead.
            if (PlayerPrefs.HasKey("login_proxy") && PlayerPrefs.HasKey("password_proxy"))
            {
                proxy.Credentials = new NetworkCredential(PlayerPrefs.GetString("login_proxy"), PlayerPrefs.GetString("password_proxy"));
            }

            client = new HttpClient(new HttpClientHandler()
            {
                Proxy = proxy,
                UseProxy = true, PreAuthenticate = true, UseDefaultCredentials = false
            });
        }
        List<KeyValuePair<string, string>> nvs = new List<KeyValuePair<string, string>>();
        nvs.Add(new KeyValuePair<string, string>("key", id));
        nvs.Add(new KeyValuePair<string, string>("forceLoad", "1"));

        var req = new FormUrlEncodedContent(nvs);
        // The status code is not checked, so an error page's body is treated like a normal
        // response.
        HttpResponseMessage post = await client.PostAsync(URL + "/server/loadsettings", req);
        string content = await post.Content.ReadAsStringAsync();
        Debug.Log(content);
        // An empty body skips the callback entirely, so the caller receives no call at all rather
        // than an empty string.
        if (!string.IsNullOrEmpty(content))
        {
            callback.Invoke(content);
        }
    }

    /// <summary>
    /// Uploads a layout as one multipart form: the key part, the layout text as "pages", and one
    /// "media" part per image. The callback gets the HTTP status, not the response body.
    /// </summary>
    public static async void sendLayout(string id, string layout, Dictionary<string, byte[]> images, Action<string> callback)
    {
        Debug.Log(URL + "/server/save");
        HttpClient client = new HttpClient();

        if (PlayerPrefs.HasKey("adress_proxy"))
        {
            WebProxy proxy = new WebProxy();
            Uri newUri = new Uri(PlayerPrefs.GetString("adress_proxy"));
            proxy.Address = newUri;

            if (PlayerPrefs.HasKey("login_proxy") && PlayerPrefs.HasKey("password_proxy"))
            {
                proxy.Credentials = new NetworkCredential(PlayerPrefs.GetString("login_proxy"), PlayerPrefs.GetString("password_proxy"));
            }

            client = new HttpClient(new HttpClientHandler()
            {
                Proxy = proxy,
                UseProxy = true, PreAuthenticate = true, UseDefaultCredentials = false
            });
        }

        MultipartFormDataContent form = new MultipartFormDataContent();

        {
            var content = new ByteArrayContent(System.Text.Encoding.UTF8.GetBytes(id));
            form.Add(content, "key");
        }
        {
            var content = new ByteArrayContent(System.Text.Encoding.UTF8.GetBytes(layout));
            form.Add(content, "pages");
        }

        // The images dictionary must not be null. An empty dictionary sends only the key and pages
        // parts. Each entry's key becomes the part's file name, and its bytes are sent unchanged.
        foreach (KeyValuePair<string, byte[]> kvp in images)
        {
            Debug.Log(kvp.Key);
            Debug.Log(kvp.Value);
            var content = new ByteArrayContent(kvp.Value);

            // The file name is percent-escaped, so "my photo.png" is sent as "my%20photo.png".
            form.Add(content, "media", System.Uri.EscapeDataString(kvp.Key));
        }

        HttpResponseMessage response = await client.PostAsync(URL + "/server/save", form);
        string responseBody = await response.Content.ReadAsStringAsync();
        Debug.Log(responseBody);

        Debug.Log(Convert.ToInt32(response.StatusCode).ToString());

        // Builds "<number> <name>" from the status. For example, 200 gives "200 OK" and 404 gives
        // "404 NotFound". The callback runs for every status that gets a response.
        callback.Invoke(Convert.ToInt32(response.StatusCode).ToString() + " " + response.StatusCode);
    }

    /// <summary>
    /// Fetches a layout by key with forceLoad set to "1". It records the raw response in the shared
    /// operations list before handing it to the callback.
    /// </summary>
    public static async void loadLayout(string id, Action<string> callback)
    {
        Debug.Log(URL + "/server/load");
        HttpClient client = new HttpClient();

        if (PlayerPrefs.HasKey("adress_proxy"))
        {
            WebProxy proxy = new WebProxy();
            Uri newUri = new Uri(PlayerPrefs.GetString("adress_proxy"));
            proxy.Address = newUri;

            if (PlayerPrefs.HasKey("login_proxy") && PlayerPrefs.HasKey("password_proxy"))
            {
                proxy.Credentials = new NetworkCredential(PlayerPrefs.GetString("login_proxy"), PlayerPrefs.GetString("password_proxy"));
            }

            client = new HttpClient(new HttpClientHandler()
            {
                Proxy = proxy,
                UseProxy = true, PreAuthenticate = true, UseDefaultCredentials = false
            });
        }

        MultipartFormDataContent form = new MultipartFormDataContent();

        {
            ByteArrayContent content = new ByteArrayContent(System.Text.Encoding.UTF8.GetBytes(id));
            form.Add(content, "key");
        }
        {
            ByteArrayContent content = new ByteArrayContent(System.Text.Encoding.UTF8.GetBytes("1"));
            form.Add(content, "forceLoad");
        }

        HttpResponseMessage post = await client.PostAsync(URL + "/server/load", form);
        string content_ = await post.Content.ReadAsStringAsync();

        Debug.Log(content_);

        // An entry is appended on every completed call, whatever the status, so an error body also
        // lands in EditContent.instance.Operations. It is added before the callback runs, so the
        // callback already sees it in the list.
        OperationsSave OS = new OperationsSave();
        OS.save = content_;
        EditContent.instance.Operations.Add(OS);

        callback.Invoke(content_);
    }

    /// <summary>
    /// Posts a form that the caller builds to URL + adress, so adress must begin with "/", as in
    /// "/server/x". The raw body goes to the callback whatever the status.
    /// </summary>
    public static async void ServerRequest(string id, string adress, MultipartFormDataContent dataContent, Action<string> callback)
    {
        Debug.Log(URL + adress);
        HttpClient client = new HttpClient();
        if (PlayerPrefs.HasKey("adress_proxy"))
        {
            WebProxy proxy = new WebProxy();
            Uri newUri = new Uri(PlayerPrefs.GetString("adress_proxy"));
            proxy.Address = newUri;

            if (PlayerPrefs.HasKey("login_proxy") && PlayerPrefs.HasKey("password_proxy"))
            {
                proxy.Credentials = new NetworkCredential(PlayerPrefs.GetString("login_proxy"), PlayerPrefs.GetString("password_proxy"));
            }

            client = new HttpClient(new HttpClientHandler()
            {
                Proxy = proxy,
                UseProxy = true, PreAuthenticate = true, UseDefaultCredentials = false
            });
        }

        HttpResponseMessage post = await client.PostAsync(URL + adress, dataContent);
        string content = await post.Content.ReadAsStringAsync();
        Debug.Log(content);

        callback.Invoke(content);
    }

    /// <summary>
    /// Posts the key and forceLoad to the history endpoint and parses the body into a list of
    /// JSONObject entries for the callback.
    /// </summary>
    public static async void loadHistoryLayout(string id, Action<List<JSONObject>> callback)
    {
        Debug.Log(URL + "/server/loadHistory");
        HttpClient client = new HttpClient();
        if (PlayerPrefs.HasKey("adress_proxy"))
        {
            WebProxy proxy = new WebProxy();
            Uri newUri = new Uri(PlayerPrefs.GetString("adress_proxy"));
            proxy.Address = newUri;

            if (PlayerPrefs.HasKey("login_proxy") && PlayerPrefs.HasKey("password_proxy"))
            {
                proxy.Credentials = new NetworkCredential(PlayerPrefs.GetString("login_proxy"), PlayerPrefs.GetString("password_proxy"));
            }

            client = new HttpClient(new HttpClientHandler()
            {
                Proxy = proxy,
                UseProxy = true, PreAuthenticate = true, UseDefaultCredentials = false
            });
        }

        MultipartFormDataContent form = new MultipartFormDataContent();

        {
            ByteArrayContent content = new ByteArrayContent(System.Text.Encoding.UTF8.GetBytes(id));
            form.Add(content, "key");
        }
        {
            ByteArrayContent content = new ByteArrayContent(System.Text.Encoding.UTF8.GetBytes("1"));
            form.Add(content, "forceLoad");
        }

        HttpResponseMessage post = await client.PostAsync(URL + "/server/loadHistory", form);
        string content_ = await post.Content.ReadAsStringAsync();

        Debug.Log(content_);
        // The parsed object's list is copied into a new List. If the body has no list, building
        // the copy throws and the callback is not called.
        List<JSONObject> history = new List<JSONObject>(new JSONObject(content_, -2, false, false).list);

        callback.Invoke(history);
    }

    /// <summary>
    /// Downloads an image from URL + urn, decodes it into a new texture, and passes both the
    /// texture and the raw bytes to the callback.
    /// </summary>
    public static async void loadImage(string urn, string name, Action<Texture2D, byte[]> callback)
    {
        Debug.Log("Load Image");
        Debug.Log(URL + urn);

        HttpClient client = new HttpClient();

        if (PlayerPrefs.HasKey("adress_proxy"))
        {
            WebProxy proxy = new WebProxy();
            Uri newUri = new Uri(PlayerPrefs.GetString("adress_proxy"));
            proxy.Address = newUri;

            if (PlayerPrefs.HasKey("login_proxy") && PlayerPrefs.HasKey("password_proxy"))
            {
                proxy.Credentials = new NetworkCredential(PlayerPrefs.GetString("login_proxy"), PlayerPrefs.GetString("password_proxy"));
            }

            client = new HttpClient(new HttpClientHandler()
            {
                Proxy = proxy,
                UseProxy = true, PreAuthenticate = true, UseDefaultCredentials = false
            });
        }

        // The status is not checked, so an error body is also fed to the decoder.
        HttpResponseMessage responceImage = await client.GetAsync(URL + urn);
        byte[] imgUinity = await responceImage.Content.ReadAsByteArrayAsync();
        Debug.Log(imgUinity);

        // The 1×1 size is only a starting point; LoadImage replaces the texture's size and pixels
        // with those of the decoded image.
        var bytesAsTexture2D = new Texture2D(1,1);
        bytesAsTexture2D.name = name;
        bytesAsTexture2D.LoadImage(imgUinity);
        callback.Invoke(bytesAsTexture2D, imgUinity);
    }

    /// <summary>
    /// Downloads the Russian or the English PDF of a view, depending on isRus. It stores the bytes
    /// on the view, then caches them to disk. Failures are only logged, and the view is left
    /// unchanged.
    /// </summary>
    public static async void loadPdf(SimplePDFView pdfView, bool isRus = true)
    {
        string filePath;
        // The URL is built from the base address, the shared KEY and the chosen PDF name.
        if (isRus)
            filePath = $"{URL}/public/files/{EditContent.instance.KEY}/{pdfView.PdfName}";
        else
            filePath = $"{URL}/public/files/{EditContent.instance.KEY}/{pdfView.PdfEngName}";
        // Spaces become underscores across the whole URL, so "My File.pdf" is requested as
        // ".../My_File.pdf".
        filePath = filePath.Replace(" ", "_");
        Debug.Log(filePath);
        HttpClient client = new HttpClient();

        if (PlayerPrefs.HasKey("adress_proxy"))
        {
            WebProxy proxy = new WebProxy();
            Uri newUri = new Uri(PlayerPrefs.GetString("adress_proxy"));
            proxy.Address = newUri;

            if (PlayerPrefs.HasKey("login_proxy") && PlayerPrefs.HasKey("password_proxy"))
            {
                proxy.Credentials = new NetworkCredential(PlayerPrefs.GetString("login_proxy"), PlayerPrefs.GetString("password_proxy"));
            }

            client = new HttpClient(new HttpClientHandler()
            {
                Proxy = proxy,
                UseProxy = true, PreAuthenticate = true, UseDefaultCredentials = false
            });
        }

        HttpResponseMessage response = await client.GetAsync(filePath);
        byte[] responseBody = await response.Content.ReadAsByteArrayAsync();
        Debug.Log(responseBody);
        // Compares the enum name with "OK", so only status 200 counts as success. A 201 gives
        // "Created" and is logged as a failure.
        if (response.StatusCode.ToString() != "OK")
        {
            Debug.Log("Ошибка загрузки PDF: " + filePath);
            Debug.Log(response.StatusCode.ToString());
        }
        else
        {
            // An empty body with a 200 status stores nothing and writes no cache file.
            if (responseBody != null && responseBody.Length > 0)
            {

                // The bytes go into the field that matches the language, the same field the cache
                // write below reads.
                if (isRus)
                    pdfView.pdfByteArray = responseBody;
                else
                    pdfView.pdfByteArrayEng = responseBody;
                Debug.Log("PDF загружен: " + filePath);
                try
                {
                    // The cache file name uses the name without the underscore replacement, so "My
                    // File.pdf" is fetched as "My_File.pdf" but cached as "My File.pdf".
                    // FileMode.Create overwrites any earlier copy.
                    using (FileStream stream = new FileStream(GetCacheFilePath(isRus ? pdfView.PdfName : pdfView.PdfEngName), FileMode.Create, FileAccess.Write))
                    {

                        if (isRus)
                            stream.Write(pdfView.pdfByteArray, 0, pdfView.pdfByteArray.Length);
                        else
                            stream.Write(pdfView.pdfByteArrayEng, 0, pdfView.pdfByteArrayEng.Length);
                        stream.Close();
                    }
                }
                catch (IOException e)
                {
                    Debug.Log(e.Message);
                }
            }
            else
            {
                Debug.Log("www.bytes Is Invalid!");
            }
        }
    }

    /// <summary>
    /// Same download, storage and caching flow as the view overload, for a link's single PDF name.
    /// </summary>
    public static async void loadPdf(SimplePDFLink pdfLink)
    {
        string filePath = $"{URL}/public/files/{EditContent.instance.KEY}/{pdfLink.PdfName}";
        filePath = filePath.Replace(" ", "_");
        Debug.Log(filePath);
        HttpClient client = new HttpClient();

        if (PlayerPrefs.HasKey("adress_proxy"))
        {
            WebProxy proxy = new WebProxy();
            Uri newUri = new Uri(PlayerPrefs.GetString("adress_proxy"));
            proxy.Address = newUri;

            if (PlayerPrefs.HasKey("login_proxy") && PlayerPrefs.HasKey("password_proxy"))
            {
                proxy.Credentials = new NetworkCredential(PlayerPrefs.GetString("login_proxy"), PlayerPrefs.GetString("password_proxy"));
            }

            client = new HttpClient(new HttpClientHandler()
            {
                Proxy = proxy,
                UseProxy = true, PreAuthenticate = true, UseDefaultCredentials = false
            });
        }

        HttpResponseMessage response = await client.GetAsync(filePath);
        byte[] responseBody = await response.Content.ReadAsByteArrayAsync();
        Debug.Log(responseBody);
        if (response.StatusCode.ToString() != "OK")
        {
            Debug.Log("Ошибка загрузки PDF: " + filePath);
            Debug.Log(response.StatusCode.ToString());
        }
        else
        {
            if (responseBody != null && responseBody.Length > 0)
            {
                pdfLink.pdfByteArray = responseBody;
                Debug.Log("PDF загружен: " + filePath);
                try
                {
                    // This overload also caches under the name without the underscore replacement,
                    // and it overwrites an existing file.
                    using (FileStream stream = new FileStream(GetCacheFilePath(pdfLink.PdfName), FileMode.Create, FileAccess.Write))
                    {
                        stream.Write(pdfLink.pdfByteArray, 0, pdfLink.pdfByteArray.Length);
                        stream.Close();
                    }
                }
                catch (IOException e)
                {
                    Debug.Log(e.Message);
                }
            }
            else
            {
                Debug.Log("www.bytes Is Invalid!");
            }
        }
    }

    /// <summary>
    /// Uploads PDF bytes under the shared KEY. The outcome is only logged; no callback or caller
    /// state is updated.
    /// </summary>
    public static async void savePdf(string name, byte[] pdfBytes)
    {
        Debug.Log(URL + "/server/savepdf");
        HttpClient client = new HttpClient();

        if (PlayerPrefs.HasKey("adress_proxy"))
        {
            WebProxy proxy = new WebProxy();
            Uri newUri = new Uri(PlayerPrefs.GetString("adress_proxy"));
            proxy.Address = newUri;

            if (PlayerPrefs.HasKey("login_proxy") && PlayerPrefs.HasKey("password_proxy"))
            {
                proxy.Credentials = new NetworkCredential(PlayerPrefs.GetString("login_proxy"), PlayerPrefs.GetString("password_proxy"));
            }

            client = new HttpClient(new HttpClientHandler()
            {
                Proxy = proxy,
                UseProxy = true, PreAuthenticate = true, UseDefaultCredentials = false
            });
        }

        // Spaces become underscores here, matching the underscore form the download methods
        // request.
        string fileName = name.Replace(' ', '_');
        Debug.Log("Name " + fileName);

        MultipartFormDataContent form = new MultipartFormDataContent();

        {
            // The key comes from EditContent.instance.KEY, not from a parameter, so it must be set
            // before this call.
            var keyContent = new ByteArrayContent(System.Text.Encoding.UTF8.GetBytes(EditContent.instance.KEY));
            form.Add(keyContent, "key");
        }
        Debug.Log(pdfBytes);
        var content_ = new ByteArrayContent(pdfBytes);
        form.Add(content_, "file", System.Uri.EscapeDataString(fileName));

        Debug.Log(URL + "/server/savepdf");
        HttpResponseMessage response = await client.PostAsync(URL + "/server/savepdf", form);
        string content = await response.Content.ReadAsStringAsync();
        Debug.Log("Response Text");
        Debug.Log("T " + content);
        // Only status 200 is reported as delivered. The body is logged either way.
        if (response.StatusCode.ToString() != "OK")
        {
            Debug.Log("Ошибка доставки PDF: " + fileName);
            Debug.Log(response.StatusCode.ToString());
        }
        else
        {
            Debug.Log("PDF доставлен на сервер: " + fileName);
        }
    }

    /// <summary>
    /// Uploads OBJ bytes as "&lt;id&gt;.obj" under the shared KEY. The result is only logged.
    /// </summary>
    public static async void save3dModel(string id, byte[] objBytes)
    {
        Debug.Log(URL + "/server/save3d");

        HttpClient client = new HttpClient();

        if (PlayerPrefs.HasKey("adress_proxy"))
        {
            WebProxy proxy = new WebProxy();
            Uri newUri = new Uri(PlayerPrefs.GetString("adress_proxy"));
            proxy.Address = newUri;

            if (PlayerPrefs.HasKey("login_proxy") && PlayerPrefs.HasKey("password_proxy"))
            {
                proxy.Credentials = new NetworkCredential(PlayerPrefs.GetString("login_proxy"), PlayerPrefs.GetString("password_proxy"));
            }

            client = new HttpClient(new HttpClientHandler()
            {
                Proxy = proxy,
                UseProxy = true, PreAuthenticate = true, UseDefaultCredentials = false
            });
        }

        // Unlike the PDF and audio uploads, spaces in id are kept here. They reach the server only
        // through the percent-escaping below, so "a b" is sent as "a%20b.obj".
        string fileName = id + ".obj";

        MultipartFormDataContent form = new MultipartFormDataContent();

        {
            var content = new ByteArrayContent(System.Text.Encoding.UTF8.GetBytes(EditContent.instance.KEY));
            form.Add(content, "key");
        }
        var content_ = new ByteArrayContent(objBytes);
        form.Add(content_, "file", System.Uri.EscapeDataString(fileName));

        // Only the status is inspected; the response body is never read.
        HttpResponseMessage response = await client.PostAsync(URL + "/server/save3d", form);
        if (response.StatusCode.ToString() != "OK")
        {
            Debug.Log("Ошибка доставки OBJ: " + fileName);
            Debug.Log(response.StatusCode.ToString());
        }
        else
        {
            Debug.Log("OBJ доставлен на сервер: " + fileName);
        }
    }

    /// <summary>
    /// Downloads "&lt;Id&gt;.obj" under the shared KEY, splits it into lines for the model view,
    /// and stores the raw bytes on its modelBox.
    /// </summary>
    public static async void load3dModel(UIModelView modelView)
    {
        string filePath = string.Format("{0}/public/files/{1}/{2}.obj", URL, EditContent.instance.KEY, modelView.Id);
        // Spaces become "%20", not "_". This matches the escaped name save3dModel sends.
        filePath = filePath.Replace(" ", "%20");
        HttpClient client = new HttpClient();

        if (PlayerPrefs.HasKey("adress_proxy"))
        {
            WebProxy proxy = new WebProxy();
            Uri newUri = new Uri(PlayerPrefs.GetString("adress_proxy"));
            proxy.Address = newUri;

            if (PlayerPrefs.HasKey("login_proxy") && PlayerPrefs.HasKey("password_proxy"))
            {
                proxy.Credentials = new NetworkCredential(PlayerPrefs.GetString("login_proxy"), PlayerPrefs.GetString("password_proxy"));
            }

            client = new HttpClient(new HttpClientHandler()
            {
                Proxy = proxy,
                UseProxy = true, PreAuthenticate = true, UseDefaultCredentials = false
            });
        }

        HttpResponseMessage response = await client.GetAsync(filePath);
        byte[] responseBody = await response.Content.ReadAsByteArrayAsync();
        // Reads the same content twice, once as bytes and once as text. The first read buffers the
        // content, so the second read returns the same data.
        string responseBodyS = await response.Content.ReadAsStringAsync();

        Debug.Log(responseBody);
        if (response.StatusCode.ToString() != "OK")
        {
            Debug.Log("Ошибка загрузки OBJ: " + filePath);
            Debug.Log(response.StatusCode.ToString());
        }
        else
        {
            if (responseBody != null && responseBody.Length > 0)
            {
                string[] stringSeparators = new string[] { "\n" };
                // StringSplitOptions.None keeps empty entries, so "v 0 0 0\n\n" splits into three
                // elements, and the last two are empty.
                string[] lines = responseBodyS.Split(stringSeparators, StringSplitOptions.None);
                for (int i = 0; i < lines.Length; i++)
                {
                    // освобождаемся от символа перевода строки
                    lines[i] = lines[i].Replace("\n", "");
                }
                // Init receives the lines before rotation and scale are applied, and the raw bytes
                // are assigned only after all three calls return.
                modelView.Init(lines);
                modelView.setModelRotation();
                modelView.setModelScale();
                modelView.modelBox.objBytes = responseBody;
                Debug.Log("OBJ загружен: " + filePath);
            }
            else
            {
                Debug.Log("www.bytes Is Invalid!");
            }
        }
    }

    /// <summary>
    /// Uploads audio bytes under the shared KEY and reports the outcome through the
    /// MediaControlManager error panel.
    /// </summary>
    public static async void saveAudio(string fileName, byte[] objBytes)
    {
        // Spaces become underscores, matching the name loadAudio requests.
        fileName = fileName.Replace(' ', '_');
        Debug.Log(URL + "/server/savemedia");

        HttpClient client = new HttpClient();

        if (PlayerPrefs.HasKey("adress_proxy"))
        {
            WebProxy proxy = new WebProxy();
            Uri newUri = new Uri(PlayerPrefs.GetString("adress_proxy"));
            proxy.Address = newUri;

            if (PlayerPrefs.HasKey("login_proxy") && PlayerPrefs.HasKey("password_proxy"))
            {
                proxy.Credentials = new NetworkCredential(PlayerPrefs.GetString("login_proxy"), PlayerPrefs.GetString("password_proxy"));
            }

            client = new HttpClient(new HttpClientHandler()
            {
                Proxy = proxy,
                UseProxy = true, PreAuthenticate = true, UseDefaultCredentials = false
            });
        }

        MultipartFormDataContent form = new MultipartFormDataContent();

        {
            var content = new ByteArrayContent(System.Text.Encoding.UTF8.GetBytes(EditContent.instance.KEY));
            form.Add(content, "key");
        }
        var content_ = new ByteArrayContent(objBytes);
        form.Add(content_, "file", System.Uri.EscapeDataString(fileName));

        HttpResponseMessage response = await client.PostAsync(URL + "/server/savemedia", form);
        string responseBodyS = await response.Content.ReadAsStringAsync();
        if (response.StatusCode.ToString() != "OK")
        {
            Debug.Log("Ошибка доставки Audio: " + fileName);
            Debug.Log(response.StatusCode.ToString());
        }
        else
        {
            Debug.Log("Audio доставлен на сервер: " + fileName);
            Debug.Log(responseBodyS);
            // The body is compared exactly, so "True" or "true\n" falls through to the last
            // branch, which only logs and shows no panel.
            if (responseBodyS == "true")
            {
                Singleton<MediaControlManager>.Instance.panelError.Show("Аудио успешно загружено.", false);
                Debug.Log("Audio доставлен на сервер: " + fileName);
            }
            else if (responseBodyS == "false")
            {
                Singleton<MediaControlManager>.Instance.panelError.Show("Аудио не загружено.");
                Debug.Log("Ошибка доставки Audio: " + fileName);
            }
            else
            {
                Debug.Log("Ошибка сервера");
            }
        }
    }
    /// <summary>
    /// Downloads an audio file by name into the cache folder, then hands the same name to
    /// EditContent.instance.loadAudio.
    /// </summary>
    public static async void loadAudio(string fileName, UIPageAudio pageAudio)
    {
        fileName = fileName.Replace(' ', '_');
        // The name already has underscores at this point, so the URL and the cache file use the
        // same name.
        string filePath = string.Format("{0}/public/files/{1}/{2}", URL, EditContent.instance.KEY, fileName);
        HttpClient client = new HttpClient();
        if (PlayerPrefs.HasKey("adress_proxy"))
        {
            WebProxy proxy = new WebProxy();
            Uri newUri = new Uri(PlayerPrefs.GetString("adress_proxy"));
            proxy.Address = newUri;

            if (PlayerPrefs.HasKey("login_proxy") && PlayerPrefs.HasKey("password_proxy"))
            {
                proxy.Credentials = new NetworkCredential(PlayerPrefs.GetString("login_proxy"), PlayerPrefs.GetString("password_proxy"));
            }

            client = new HttpClient(new HttpClientHandler()
            {
                Proxy = proxy,
                UseProxy = true, PreAuthenticate = true, UseDefaultCredentials = false
            });
        }

        HttpResponseMessage response = await client.GetAsync(filePath);
        byte[] responseBody = await response.Content.ReadAsByteArrayAsync();
        string responseBodyS = await response.Content.ReadAsStringAsync();

        Debug.Log(responseBody);
        if (response.StatusCode.ToString() != "OK")
        {
            Debug.Log("Ошибка загрузки Audio: " + filePath);
            Debug.Log(response.StatusCode.ToString());
        }
        else
        {
            Debug.Log("Audio загружен: " + filePath);
            try
            {
                    // The file is written before loadAudio is called. If the write throws
                    // IOException, including a name rejected by GetCacheFilePath, loadAudio is
                    // skipped.
                    System.IO.File.WriteAllBytes(GetCacheFilePath(fileName), responseBody);
                    EditContent.instance.loadAudio(fileName, pageAudio);
            }
            catch (IOException e)
                {
                    Debug.Log(e.Message);
                }
        }
    }
    /// <summary>
    /// Posts the key and passes the raw body to the callback for every status that gets a response.
    /// </summary>
    public static async void LoadFeedbackData(string id, Action<string> callback)
    {
        HttpClient client = new HttpClient();

        if (PlayerPrefs.HasKey("adress_proxy"))
        {
            WebProxy proxy = new WebProxy();
            Uri newUri = new Uri(PlayerPrefs.GetString("adress_proxy"));
            proxy.Address = newUri;

            if (PlayerPrefs.HasKey("login_proxy") && PlayerPrefs.HasKey("password_proxy"))
            {
                proxy.Credentials = new NetworkCredential(PlayerPrefs.GetString("login_proxy"), PlayerPrefs.GetString("password_proxy"));
            }

            client = new HttpClient(new HttpClientHandler()
            {
                Proxy = proxy,
                UseProxy = true, PreAuthenticate = true, UseDefaultCredentials = false
            });
        }

        MultipartFormDataContent form = new MultipartFormDataContent();

        {
            ByteArrayContent content = new ByteArrayContent(System.Text.Encoding.UTF8.GetBytes(id));
            form.Add(content, "key");
        }

        HttpResponseMessage post = await client.PostAsync(URL + "/server/loadfeedbacks", form);
        string content_ = await post.Content.ReadAsStringAsync();

        Debug.Log(content_);

        callback.Invoke(content_);
    }
    /// <summary>
    /// Accepts or declines one feedback entry. The callback receives the original accept flag and
    /// id, and only after a successful response.
    /// </summary>
    public static async void SendFeedbackStatus(string key, string id, bool accept, Action<bool, string> callback)
    {
        HttpClient client = new HttpClient();

        if (PlayerPrefs.HasKey("adress_proxy"))
        {
            WebProxy proxy = new WebProxy();
            Uri newUri = new Uri(PlayerPrefs.GetString("adress_proxy"));
            proxy.Address = newUri;

            if (PlayerPrefs.HasKey("login_proxy") && PlayerPrefs.HasKey("password_proxy"))
            {
                proxy.Credentials = new NetworkCredential(PlayerPrefs.GetString("login_proxy"), PlayerPrefs.GetString("password_proxy"));
            }

            client = new HttpClient(new HttpClientHandler()
            {
                Proxy = proxy,
                UseProxy = true, PreAuthenticate = true, UseDefaultCredentials = false
            });
        }

        MultipartFormDataContent form = new MultipartFormDataContent();

        {
            var content = new ByteArrayContent(System.Text.Encoding.UTF8.GetBytes(key));
            form.Add(content, "key");
        }
        {
            var content = new ByteArrayContent(System.Text.Encoding.UTF8.GetBytes(id));
            form.Add(content, "id");
        }

        // The endpoint is picked by the flag: true posts to "/server/acceptfeedback" and false to
        // "/server/declinefeedback".
        HttpResponseMessage post = await client.PostAsync(URL + "/server/" + (accept ? "acceptfeedback" : "declinefeedback"), form);
        string content_ = await post.Content.ReadAsStringAsync();

        Debug.Log(content_);

        // Any 2xx status counts as success. On any other status the callback is never called, so a
        // caller waiting for it gets no signal.
        if (post.IsSuccessStatusCode)
        {
            callback.Invoke(accept, id);
        }
    }
    /// <summary>
    /// The callback receives an empty string on success, else the status name, not the response body.
    /// </summary>
    public static async void Savefeedbacksettings(string key, string data, Action<string> callback)
    {
        // Posts the key and the settings text as two multipart parts to the save endpoint.
        HttpClient client = new HttpClient();

        if (PlayerPrefs.HasKey("adress_proxy"))
        {
            WebProxy proxy = new WebProxy();
            Uri newUri = new Uri(PlayerPrefs.GetString("adress_proxy"));
            proxy.Address = newUri;

            if (PlayerPrefs.HasKey("login_proxy") && PlayerPrefs.HasKey("password_proxy"))
            {
                proxy.Credentials = new NetworkCredential(PlayerPrefs.GetString("login_proxy"), PlayerPrefs.GetString("password_proxy"));
            }

            client = new HttpClient(new HttpClientHandler()
            {
                Proxy = proxy,
                UseProxy = true, PreAuthenticate = true, UseDefaultCredentials = false
            });
        }

        MultipartFormDataContent form = new MultipartFormDataContent();
        {
            var content = new ByteArrayContent(System.Text.Encoding.UTF8.GetBytes(key));
            form.Add(content, "key");
        }
        {
            var content = new ByteArrayContent(System.Text.Encoding.UTF8.GetBytes(data));
            form.Add(content, "data");
        }

        HttpResponseMessage response = await client.PostAsync(URL + "/server/savefeedbacksettings", form);
        string content_ = await response.Content.ReadAsStringAsync();
        Debug.Log(content_);
        if (content_ != null)
        {
            // For example, a 204 gives the callback an empty string and a 500 gives it
            // "InternalServerError".
            callback.Invoke(response.IsSuccessStatusCode ? string.Empty : response.StatusCode.ToString());
        }
    }
    /// <summary>
    /// Posts the key and passes the raw body to the callback whatever the status, so an error page
    /// also reaches it.
    /// </summary>
    public static async void Loadfeedbacksettings(string key, Action<string> callback)
    {
        HttpClient client = new HttpClient();

        if (PlayerPrefs.HasKey("adress_proxy"))
        {
            WebProxy proxy = new WebProxy();
            Uri newUri = new Uri(PlayerPrefs.GetString("adress_proxy"));
            proxy.Address = newUri;

            if (PlayerPrefs.HasKey("login_proxy") && PlayerPrefs.HasKey("password_proxy"))
            {
                proxy.Credentials = new NetworkCredential(PlayerPrefs.GetString("login_proxy"), PlayerPrefs.GetString("password_proxy"));
            }

            client = new HttpClient(new HttpClientHandler()
            {
                Proxy = proxy,
                UseProxy = true, PreAuthenticate = true, UseDefaultCredentials = false
            });
        }

        MultipartFormDataContent form = new MultipartFormDataContent();
        {
            var content = new ByteArrayContent(System.Text.Encoding.UTF8.GetBytes(key));
            form.Add(content, "key");
        }

        // The request carries only the key part.
        HttpResponseMessage post = await client.PostAsync(URL + "/server/loadfeedbacksettings", form);
        string content_ = await post.Content.ReadAsStringAsync();

        Debug.Log(content_);
        if (content_ != null)
        {
            callback.Invoke(content_);
        }
    }
    /// <summary>
    /// Posts the key to the statistics endpoint and passes the raw body to the callback.
    /// </summary>
    public static async void LoadAnaliticData(string key, Action<string> callback)
    {
        HttpClient client = new HttpClient();

        if (PlayerPrefs.HasKey("adress_proxy"))
        {
            WebProxy proxy = new WebProxy();
            Uri newUri = new Uri(PlayerPrefs.GetString("adress_proxy"));
            proxy.Address = newUri;

            if (PlayerPrefs.HasKey("login_proxy") && PlayerPrefs.HasKey("password_proxy"))
            {
                proxy.Credentials = new NetworkCredential(PlayerPrefs.GetString("login_proxy"), PlayerPrefs.GetString("password_proxy"));
            }

            client = new HttpClient(new HttpClientHandler()
            {
                Proxy = proxy,
                UseProxy = true, PreAuthenticate = true, UseDefaultCredentials = false
            });
        }

        MultipartFormDataContent form = new MultipartFormDataContent();
        {
            var content = new ByteArrayContent(System.Text.Encoding.UTF8.GetBytes(key));
            form.Add(content, "key");
        }

        // The status is not checked before the callback, so an error body is handed over like
        // normal data.
        HttpResponseMessage response = await client.PostAsync(URL + "/server/loadstatistic", form);
        string content_ = await response.Content.ReadAsStringAsync();
        Debug.Log(content_);
        if (content_ != null)
        {
            callback.Invoke(content_);
        }
        else
        {
            Debug.Log(response.StatusCode);
        }
    }
}
