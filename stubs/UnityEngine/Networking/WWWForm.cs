// Stand-in for Unity's UnityEngine.WWWForm: builds a urlencoded body, or multipart/form-data once binary data is added.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        class Field { public string name, fileName, mimeType; public byte[] data; }

        readonly List<Field> fields = new List<Field>();
        readonly string boundary = Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N").Substring(0, 8);
        bool multipart;

        public void AddField(string fieldName, string value)
        {
            fields.Add(new Field { name = fieldName, data = Encoding.UTF8.GetBytes(value ?? "") });
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            multipart = true;
            fields.Add(new Field { name = fieldName, data = contents, fileName = fileName ?? "file.dat", mimeType = mimeType ?? "application/octet-stream" });
        }

        public Dictionary<string, string> headers
        {
            get
            {
                return new Dictionary<string, string>
                {
                    { "Content-Type", multipart ? "multipart/form-data; boundary=" + boundary : "application/x-www-form-urlencoded" }
                };
            }
        }

        public byte[] data
        {
            get
            {
                if (!multipart)
                    return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Escape(f.name) + "=" + Escape(Encoding.UTF8.GetString(f.data)))));
                var body = new MemoryStream();
                Action<string> write = s => { var b = Encoding.UTF8.GetBytes(s); body.Write(b, 0, b.Length); };
                foreach (var f in fields)
                {
                    write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\"");
                    write(f.fileName != null
                        ? "; filename=\"" + f.fileName + "\"\r\nContent-Type: " + f.mimeType + "\r\n\r\n"
                        : "\r\nContent-Type: text/plain; charset=\"utf-8\"\r\n\r\n");
                    body.Write(f.data, 0, f.data.Length);
                    write("\r\n");
                }
                write("--" + boundary + "--\r\n");
                return body.ToArray();
            }
        }

        static string Escape(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }
    }
}
