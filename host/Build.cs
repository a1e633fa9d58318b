// Helpers for the scene files in host/Scenes: scenes are built in code with only the objects,
// fields and button wiring that the scripts use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Build
{
    /// <summary>A new active object under parent (null: a scene root) with these components added.</summary>
    public static GameObject Obj(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    /// <summary>A new object with one component of type T, returned.</summary>
    public static T Add<T>(string name, Transform parent) where T : Component =>
        (T)Obj(name, parent, typeof(T)).GetComponent(typeof(T));

    /// <summary>An object with a Text showing text.</summary>
    public static Text Text(string name, Transform parent, string text = "")
    {
        Text t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    /// <summary>An object with an Image and a Button whose click calls target.method (as wired in a scene).</summary>
    public static Button Button(string name, Transform parent, Object target = null, string method = null, object arg = null)
    {
        Button b = (Button)Obj(name, parent, typeof(Image), typeof(Button)).GetComponent(typeof(Button));
        if (target != null) Wire(b, target, method, arg);
        return b;
    }

    /// <summary>Sets a field or property (public or private, of the class or a base) by reflection, as
    /// a scene file holds it: a property's serialized field ("isOn" -> m_IsOn) is set directly, so no
    /// event fires. Numbers convert to the member's type; a GameObject (or array/list of them) gives
    /// the component of the member's (element) type on it.</summary>
    public static void Set(object target, string member, object value)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            FieldInfo f = t.GetField(member, flags) ?? t.GetField("m_" + char.ToUpperInvariant(member[0]) + member.Substring(1), flags);
            if (f != null) { f.SetValue(target, ConvertTo(value, f.FieldType)); return; }
            PropertyInfo p = t.GetProperty(member, flags);
            if (p != null && p.CanWrite) { p.SetValue(target, ConvertTo(value, p.PropertyType)); return; }
        }
        throw new ArgumentException(target.GetType().Name + " has no member " + member);
    }

    static object ConvertTo(object value, Type type)
    {
        if (value == null || type.IsInstanceOfType(value)) return value;
        if (value is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
        if (value is Component c && type == typeof(GameObject)) return c.gameObject;
        if (type.IsEnum) return Enum.ToObject(type, value);
        if (value is IEnumerable items && !(value is string))
        {
            bool isList = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
            Type e = type.IsArray ? type.GetElementType() : isList ? type.GetGenericArguments()[0] : null;
            if (e != null)
            {
                var l = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(e));
                foreach (object o in items) l.Add(ConvertTo(o, e));
                if (isList) return l;
                var arr = Array.CreateInstance(e, l.Count);
                l.CopyTo(arr, 0);
                return arr;
            }
        }
        return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    /// <summary>A listener saved with the scene (survives Instantiate, remapped into the copy).</summary>
    public static void Wire(UnityEventBase ev, Object target, string method, object arg = null) =>
        ev.AddPersistentListener(target, method, arg);

    public static void Wire(Button button, Object target, string method, object arg = null) =>
        Wire(button.onClick, target, method, arg);

    /// <summary>Local position (x, y) and RectTransform size (w, h).</summary>
    public static RectTransform Rect(GameObject go, float x, float y, float w, float h)
    {
        var rt = (RectTransform)go.transform;
        rt.localPosition = new Vector3(x, y, 0);
        rt.sizeDelta = new Vector2(w, h);
        return rt;
    }
}
