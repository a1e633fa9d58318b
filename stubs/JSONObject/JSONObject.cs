// Replacement for the JSONObject library (not on this machine): a mutable JSON tree with the members
// MatchSaver and FirebaseManager call; parsing and writing are handed to System.Text.Json.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class JSONObject
{
    enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    Type type = Type.NULL;
    public List<JSONObject> list = new List<JSONObject>();
    /// <summary>
    /// keys is private here, unlike the library, where keys, list and str are all public fields.
    /// </summary>
    List<string> keys = new List<string>();
    public string str;
    /// <summary>
    /// b is private here, unlike the library's public field.
    /// </summary>
    bool b, isInt;
    long iv;
    double nv;

    public JSONObject() { }

    public JSONObject(string str) : this(str, -2, false, false) { }

    // maxDepth, storeExcessLevels and strict are accepted as the library takes them; any text that
    // System.Text.Json cannot parse (including "") gives a null object, as the library is lenient.
    public JSONObject(string str, int maxDepth, bool storeExcessLevels, bool strict)
    {
        if (string.IsNullOrWhiteSpace(str)) return;
        try
        {
            using (JsonDocument doc = JsonDocument.Parse(str))
                Read(doc.RootElement);
        }
        catch (JsonException) { type = Type.NULL; list.Clear(); keys.Clear(); }
    }

    public static JSONObject nullJO { get { return new JSONObject(); } }

    public bool IsNull { get { return type == Type.NULL; } }

    /// <summary>
    /// A property here rather than the library's plain field: a number stored as non-integral reads
    /// truncated toward zero, so 2.9 gives 2, and the setter leaves the node's type unchanged.
    /// </summary>
    public long i
    {
        get { return isInt ? iv : (long)nv; }
        set { iv = value; isInt = true; }
    }

    static JSONObject Number(double n, bool integral)
    {
        var o = new JSONObject { type = Type.NUMBER, isInt = integral };
        if (integral) o.iv = (long)n; else o.nv = n;
        return o;
    }

    public void Add(int val) { Add(Number(val, true)); }
    public void Add(float val) { Add(Number(val, false)); }
    public void Add(string val) { Add(new JSONObject { type = Type.STRING, str = val }); }
    public void Add(JSONObject obj)
    {
        if (type == Type.NULL) type = Type.ARRAY;
        if (type == Type.ARRAY) list.Add(obj);
    }

    public void AddField(string name, JSONObject obj)
    {
        if (type == Type.NULL) type = Type.OBJECT;
        if (type != Type.OBJECT) return;
        keys.Add(name);
        list.Add(obj);
    }

    public void SetField(string name, int val) { SetField(name, Number(val, true)); }
    public void SetField(string name, float val) { SetField(name, Number(val, false)); }
    public void SetField(string name, JSONObject obj)
    {
        int at = keys.IndexOf(name);
        if (type == Type.OBJECT && at >= 0) list[at] = obj;
        else AddField(name, obj);
    }

    public bool HasField(string name) { return type == Type.OBJECT && keys.Contains(name); }

    public JSONObject GetField(string name)
    {
        int at = type == Type.OBJECT ? keys.IndexOf(name) : -1;
        return at >= 0 ? list[at] : null;
    }

    void Read(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                type = Type.OBJECT;
                foreach (JsonProperty p in e.EnumerateObject()) { var c = new JSONObject(); c.Read(p.Value); keys.Add(p.Name); list.Add(c); }
                break;
            case JsonValueKind.Array:
                type = Type.ARRAY;
                foreach (JsonElement x in e.EnumerateArray()) { var c = new JSONObject(); c.Read(x); list.Add(c); }
                break;
            case JsonValueKind.String: type = Type.STRING; str = e.GetString(); break;
            case JsonValueKind.Number:
                type = Type.NUMBER;
                if (e.TryGetInt64(out iv)) isInt = true; else nv = e.GetDouble();
                break;
            case JsonValueKind.True: case JsonValueKind.False: type = Type.BOOL; b = e.GetBoolean(); break;
        }
    }

    void Write(Utf8JsonWriter w)
    {
        switch (type)
        {
            case Type.OBJECT:
                w.WriteStartObject();
                for (int k = 0; k < list.Count; k++) { w.WritePropertyName(keys[k]); list[k].Write(w); }
                w.WriteEndObject();
                break;
            case Type.ARRAY:
                w.WriteStartArray();
                foreach (JSONObject c in list) c.Write(w);
                w.WriteEndArray();
                break;
            case Type.STRING: w.WriteStringValue(str); break;
            case Type.NUMBER:
                if (isInt) w.WriteNumberValue(iv);
                else if ((double)(float)nv == nv) w.WriteNumberValue((float)nv);
                else w.WriteNumberValue(nv);
                break;
            case Type.BOOL: w.WriteBooleanValue(b); break;
            default: w.WriteNullValue(); break;
        }
    }

    public override string ToString()
    {
        using (var ms = new MemoryStream())
        {
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                Write(w);
            return Encoding.UTF8.GetString(ms.ToArray());
        }
    }
}
