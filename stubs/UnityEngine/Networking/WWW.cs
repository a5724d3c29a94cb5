// Stand-in for Unity's UnityEngine.WWW: a real HTTP (or file://) request started at construction, awaited by coroutines.
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        readonly Task<HttpResult> task;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            task = HttpCore.Send(postData == null ? "GET" : "POST", url, postData, headers);
        }

        public string url { get; private set; }
        public bool isDone { get { return task.IsCompleted; } }
        public override bool keepWaiting { get { return !isDone; } }
        HttpResult result { get { return isDone ? task.Result : null; } }

        // "404 Not Found" for HTTP errors, a transport message otherwise, null when the request succeeded.
        public string error { get { return result == null ? null : result.error; } }
        public byte[] bytes { get { return result == null ? new byte[0] : result.data; } }
        public string text { get { return result == null ? "" : HttpCore.Text(result.data); } }

        // Each read decodes a new texture, as Unity's does.
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }

        public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType)
        {
            return AudioClip.Decode(bytes, audioType);
        }
    }
}
