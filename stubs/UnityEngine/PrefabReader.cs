// Stand-in for Unity's prefab files (Unity is not on this machine): reads the plain JSON prefab
// format of the project's contract into a GameObject tree that stays an asset (never in the
// scene, never awake) until it is instantiated.
//   { "name": "X", "active": true, "rect": [w, h], "pos": [x, y], "scale": [x, y],
//     "components": [ { "type": "Full.Type.Name", "member": value, ... } ], "children": [ ... ] }
// Values: "@a/b" = object at that path under the prefab root ("@" = root; the member's component
// type is taken from it), "res:path" = Resources.Load of the member's type, arrays for vectors,
// colours, arrays and lists, objects for [Serializable] classes, and for an event member
// [["@path", "ComponentType" or "GameObject", "Method", optionalArgument], ...] persistent listeners.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;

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
            if (e.TryGetProperty("active", out JsonElement a) && a.ValueKind == JsonValueKind.False) go.activeSelfFlag = false;
            var rt = (RectTransform)go.transform;
            if (e.TryGetProperty("rect", out JsonElement r)) rt.sizeDelta = (Vector2)Convert(r, typeof(Vector2), go);
            if (e.TryGetProperty("pos", out JsonElement p)) rt.localPosition = (Vector3)Convert(p, typeof(Vector3), go);
            if (e.TryGetProperty("scale", out JsonElement s)) rt.localScale = (Vector3)Convert(s, typeof(Vector3), go);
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
                    if (typeof(UnityEventBase).IsAssignableFrom(type) && v.ValueKind == JsonValueKind.Array)
                    {
                        var ev = (UnityEventBase)(f != null ? f.GetValue(target) : p.GetValue(target));
                        foreach (JsonElement call in v.EnumerateArray()) AddCall(ev, call, root);
                        return;
                    }
                    object value = Convert(v, type, root);
                    if (f != null) f.SetValue(target, value); else p.SetValue(target, value);
                }
                catch (Exception e) { Debug.LogError("Prefab " + root.name + ": cannot set " + target.GetType().Name + "." + member + ": " + e.Message); }
                return;
            }
            Debug.LogError("Prefab " + root.name + ": " + target.GetType().Name + " has no member '" + member + "'");
        }

        static void AddCall(UnityEventBase ev, JsonElement call, GameObject root)
        {
            int n = call.GetArrayLength();
            GameObject go = (GameObject)Convert(call[0], typeof(GameObject), root);
            string typeName = call[1].GetString();
            Object target = go;
            if (go != null && !string.IsNullOrEmpty(typeName) && typeName != "GameObject")
            {
                Type t = FindType(typeName);
                target = t == null ? null : go.GetComponent(t);
            }
            if (target == null) { Debug.LogError("Prefab " + root.name + ": listener target " + call[0] + " " + typeName + " not found"); return; }
            object arg = n > 3 ? Convert(call[3], typeof(object), root) : null;
            ev.AddPersistentListener(target, call[2].GetString(), arg);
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
                    if (t.IsEnum) return Enum.ToObject(t, v.GetInt64());
                    if (t == typeof(long) || t == typeof(int)) return Plain(v.GetInt64(), t);
                    return Plain(v.GetDouble(), t);
                case JsonValueKind.String:
                    string s = v.GetString();
                    if (s.StartsWith("@")) return Ref(root, s.Substring(1), t);
                    if (s.StartsWith("res:")) return Resources.Load(s.Substring(4), typeof(Object).IsAssignableFrom(t) ? t : typeof(Object));
                    if (t.IsEnum) return Enum.Parse(t, s, true);
                    return Plain(s, t);
                case JsonValueKind.Array:
                    var f = new List<float>();
                    if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Color) || t == typeof(Color32))
                    {
                        foreach (JsonElement x in v.EnumerateArray()) f.Add(x.GetSingle());
                        while (f.Count < 4) f.Add(f.Count == 3 && (t == typeof(Color) || t == typeof(Color32)) ? 1f : 0f);
                        if (t == typeof(Vector2)) return new Vector2(f[0], f[1]);
                        if (t == typeof(Vector3)) return new Vector3(f[0], f[1], f[2]);
                        var c = new Color(f[0], f[1], f[2], f[3]);
                        return t == typeof(Color) ? (object)c : (Color32)c;
                    }
                    if (t.IsArray)
                    {
                        Type e = t.GetElementType();
                        var arr = Array.CreateInstance(e, v.GetArrayLength());
                        int i = 0;
                        foreach (JsonElement x in v.EnumerateArray()) arr.SetValue(Convert(x, e, root), i++);
                        return arr;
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

        static object Ref(GameObject root, string path, Type t)
        {
            Transform tr = path.Length == 0 ? root.transform : root.transform.Find(path);
            if (tr == null) { Debug.LogError("Prefab " + root.name + ": no object at '@" + path + "'"); return null; }
            if (typeof(Component).IsAssignableFrom(t)) return tr.gameObject.GetComponent(t);
            return tr.gameObject;
        }

        /// <summary>A bool, number or string as type t (through t's implicit conversion if it has one).</summary>
        static object Plain(object value, Type t)
        {
            if (t == typeof(object) || t.IsInstanceOfType(value)) return value;
            if (t.IsPrimitive || t == typeof(string) || t == typeof(decimal))
                return System.Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.Static))
            {
                if (m.Name != "op_Implicit" || m.ReturnType != t) continue;
                Type p = m.GetParameters()[0].ParameterType;
                if (!(p.IsPrimitive || p == typeof(string)) || (value is string) != (p == typeof(string))) continue;
                return m.Invoke(null, new[] { System.Convert.ChangeType(value, p, CultureInfo.InvariantCulture) });
            }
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
                try { all = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types; }
                foreach (Type t in all)
                {
                    if (t == null) continue;
                    if (t.FullName == name) return t;
                    if (byShort == null && t.Name == name) byShort = t;
                }
            }
            return byShort;
        }
    }
}
