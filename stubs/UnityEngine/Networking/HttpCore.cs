// Stand-in plumbing behind Unity's WWW: one HttpClient (proxy from http_proxy), file:// reads, Unity-style error texts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    internal sealed class HttpResult
    {
        public long code;
        public string status = "";
        public byte[] data = new byte[0];
        public string error;
        public bool networkError;
    }

    internal static class HttpCore
    {
        static readonly Lazy<HttpClient> client = new Lazy<HttpClient>(Create);

        static HttpClient Create()
        {
            var handler = new HttpClientHandler();
            string proxy = Environment.GetEnvironmentVariable("http_proxy") ?? Environment.GetEnvironmentVariable("HTTP_PROXY");
            if (!string.IsNullOrEmpty(proxy))
            {
                string bypass = Environment.GetEnvironmentVariable("no_proxy") ?? Environment.GetEnvironmentVariable("NO_PROXY") ?? "";
                handler.Proxy = new WebProxy(new Uri(proxy.Contains("://") ? proxy : "http://" + proxy), true,
                    bypass.Split(',').Select(s => s.Trim().TrimStart('*', '.')).Where(s => s.Length > 0)
                        .Select(s => Regex.Escape(s) + "(:\\d+)?$").ToArray());
                handler.UseProxy = true;
            }
            return new HttpClient(handler);
        }

        internal static Task<HttpResult> Send(string method, string url, byte[] body, IDictionary<string, string> headers)
        {
            return Task.Run(() => SendAsync(method, url, body, headers));
        }

        static async Task<HttpResult> SendAsync(string method, string url, byte[] body, IDictionary<string, string> headers)
        {
            var result = new HttpResult();
            try
            {
                if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
                {
                    result.data = File.ReadAllBytes(LocalPath(url));
                    return result;
                }
                using (var request = new HttpRequestMessage(new HttpMethod(method), new Uri(url)))
                {
                    if (body != null) request.Content = new ByteArrayContent(body);
                    if (headers != null)
                        foreach (var h in headers)
                            if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                            {
                                request.Content.Headers.Remove(h.Key);
                                request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                            }
                    // The shared HttpClient keeps its default 100-second timeout, after which the
                    // request ends as a "Request timeout" network error; Unity's WWW sets no
                    // timeout of its own.
                    using (var response = await client.Value.SendAsync(request).ConfigureAwait(false))
                    {
                        result.code = (long)response.StatusCode;
                        result.status = (result.code + " " + response.ReasonPhrase).Trim();
                        result.data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        if (result.code >= 400) result.error = result.status;
                    }
                }
            }
            catch (UriFormatException) { Fail(result, "Malformed URL"); }
            catch (TaskCanceledException) { Fail(result, "Request timeout"); }
            catch (Exception e)
            {
                var web = e.GetBaseException() as WebException ?? e.InnerException as WebException;
                Fail(result, web != null && web.Status == WebExceptionStatus.NameResolutionFailure
                    ? "Cannot resolve destination host" : "Cannot connect to destination host");
            }
            return result;
        }

        static void Fail(HttpResult result, string error)
        {
            result.error = error;
            result.networkError = true;
            result.data = new byte[0];
        }

        // file:// URLs may carry Windows separators ("file://" + path with '\'); they are read as local paths.
        static string LocalPath(string url)
        {
            string path = url.Substring(5);
            if (Path.DirectorySeparatorChar == '/') path = path.Replace('\\', '/');
            while (path.StartsWith("//")) path = path.Substring(1);
            if (path.Length > 2 && path[0] == '/' && path[2] == ':') path = path.Substring(1);
            return File.Exists(path) ? path : Uri.UnescapeDataString(path);
        }

        internal static string Text(byte[] data)
        {
            using (var reader = new StreamReader(new MemoryStream(data), System.Text.Encoding.UTF8, true))
                return reader.ReadToEnd();
        }
    }
}
