// Stand-in for the kiosk content server: keeps what the editor posts per key, serves it back, refuses every licence key, and answers the update and release-notes hosts reached through http_proxy.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class ContentServer
{
    class Part { public string FileName; public byte[] Data; public string Text => Encoding.UTF8.GetString(Data); }

    class Reply
    {
        public int Status; public string Type; public byte[] Body;
        public Reply(int status, string type, byte[] body) { Status = status; Type = type; Body = body; }
    }

    static bool verbose;
    readonly HttpListener listener = new HttpListener();
    readonly string root;
    readonly object gate = new object();

    ContentServer(string dataDir) { root = Path.GetFullPath(dataDir); }

    public static ContentServer Start(int port, string dataDir)
    {
        var server = new ContentServer(dataDir);
        server.CopyShippedData();
        // Mono's HttpListener answers "400 Invalid host" to a proxied request (absolute URI of another
        // host) unless the prefix host is "*", which listens on every interface: Handle serves
        // loopback clients only.
        server.listener.Prefixes.Add("http://*:" + port + "/");
        server.listener.Start();
        new Thread(server.Loop) { IsBackground = true, Name = "ContentServer" }.Start();
        return server;
    }

    public void Stop()
    {
        if (!listener.IsListening) return;
        listener.Stop();
        listener.Close();
    }

    public static void Main(string[] args)
    {
        if (args.Length < 2 || !int.TryParse(args[0], out int port))
        {
            Console.Error.WriteLine("usage: Server.exe PORT DATADIR");
            Environment.Exit(2);
            return;
        }
        verbose = true;
        Start(port, args[1]);
        Console.WriteLine("listening on http://127.0.0.1:" + port + "/");
        // Started in the background with stdin on /dev/null it runs until killed; otherwise it also
        // ends when stdin closes.
        if (StdinIsNull()) Thread.Sleep(Timeout.Infinite);
        while (Console.In.ReadLine() != null) { }
        Environment.Exit(0);
    }

    [DllImport("libc")]
    static extern int readlink(string path, byte[] buf, int size);

    static bool StdinIsNull()
    {
        try
        {
            var buf = new byte[256];
            int n = readlink("/proc/self/fd/0", buf, buf.Length);
            return n > 0 && Encoding.ASCII.GetString(buf, 0, n) == "/dev/null";
        }
        catch (Exception) { return false; }
    }

    void CopyShippedData()
    {
        Directory.CreateDirectory(root);
        // CodeBase keeps the original folder when a test runner shadow-copies the assembly.
        string exe = new Uri(typeof(ContentServer).Assembly.CodeBase).LocalPath;
        string shipped = Path.Combine(Path.GetDirectoryName(exe), "data");
        if (!Directory.Exists(shipped)) shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
        if (!Directory.Exists(shipped)) return;
        foreach (string file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
        {
            string target = Path.Combine(root, file.Substring(shipped.Length).TrimStart('/', '\\'));
            if (File.Exists(target)) continue;
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
    }

    void Loop()
    {
        while (listener.IsListening)
        {
            HttpListenerContext ctx;
            try { ctx = listener.GetContext(); }
            catch (Exception) { return; }
            ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
        }
    }

    void Handle(HttpListenerContext ctx)
    {
        var req = ctx.Request;
        Reply reply;
        if (!IPAddress.IsLoopback(req.RemoteEndPoint.Address)) reply = Text(403, "loopback clients only");
        else try
        {
            string path = Uri.UnescapeDataString(req.Url.AbsolutePath);
            var form = ReadForm(req);
            lock (gate) reply = Route(path, form);
        }
        catch (Exception e)
        {
            Console.Error.WriteLine(e);
            reply = Text(500, "server error");
        }
        if (verbose) Console.Error.WriteLine(req.HttpMethod + " " + req.RawUrl + " -> " + reply.Status);
        try
        {
            var res = ctx.Response;
            res.StatusCode = reply.Status;
            res.ContentType = reply.Type;
            res.ContentLength64 = reply.Body.Length;
            res.OutputStream.Write(reply.Body, 0, reply.Body.Length);
            res.Close();
        }
        catch (Exception e) { Console.Error.WriteLine(e.Message); }
    }

    Reply Route(string path, Dictionary<string, List<Part>> form)
    {
        if (path.StartsWith("/public/files/"))
        {
            string[] seg = path.Substring("/public/files/".Length).Split('/');
            string file = seg.Length == 2 && SafeName(seg[0]) && SafeName(seg[1]) ? Path.Combine(KeyDir("public/files", seg[0]), seg[1]) : null;
            return file != null && File.Exists(file) ? new Reply(200, MimeOf(file), File.ReadAllBytes(file)) : Text(404, "not found");
        }
        if (path == "/public/dist/UpdateInfoEditor.txt" || path == "/public/dist/PathLogsEditor.json")
            return DataFile(Path.GetFileName(path));
        switch (path)
        {
            case "/server/edit_auth":
                return Text(200, "Ключ активации не найден.");
            case "/server/loadmodules":
                return DataFile("modules.json");
            case "/server/loadstatistic":
                return DataFile("statistic.json");
            case "/server/loadfeedbacks":
                return DataFile("feedbacks.json");
            case "/server/acceptfeedback":
                return MoveFeedback(Field(form, "id"), "accept");
            case "/server/declinefeedback":
                return MoveFeedback(Field(form, "id"), "decline");
        }
        string key = Field(form, "key");
        if (!path.StartsWith("/server/") && !path.StartsWith("/Editor/")) return Text(404, "not found");
        if (!SafeName(key)) return Text(400, "key missing");
        string keyDir = KeyDir("keys", key);
        switch (path)
        {
            case "/server/save":
                return SaveLayout(key, keyDir, Field(form, "pages"), form);
            case "/server/load":
                return LoadLayout(keyDir);
            case "/server/loadHistory":
                return Json(ReadOr(Path.Combine(keyDir, "history.json"), "[]"));
            case "/server/savesettings":
                return SaveText(keyDir, "settings.xml", Field(form, "settings"));
            case "/server/loadsettings":
                return PerKey(keyDir, "settings.xml", "application/xml; charset=utf-8");
            case "/server/savefeedbacksettings":
                return SaveText(keyDir, "feedbacksettings.json", Field(form, "data"));
            case "/server/loadfeedbacksettings":
                return PerKey(keyDir, "feedbacksettings.json", "application/json; charset=utf-8");
            case "/server/savepdf":
            case "/server/save3d":
            case "/server/savemedia":
            case "/Editor/SaveMedia":
                return StoreFiles(key, form).Count > 0 ? Text(200, "true") : Text(400, "false");
            case "/Editor/DeleteMedia":
                string name = Field(form, "filename");
                string target = SafeName(name) ? Path.Combine(KeyDir("public/files", key), name) : null;
                if (target == null || !File.Exists(target)) return Text(404, "false");
                File.Delete(target);
                return Text(200, "true");
        }
        return Text(404, "not found");
    }

    // Layouts are kept as the editor wrote them (its JSON keeps escapes the loader unescapes itself);
    // fields are added by text.
    Reply SaveLayout(string key, string keyDir, string pages, Dictionary<string, List<Part>> form)
    {
        string trimmed = (pages ?? "").Trim();
        if (!trimmed.StartsWith("{") || !trimmed.EndsWith("}")) return Text(400, "pages is not a JSON object");
        File.WriteAllText(Path.Combine(keyDir, "layout.json"), pages);
        string historyFile = Path.Combine(keyDir, "history.json");
        string entry = WithField(pages, "save_datetime", JsonConvert.ToString(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
        string history = ReadOr(historyFile, "[]").TrimEnd();
        history = history.Substring(0, history.Length - 1).TrimEnd();
        File.WriteAllText(historyFile, history + (history.EndsWith("[") ? "" : ",") + entry + "]");
        // The stored images are listed in the layout that /server/load returns, as the loader expects.
        string imagesFile = Path.Combine(keyDir, "images.json");
        var images = JsonConvert.DeserializeObject<List<string>>(ReadOr(imagesFile, "[]"));
        images.AddRange(StoreFiles(key, form).Except(images));
        File.WriteAllText(imagesFile, JsonConvert.SerializeObject(images));
        return Text(200, "true");
    }

    Reply LoadLayout(string keyDir)
    {
        string file = Path.Combine(keyDir, "layout.json");
        // Nothing stored: an empty object, which the editor opens as one new page.
        if (!File.Exists(file)) return Json("{}");
        string key = Path.GetFileName(keyDir);
        var images = JsonConvert.DeserializeObject<List<string>>(ReadOr(Path.Combine(keyDir, "images.json"), "[]"));
        var list = new JArray(images.Select(n => new JObject
        {
            ["name"] = n,
            ["urn"] = "/public/files/" + Uri.EscapeDataString(key) + "/" + Uri.EscapeDataString(n)
        }));
        return Json(WithField(File.ReadAllText(file), "images", list.ToString(Formatting.None)));
    }

    static string WithField(string json, string name, string value)
    {
        string body = json.TrimEnd();
        body = body.Substring(0, body.Length - 1).TrimEnd();
        return body + (body.EndsWith("{") ? "" : ",") + JsonConvert.ToString(name) + ":" + value + "}";
    }

    List<string> StoreFiles(string key, Dictionary<string, List<Part>> form)
    {
        var names = new List<string>();
        foreach (var part in form.Values.SelectMany(p => p).Where(p => p.FileName != null))
        {
            string name = Uri.UnescapeDataString(part.FileName);
            if (!SafeName(name)) continue;
            File.WriteAllBytes(Path.Combine(KeyDir("public/files", key), name), part.Data);
            names.Add(name);
        }
        return names;
    }

    Reply MoveFeedback(string id, string status)
    {
        string file = Path.Combine(root, "feedbacks.json");
        var feedbacks = JArray.Parse(ReadOr(file, "[]"));
        var row = feedbacks.OfType<JObject>().FirstOrDefault(f => (string)f["id"] == id);
        if (row == null) return Text(404, "no feedback " + id);
        row["status"] = status;
        File.WriteAllText(file, feedbacks.ToString(Formatting.Indented));
        return Text(200, "");
    }

    Reply SaveText(string keyDir, string name, string text)
    {
        if (text == null) return Text(400, "false");
        File.WriteAllText(Path.Combine(keyDir, name), text);
        return Text(200, "true");
    }

    // What the key stored, else the default of the same name in the data folder.
    Reply PerKey(string keyDir, string name, string type)
    {
        string file = Path.Combine(keyDir, name);
        if (!File.Exists(file)) file = Path.Combine(root, name);
        return File.Exists(file) ? new Reply(200, type, File.ReadAllBytes(file)) : Text(404, "");
    }

    Reply DataFile(string name)
    {
        string file = Path.Combine(root, name);
        return File.Exists(file) ? new Reply(200, MimeOf(file), File.ReadAllBytes(file)) : Text(404, name + " missing in the data folder");
    }

    // A key folder under root/area; an existing folder whose name differs only in case is the same
    // place, as on the Windows host the callers were written against.
    string KeyDir(string area, string key)
    {
        string dir = Path.Combine(root, area);
        Directory.CreateDirectory(dir);
        string found = Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), key, StringComparison.OrdinalIgnoreCase));
        return found ?? Directory.CreateDirectory(Path.Combine(dir, key)).FullName;
    }

    static bool SafeName(string name) =>
        !string.IsNullOrEmpty(name) && name != "." && name != ".." && name.IndexOfAny(Path.GetInvalidFileNameChars().Concat(new[] { '/', '\\', ':' }).ToArray()) < 0;

    static string ReadOr(string file, string fallback) => File.Exists(file) ? File.ReadAllText(file) : fallback;

    static string Field(Dictionary<string, List<Part>> form, string name) =>
        form.TryGetValue(name, out var parts) ? parts[0].Text : null;

    static Reply Text(int status, string text) => new Reply(status, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(text));

    static Reply Json(string json) => new Reply(200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(json));

    static string MimeOf(string file)
    {
        switch (Path.GetExtension(file).ToLowerInvariant())
        {
            case ".json": return "application/json; charset=utf-8";
            case ".txt": return "text/plain; charset=utf-8";
            case ".xml": return "application/xml; charset=utf-8";
            case ".png": return "image/png";
            case ".jpg": case ".jpeg": return "image/jpeg";
            case ".pdf": return "application/pdf";
            default: return "application/octet-stream";
        }
    }

    static Dictionary<string, List<Part>> ReadForm(HttpListenerRequest req)
    {
        var form = new Dictionary<string, List<Part>>();
        if (!req.HasEntityBody) return form;
        byte[] body;
        using (var ms = new MemoryStream()) { req.InputStream.CopyTo(ms); body = ms.ToArray(); }
        string type = req.ContentType ?? "";
        if (type.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
        {
            var nv = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body), Encoding.UTF8);
            foreach (string name in nv.AllKeys.Where(k => k != null))
                Add(form, name, new Part { Data = Encoding.UTF8.GetBytes(nv[name]) });
            return form;
        }
        var boundary = Regex.Match(type, "boundary=\"?([^\";]+)\"?", RegexOptions.IgnoreCase);
        if (!type.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase) || !boundary.Success) return form;
        byte[] delimiter = Encoding.ASCII.GetBytes("--" + boundary.Groups[1].Value);
        byte[] closing = Encoding.ASCII.GetBytes("\r\n--" + boundary.Groups[1].Value);
        int pos = IndexOf(body, delimiter, 0);
        while (pos >= 0)
        {
            int start = pos + delimiter.Length;
            if (start + 1 < body.Length && body[start] == '-' && body[start + 1] == '-') break;
            int headersEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
            if (headersEnd < 0) break;
            int dataStart = headersEnd + 4, dataEnd = IndexOf(body, closing, dataStart);
            if (dataEnd < 0) break;
            string headers = Encoding.UTF8.GetString(body, start, headersEnd - start);
            var data = new byte[dataEnd - dataStart];
            Array.Copy(body, dataStart, data, 0, data.Length);
            string disposition = Regex.Match(headers, @"^content-disposition:(.*)$", RegexOptions.IgnoreCase | RegexOptions.Multiline).Groups[1].Value;
            var prm = Regex.Matches(disposition, "([\\w*]+)\\s*=\\s*(\"[^\"]*\"|[^;\\r\\n]*)").Cast<Match>()
                .GroupBy(m => m.Groups[1].Value.ToLowerInvariant())
                .ToDictionary(g => g.Key, g => g.First().Groups[2].Value.Trim().Trim('"'));
            string fileName = prm.TryGetValue("filename", out var f) ? f
                : prm.TryGetValue("filename*", out var fs) ? Uri.UnescapeDataString(Regex.Replace(fs, "^[^']*'[^']*'", "")) : null;
            if (prm.TryGetValue("name", out var name))
                Add(form, name, new Part { FileName = fileName, Data = data });
            pos = dataEnd + 2;
        }
        return form;
    }

    static void Add(Dictionary<string, List<Part>> form, string name, Part part)
    {
        if (!form.TryGetValue(name, out var list)) form[name] = list = new List<Part>();
        list.Add(part);
    }

    static int IndexOf(byte[] data, byte[] pattern, int from)
    {
        for (int i = from; i <= data.Length - pattern.Length; i++)
        {
            int j = 0;
            while (j < pattern.Length && data[i + j] == pattern[j]) j++;
            if (j == pattern.Length) return i;
        }
        return -1;
    }
}
