// Stand-in for the JSONObject asset (global namespace): a JSON tree parsed and printed through Newtonsoft.Json.Linq.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    public Type type = Type.NULL;
    public List<JSONObject> list;
    public List<string> keys;
    // Strings and keys are kept as written inside JSON quotes: escapes stay escaped and are printed
    // as they are, so callers escape (StringUtils.inUtfSequence) and unescape (Regex.Unescape) themselves.
    public string str;
    public float n;
    public long i;
    public bool b;
    bool isInteger;

    public JSONObject() { }

    public JSONObject(Type t)
    {
        type = t;
        if (t == Type.OBJECT || t == Type.ARRAY) list = new List<JSONObject>();
        if (t == Type.OBJECT) keys = new List<string>();
    }

    /// <summary>
    /// maxDepth, storeExcessLevels and strict are ignored in this stub, whereas the library uses
    /// them to limit how deep it parses and to reject loosely formed input.
    /// </summary>
    public JSONObject(string json, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false)
    {
        if (string.IsNullOrWhiteSpace(json)) return;
        try
        {
            using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
                Load(JToken.ReadFrom(reader));
        }
        catch (JsonException e)
        {
            UnityEngine.Debug.LogWarning("JSONObject: cannot parse: " + e.Message);
            type = Type.NULL;
        }
    }

    static string Raw(string s) { string q = JsonConvert.ToString(s); return q.Substring(1, q.Length - 2); }

    void Load(JToken token)
    {
        switch (token.Type)
        {
            case JTokenType.Object:
                type = Type.OBJECT; list = new List<JSONObject>(); keys = new List<string>();
                foreach (var p in (JObject)token) { var child = new JSONObject(); child.Load(p.Value); keys.Add(Raw(p.Key)); list.Add(child); }
                break;
            case JTokenType.Array:
                type = Type.ARRAY; list = new List<JSONObject>();
                foreach (var t in token) { var child = new JSONObject(); child.Load(t); list.Add(child); }
                break;
            case JTokenType.Integer:
                type = Type.NUMBER; isInteger = true; i = (long)token; n = i;
                break;
            case JTokenType.Float:
                type = Type.NUMBER; n = (float)token; i = (long)n;
                break;
            case JTokenType.Boolean:
                type = Type.BOOL; b = (bool)token;
                break;
            case JTokenType.Null:
            case JTokenType.Undefined:
                type = Type.NULL;
                break;
            default:
                type = Type.STRING; str = Raw((string)token);
                break;
        }
    }

    public static implicit operator bool(JSONObject o) => o != null;

    public float f => n;
    public bool IsArray => type == Type.ARRAY;
    public bool IsObject => type == Type.OBJECT;
    public int Count => list?.Count ?? 0;
    public JSONObject this[int index] => list[index];
    public JSONObject this[string name] => GetField(name);

    static JSONObject Str(string s) => s == null ? new JSONObject() : new JSONObject { type = Type.STRING, str = s };
    static JSONObject Num(float v) => new JSONObject { type = Type.NUMBER, n = v, i = (long)v };
    static JSONObject Int(long v) => new JSONObject { type = Type.NUMBER, n = v, i = v, isInteger = true };
    static JSONObject Bool(bool v) => new JSONObject { type = Type.BOOL, b = v };

    public void Add(JSONObject obj)
    {
        if (type != Type.ARRAY) { type = Type.ARRAY; keys = null; list = list ?? new List<JSONObject>(); }
        // A null argument is stored here as a NULL item, whereas the library's Add does nothing
        // when given null.
        list.Add(obj ?? new JSONObject());
    }
    public void Add(string val) => Add(Str(val));

    public void AddField(string name, JSONObject obj)
    {
        // Adding a field turns a null or an array into an object; array items get their index as key.
        if (type != Type.OBJECT)
        {
            list = list ?? new List<JSONObject>();
            keys = new List<string>();
            for (int k = 0; k < list.Count; k++) keys.Add(k.ToString());
            type = Type.OBJECT;
        }
        keys.Add(name);
        // A null field value is likewise stored as a NULL field in this stub, whereas the
        // library's AddField adds nothing for null.
        list.Add(obj ?? new JSONObject());
    }
    public void AddField(string name, string val) => AddField(name, Str(val));
    public void AddField(string name, float val) => AddField(name, Num(val));
    public void AddField(string name, int val) => AddField(name, Int(val));
    public void AddField(string name, bool val) => AddField(name, Bool(val));

    public void SetField(string name, float val)
    {
        int k = keys?.IndexOf(name) ?? -1;
        if (k >= 0) list[k] = Num(val); else AddField(name, val);
    }

    public bool HasField(string name) => type == Type.OBJECT && keys.Contains(name);

    public JSONObject GetField(string name)
    {
        int k = type == Type.OBJECT ? keys.IndexOf(name) : -1;
        return k >= 0 ? list[k] : null;
    }

    public string Print(bool pretty = false)
    {
        var sw = new StringWriter();
        using (var w = new JsonTextWriter(sw) { Formatting = pretty ? Formatting.Indented : Formatting.None })
            Write(w);
        return sw.ToString();
    }

    public override string ToString() => Print();

    void Write(JsonWriter w)
    {
        switch (type)
        {
            case Type.OBJECT:
                w.WriteStartObject();
                for (int k = 0; k < list.Count; k++) { w.WritePropertyName(keys[k], false); list[k].Write(w); }
                w.WriteEndObject();
                break;
            case Type.ARRAY:
                w.WriteStartArray();
                foreach (var item in list) item.Write(w);
                w.WriteEndArray();
                break;
            case Type.STRING: w.WriteRawValue("\"" + str + "\""); break;
            case Type.NUMBER: if (isInteger) w.WriteValue(i); else w.WriteValue(n); break;
            case Type.BOOL: w.WriteValue(b); break;
            default: w.WriteNull(); break;
        }
    }
}
