// Stand-in for UnityEngine.GameObject (Unity is not on this machine): a named node holding
// components, with activation, component lookup, AddComponent, SendMessage and Find.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool isAsset;      // a Resources prefab: never in the scene, never awake
        internal bool keepOnLoad;   // DontDestroyOnLoad (roots only)

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            // Every object gets a RectTransform as its first component here, where a new
            // GameObject in Unity gets a plain Transform.
            Engine.AddComponentInternal(this, typeof(RectTransform));
            if (!asset) Engine.AddRoot(this);
        }

        public GameObject gameObject => this;
        public Transform transform => (Transform)components[0];

        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (!t.gameObject.activeSelfFlag) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            bool now = activeInHierarchy;
            if (!was && now) Engine.Activate(this);
            else if (was && !now) Engine.Deactivate(this);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            Component c = Engine.AddComponentInternal(this, type);
            if (c != null && activeInHierarchy) Engine.ActivateComponent(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() => CollectT<T>(Collect(typeof(T), false, true, false));

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            var l = Collect(type, true, includeInactive, true);
            return l.Count > 0 ? l[0] : null;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => CollectT<T>(Collect(typeof(T), true, includeInactive, false));

        static T[] CollectT<T>(List<Component> l)
        {
            var r = new T[l.Count];
            for (int i = 0; i < l.Count; i++) r[i] = (T)(object)l[i];
            return r;
        }

        List<Component> Collect(Type type, bool children, bool includeInactive, bool firstOnly)
        {
            var result = new List<Component>();
            Walk(this, type, children, includeInactive, firstOnly, result);
            return result;
        }

        static void Walk(GameObject go, Type type, bool children, bool includeInactive, bool firstOnly, List<Component> result)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.components)
            {
                if (c.destroyed || !type.IsInstanceOfType(c)) continue;
                result.Add(c);
                if (firstOnly) return;
            }
            if (!children) return;
            foreach (Transform child in go.transform.children.ToArray())
            {
                Walk(child.gameObject, type, true, includeInactive, firstOnly, result);
                if (firstOnly && result.Count > 0) return;
            }
        }

        // ---- messages ----
        public void SendMessage(string methodName) => SendMessage(methodName, null);
        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (c.destroyed || !(c is MonoBehaviour)) continue;
                MethodInfo m = Engine.FindMethod(c.GetType(), methodName, value);
                if (m == null) continue;
                received = true;
                object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
                Engine.Call(c, m, args);
            }
            if (!received)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // ---- find ----
        /// <summary>Active objects only; a name with '/' is a path from a root (or anywhere below a root).</summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject root in Engine.Roots())
            {
                GameObject hit = FindIn(root, parts, rooted);
                if (hit != null) return hit;
            }
            return null;
        }

        static GameObject FindIn(GameObject go, string[] parts, bool rootOnly)
        {
            if (!go.activeSelfFlag) return null;
            if (go.name == parts[0])
            {
                GameObject cur = go;
                for (int i = 1; i < parts.Length && cur != null; i++)
                {
                    Transform next = null;
                    foreach (Transform ch in cur.transform.children)
                        if (ch.gameObject.activeSelfFlag && !ch.gameObject.destroyed && ch.name == parts[i]) { next = ch; break; }
                    cur = next?.gameObject;
                }
                if (cur != null) return cur;
            }
            if (rootOnly) return null;
            foreach (Transform ch in go.transform.children.ToArray())
            {
                GameObject hit = FindIn(ch.gameObject, parts, false);
                if (hit != null) return hit;
            }
            return null;
        }
    }
}
