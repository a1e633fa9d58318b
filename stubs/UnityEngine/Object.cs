// Stand-in for UnityEngine.Object and ScriptableObject (Unity is not on this machine): names,
// Unity's null rule (a destroyed object equals null), Instantiate, Destroy, DontDestroyOnLoad and
// FindObjectOfType(s).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int id = System.Threading.Interlocked.Increment(ref nextId);
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value ?? ""; } }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other)
        {
            if (other == null) return IsNull(this);
            return other is Object o && this == o;
        }
        public override int GetHashCode() => id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        // ---- Instantiate ----
        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false);
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Clone(original, parent, worldPositionStays);

        // ---- Destroy ----
        /// <summary>Destroyed at the end of the current frame (the object stays non-null until then).</summary>
        public static void Destroy(Object obj) => Engine.QueueDestroy(obj, 0f);
        public static void Destroy(Object obj, float t) => Engine.QueueDestroy(obj, t);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            // Marks the root of the whole hierarchy, so passing a child keeps its root alive;
            // Unity instead warns and ignores a target that is not a root object.
            go.transform.root.gameObject.keepOnLoad = true;
        }

        // ---- Find ----
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in Engine.LiveSceneObjects(type)) return o;
            return null;
        }
        public static Object[] FindObjectsOfType(Type type) => new List<Object>(Engine.LiveSceneObjects(type)).ToArray();
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }
}
