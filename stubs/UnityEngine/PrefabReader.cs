// Stand-in for Unity's prefab files (Unity is not on this machine): reads the project's plain JSON
// prefab format (below) into a GameObject tree that stays an asset (never in the scene, never
// awake) until it is instantiated.
//   { "name": "X", "rect": [w, h], "pos": [x, y],
//     "components": [ { "type": "Full.Type.Name", "member": value, ... } ], "children": [ ... ] }
// Values: arrays for vectors and lists, objects for [Serializable] classes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class PrefabReader
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static GameObject Read(string json, string fileName)
        {
            var options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
            using (JsonDocument doc = JsonDocument.Parse(json, options))
            {
                var pending = new List<KeyValuePair<Component, JsonElement>>();
                Engine.BeginBuild();
                try
                {
                    GameObject root = Node(doc.RootElement, null, fileName, pending);
                    foreach (var p in pending)
                        foreach (JsonProperty prop in p.Value.EnumerateObject())
                            if (prop.Name != "type") SetMember(p.Key, prop.Name, prop.Value, root);
                    return root;
                }
                finally { Engine.EndBuild(); }
            }
        }

        static GameObject Node(JsonElement e, GameObject parent, string defaultName, List<KeyValuePair<Component, JsonElement>> pending)
        {
            string name = e.TryGetProperty("name", out JsonElement n) ? n.GetString() : defaultName ?? "GameObject";
            var go = new GameObject(name, true);
            if (parent != null)
            {
                go.transform.parentT = parent.transform;
                parent.transform.children.Add(go.transform);
            }
            var rt = (RectTransform)go.transform;
            if (e.TryGetProperty("rect", out JsonElement r)) rt.sizeDelta = (Vector2)Convert(r, typeof(Vector2), go);
            if (e.TryGetProperty("pos", out JsonElement p)) rt.localPosition = (Vector3)Convert(p, typeof(Vector3), go);
            if (e.TryGetProperty("components", out JsonElement comps))
            {
                foreach (JsonElement c in comps.EnumerateArray())
                {
                    string typeName = c.TryGetProperty("type", out JsonElement t) ? t.GetString() : null;
                    Type type = FindType(typeName);
                    if (type == null) { Debug.LogError("Prefab " + name + ": no component type '" + typeName + "'"); continue; }
                    Component comp = typeof(Transform).IsAssignableFrom(type) ? go.transform : Engine.AddComponentInternal(go, type);
                    if (comp != null) pending.Add(new KeyValuePair<Component, JsonElement>(comp, c));
                }
            }
            if (e.TryGetProperty("children", out JsonElement children))
                foreach (JsonElement c in children.EnumerateArray()) Node(c, go, null, pending);
            return go;
        }

        static void SetMember(object target, string member, JsonElement v, GameObject root)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                // A property's serialized field ("isOn" -> m_IsOn) first: loading sets values without raising events.
                FieldInfo f = t.GetField(member, Members | BindingFlags.DeclaredOnly)
                    ?? t.GetField("m_" + char.ToUpperInvariant(member[0]) + member.Substring(1), Members | BindingFlags.DeclaredOnly);
                PropertyInfo p = f == null ? t.GetProperty(member, Members | BindingFlags.DeclaredOnly) : null;
                if (f == null && (p == null || !p.CanWrite)) continue;
                Type type = f != null ? f.FieldType : p.PropertyType;
                try
                {
                    object value = Convert(v, type, root);
                    if (f != null) f.SetValue(target, value); else p.SetValue(target, value);
                }
                catch (Exception e) { Debug.LogError("Prefab " + root.name + ": cannot set " + target.GetType().Name + "." + member + ": " + e.Message); }
                return;
            }
            Debug.LogError("Prefab " + root.name + ": " + target.GetType().Name + " has no member '" + member + "'");
        }

        internal static object Convert(JsonElement v, Type t, GameObject root)
        {
            switch (v.ValueKind)
            {
                case JsonValueKind.Null:
                case JsonValueKind.Undefined:
                    return t.IsValueType ? Activator.CreateInstance(t) : null;
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return Plain(v.GetBoolean(), t);
                case JsonValueKind.Number:
                    // A number becomes an enum by its integer value; a fraction such as 1.5 makes
                    // GetInt64 throw, which SetMember logs as an error.
                    if (t.IsEnum) return Enum.ToObject(t, v.GetInt64());
                    if (t == typeof(long) || t == typeof(int)) return Plain(v.GetInt64(), t);
                    return Plain(v.GetDouble(), t);
                case JsonValueKind.String:
                    string s = v.GetString();
                    // Enum names match case-insensitively, so "loop" sets WrapMode.Loop.
                    if (t.IsEnum) return Enum.Parse(t, s, true);
                    return Plain(s, t);
                case JsonValueKind.Array:
                    var f = new List<float>();
                    if (t == typeof(Vector2) || t == typeof(Vector3))
                    {
                        foreach (JsonElement x in v.EnumerateArray()) f.Add(x.GetSingle());
                        while (f.Count < 4) f.Add(0f);
                        if (t == typeof(Vector2)) return new Vector2(f[0], f[1]);
                        return new Vector3(f[0], f[1], f[2]);
                    }
                    if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        var list = (IList)Activator.CreateInstance(t);
                        foreach (JsonElement x in v.EnumerateArray()) list.Add(Convert(x, t.GetGenericArguments()[0], root));
                        return list;
                    }
                    throw new ArgumentException("an array cannot become " + t.Name);
                default:
                    object o = Activator.CreateInstance(t, true);
                    foreach (JsonProperty prop in v.EnumerateObject()) SetMember(o, prop.Name, prop.Value, root);
                    return o;
            }
        }

        /// <summary>A bool, number or string as type t.</summary>
        static object Plain(object value, Type t)
        {
            if (t == typeof(object) || t.IsInstanceOfType(value)) return value;
            if (t.IsPrimitive || t == typeof(string) || t == typeof(decimal))
                return System.Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
            throw new ArgumentException("'" + value + "' cannot become " + t.Name);
        }

        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        /// <summary>A type by full name (or, failing that, by short name) in the loaded assemblies.</summary>
        internal static Type FindType(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            lock (types)
            {
                if (types.TryGetValue(name, out Type cached)) return cached;
                Type found = Search(name);
                if (found == null)
                {
                    Assembly entry = Assembly.GetEntryAssembly();
                    if (entry != null)
                        foreach (AssemblyName an in entry.GetReferencedAssemblies())
                            try { Assembly.Load(an); } catch (Exception) { }
                    found = Search(name);
                }
                // A name that is not found is cached as null, so later calls return null without
                // searching again, even if more assemblies load afterwards.
                types[name] = found;
                return found;
            }
        }

        static Type Search(string name)
        {
            Type byShort = null;
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] all;
                // When some types fail to load, the ones that did load are still searched; the
                // failed entries are null and are skipped below.
                try { all = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types; }
                foreach (Type t in all)
                {
                    if (t == null) continue;
                    if (t.FullName == name) return t;
                    // A full-name match wins wherever it is found; otherwise the first short-name
                    // match in assembly order is returned, whichever of several same-named types
                    // that is.
                    if (byShort == null && t.Name == name) byShort = t;
                }
            }
            return byShort;
        }
    }
}
