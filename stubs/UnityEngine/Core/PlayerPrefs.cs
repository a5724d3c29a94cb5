// Stand-in for Unity's UnityEngine.PlayerPrefs: a plain text file under Application.persistentDataPath, written on every change.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // One line per key: type letter (s, i, f), tab, escaped key, tab, escaped value.
        static readonly object s_Lock = new object();
        static Dictionary<string, KeyValuePair<char, string>> s_Values;
        static string s_File;

        static Dictionary<string, KeyValuePair<char, string>> Values()
        {
            string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
            if (s_Values != null && file == s_File) return s_Values;
            s_File = file;
            s_Values = new Dictionary<string, KeyValuePair<char, string>>();
            if (File.Exists(file))
                foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
                {
                    string[] parts = line.Split('\t');
                    if (parts.Length == 3 && parts[0].Length == 1)
                        s_Values[Unescape(parts[1])] = new KeyValuePair<char, string>(parts[0][0], Unescape(parts[2]));
                }
            return s_Values;
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        static string Unescape(string s)
        {
            var sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else sb.Append(c);
            }
            return sb.ToString();
        }

        static void Write()
        {
            var sb = new StringBuilder();
            foreach (var kv in Values())
                sb.Append(kv.Value.Key).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value.Value)).Append('\n');
            string tmp = s_File + ".tmp";
            File.WriteAllText(tmp, sb.ToString(), new UTF8Encoding(false));
            if (File.Exists(s_File)) File.Replace(tmp, s_File, null);
            else File.Move(tmp, s_File);
        }

        static void Set(string key, char type, string value)
        {
            lock (s_Lock) { Values()[key] = new KeyValuePair<char, string>(type, value ?? ""); Write(); }
        }

        static string Get(string key, char type)
        {
            lock (s_Lock) return Values().TryGetValue(key, out var v) && v.Key == type ? v.Value : null;
        }

        public static bool HasKey(string key) { lock (s_Lock) return Values().ContainsKey(key); }
        public static void SetString(string key, string value) => Set(key, 's', value);
        public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, 's') ?? defaultValue;
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => int.TryParse(Get(key, 'i'), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => float.TryParse(Get(key, 'f'), NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : defaultValue;
        public static void DeleteKey(string key) { lock (s_Lock) { if (Values().Remove(key)) Write(); } }
        public static void DeleteAll() { lock (s_Lock) { Values().Clear(); Write(); } }
        public static void Save() { lock (s_Lock) { Values(); Write(); } }

        internal static void ClearCache() { lock (s_Lock) { s_Values = null; s_File = null; } }
    }
}
