// The host's commands and the object lookup and printing they use (public for tests).
// A PATH is names joined by '/'; "Name[i]" picks the i-th active child of that name (0-based),
// a plain "Name" the first. Only active objects are found and printed.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public static class Commands
{
    /// <summary>Runs one command line, printing to standard output. False for a blank or '#' line (no frame).</summary>
    public static bool Run(string line)
    {
        line = (line ?? "").Trim();
        if (line.Length == 0 || line.StartsWith("#")) return false;
        int sp = line.IndexOf(' ');
        string cmd = sp < 0 ? line : line.Substring(0, sp);
        string rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
        try
        {
            switch (cmd)
            {
                case "look":
                    foreach (string l in Look(rest.Length == 0 ? null : rest)) Console.WriteLine(l);
                    break;
                case "click": Click(rest); break;
                case "type": Type(rest); break;
                case "slide":
                    {
                        int last = rest.LastIndexOf(' ');
                        if (last < 0 || !float.TryParse(rest.Substring(last + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out float v))
                            Error("usage: slide PATH VALUE");
                        else Slide(rest.Substring(0, last), v);
                        break;
                    }
                case "key":
                    if (Enum.TryParse(rest, true, out KeyCode key)) Engine.PressKey(key);
                    else Error("no key " + rest);
                    break;
                case "drag":
                    {
                        string[] p = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        var f = new float[4];
                        if (p.Length != 4 || !Array.TrueForAll(new[] { 0, 1, 2, 3 }, i => float.TryParse(p[i], NumberStyles.Float, CultureInfo.InvariantCulture, out f[i])))
                            Error("usage: drag X1 Y1 X2 Y2");
                        else Drag(f[0], f[1], f[2], f[3]);
                        break;
                    }
                case "wait":
                    if (float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out float s)) Engine.Wait(s);
                    else Error("usage: wait SECONDS");
                    break;
                default: Error("unknown command " + cmd); break;
            }
        }
        catch (Exception e) { Debug.LogException(e); }
        return true;
    }

    static void Error(string message) => Console.WriteLine("error: " + message);

    // ---------------- actions ----------------
    /// <summary>Taps the Button at path (if interactable) or flips the Toggle there.</summary>
    public static bool Click(string path)
    {
        GameObject go = Find(path);
        if (go == null) { Error("no object " + path); return false; }
        Button b = go.GetComponent<Button>();
        if (b != null)
        {
            if (!b.IsInteractable()) { Error("button not interactable " + path); return false; }
            b.onClick.Invoke();
            return true;
        }
        Toggle t = go.GetComponent<Toggle>();
        if (t != null && t.IsInteractable()) { t.isOn = !t.isOn; return true; }
        Error("nothing to click at " + path);
        return false;
    }

    /// <summary>"PATH TEXT": fills the InputField and ends its edit (onEndEdit).</summary>
    public static bool Type(string pathAndText)
    {
        for (int i = pathAndText.IndexOf(' '); i > 0; i = pathAndText.IndexOf(' ', i + 1))
            if (Find(pathAndText.Substring(0, i))?.GetComponent<InputField>() != null)
                return Type(pathAndText.Substring(0, i), pathAndText.Substring(i + 1));
        return Type(pathAndText, "");
    }

    public static bool Type(string path, string text)
    {
        InputField f = Find(path)?.GetComponent<InputField>();
        if (f == null || !f.IsInteractable()) { Error("no input field " + path); return false; }
        f.text = text;
        f.onEndEdit.Invoke(f.text);
        return true;
    }

    public static bool Slide(string path, float value)
    {
        Slider s = Find(path)?.GetComponent<Slider>();
        if (s == null || !s.IsInteractable()) { Error("no slider " + path); return false; }
        s.value = value;
        return true;
    }

    /// <summary>Mouse down at one point, a frame, mouse up at the other (the caller runs the next frame).</summary>
    public static void Drag(float x1, float y1, float x2, float y2)
    {
        Engine.MouseDown(new Vector3(x1, y1, 0));
        Engine.Frame();
        Engine.MouseUp(new Vector3(x2, y2, 0));
    }

    // ---------------- lookup ----------------
    public static GameObject Find(string path)
    {
        if (string.IsNullOrWhiteSpace(path)) return null;
        GameObject cur = null;
        foreach (string part in path.Trim().Trim('/').Split('/'))
        {
            string name = part;
            int index = 0;
            int b = part.LastIndexOf('[');
            if (part.EndsWith("]") && b > 0 && int.TryParse(part.Substring(b + 1, part.Length - b - 2), out int i)) { name = part.Substring(0, b); index = i; }
            List<GameObject> same = Children(cur).FindAll(g => g.name == name);
            if (index < 0 || index >= same.Count) return null;
            cur = same[index];
        }
        return cur;
    }

    /// <summary>The active children of go (or the active roots when go is null), in order.</summary>
    public static List<GameObject> Children(GameObject go)
    {
        var list = new List<GameObject>();
        if (go == null) { foreach (GameObject r in Engine.Roots()) if (r.activeSelf) list.Add(r); return list; }
        foreach (Transform t in go.transform) if (t.gameObject != null && t.gameObject.activeSelf) list.Add(t.gameObject);
        return list;
    }

    /// <summary>The path of go in the Name[i] form (the index only where active siblings share the name).</summary>
    public static string PathOf(GameObject go)
    {
        string path = "";
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            List<GameObject> same = Children(t.parent != null ? t.parent.gameObject : null).FindAll(g => g.name == t.name);
            string part = same.Count > 1 ? t.name + "[" + same.IndexOf(t.gameObject) + "]" : t.name;
            path = path.Length == 0 ? part : part + "/" + path;
        }
        return path;
    }

    /// <summary>One line per active object under path (all roots when null): path and what is seen.</summary>
    public static List<string> Look(string path = null)
    {
        var lines = new List<string>();
        if (path == null)
        {
            foreach (GameObject r in Children(null)) LookTree(r, lines);
            return lines;
        }
        GameObject go = Find(path);
        if (go == null) lines.Add("error: no object " + path);
        else LookTree(go, lines);
        return lines;
    }

    static void LookTree(GameObject go, List<string> lines)
    {
        string seen = Describe(go);
        lines.Add(seen.Length == 0 ? PathOf(go) : PathOf(go) + "  " + seen);
        foreach (GameObject c in Children(go)) LookTree(c, lines);
    }

    /// <summary>What a person sees of go itself: text="..", sprite=name, button, toggle=on|off, slider=v, input="..".</summary>
    public static string Describe(GameObject go)
    {
        var parts = new List<string>();
        foreach (Component c in go.GetComponents<Component>())
        {
            switch (c)
            {
                case Text t when t.enabled: parts.Add("text=" + Quote(t.text)); break;
                case Image i when i.enabled && i.sprite != null: parts.Add("sprite=" + i.sprite.name); break;
                case Button b: parts.Add(b.IsInteractable() ? "button" : "button(off)"); break;
                case Toggle g: parts.Add("toggle=" + (g.isOn ? "on" : "off")); break;
                case Slider s: parts.Add("slider=" + s.value.ToString("0.###", CultureInfo.InvariantCulture)); break;
                case InputField f: parts.Add("input=" + Quote(f.text)); break;
            }
        }
        return string.Join("  ", parts);
    }

    static string Quote(string s) => "\"" + (s ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n") + "\"";
}
