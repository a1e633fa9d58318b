// Stand-in for Unity's Instantiate (Unity is not on this machine): a deep copy of the object tree.
// Each component's serialized fields (public ones and [SerializeField] private ones, up its class
// chain) are copied as Unity serializes them: Object references into the copied tree point at the
// copies, other references stay; arrays/lists and [Serializable] classes are copied element by
// element; persistent event listeners are copied (remapped), run-time ones are not.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Transform parent, bool worldStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            // Only a GameObject is copied in this stub. Unity also takes a component, copies that
            // component's whole GameObject and returns the matching component of the copy.
            GameObject src = original as GameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);

            GameObject root;
            Engine.BeginBuild();
            try
            {
                var pairs = new List<Component>();
                root = CopyTree(src, map, pairs);
                foreach (Component c in pairs) CopyFields(c, (Component)map[c], map, 0);
                root.name = src.name + "(Clone)";
                if (parent != null)
                {
                    root.transform.parentT = parent;
                    parent.children.Add(root.transform);
                    if (worldStays)
                    {
                        Vector3 s = parent.lossyScale, w = src.transform.lossyScale;
                        root.transform.position = src.transform.position;
                        root.transform.localScale = new Vector3(Div(w.x, s.x), Div(w.y, s.y), Div(w.z, s.z));
                    }
                }
                else Engine.AddRoot(root);
            }
            finally { Engine.EndBuild(); }
            Engine.Activate(root);
            return root;
        }

        static float Div(float a, float b) => b == 0f ? a : a / b;

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<Component> pairs)
        {
            var go = new GameObject(src.name, true);
            go.isAsset = false;
            go.activeSelfFlag = src.activeSelfFlag;
            map[src] = go;
            map[src.transform] = go.transform;
            pairs.Add(src.transform);
            foreach (Component c in src.components)
            {
                if (c.destroyed || c is Transform) continue;
                Component d = Engine.AddComponentInternal(go, c.GetType());
                map[c] = d;
                pairs.Add(c);
            }
            foreach (Transform t in src.transform.children)
            {
                if (t.gameObject.destroyed) continue;
                GameObject child = CopyTree(t.gameObject, map, pairs);
                child.transform.parentT = go.transform;
                go.transform.children.Add(child.transform);
            }
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            for (Type t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (!Serialized(f)) continue;
                    if (CopyValue(f.GetValue(src), f.FieldType, map, depth, out object v)) f.SetValue(dst, v);
                }
            }
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        /// <summary>False when Unity would not serialize a value of this type (the copy keeps its own).</summary>
        static bool CopyValue(object value, Type type, Dictionary<object, object> map, int depth, out object result)
        {
            result = value;
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (value != null && map.TryGetValue(value, out object m)) result = m;
                return true;
            }
            if (type.IsValueType) return true;
            if (depth > 8 || typeof(Delegate).IsAssignableFrom(type) || typeof(IDictionary).IsAssignableFrom(type)) return false;
            if (typeof(UnityEventBase).IsAssignableFrom(type))
            {
                if (value == null) return true;
                var ev = (UnityEventBase)Activator.CreateInstance(value.GetType(), true);
                foreach (PersistentCall pc in ((UnityEventBase)value).persistent)
                    ev.persistent.Add(new PersistentCall { target = (Object)Remap(pc.target, map), method = pc.method, arg = Remap(pc.arg, map) });
                result = ev;
                return true;
            }
            if (type.IsArray)
            {
                Type e = type.GetElementType();
                if (type.GetArrayRank() != 1 || e.IsArray || IsList(e)) return false;
                if (value == null) return true;
                var src = (Array)value;
                var arr = Array.CreateInstance(e, src.Length);
                for (int i = 0; i < src.Length; i++)
                    if (CopyValue(src.GetValue(i), e, map, depth + 1, out object v)) arr.SetValue(v, i);
                result = arr;
                return true;
            }
            if (IsList(type))
            {
                Type e = type.GetGenericArguments()[0];
                if (e.IsArray || IsList(e)) return false;
                if (value == null) return true;
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                    list.Add(CopyValue(item, e, map, depth + 1, out object v) ? v : null);
                result = list;
                return true;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !type.IsAbstract && (type.Namespace == null || !type.Namespace.StartsWith("System")))
            {
                if (value == null) return true;
                // The copy takes the value's own run-time type and a null stays null. Unity's
                // serializer (without SerializeReference) stores such a field as its declared
                // type, so a derived instance comes back as the base type, and a null comes back
                // as a new default instance.
                object copy = Activator.CreateInstance(value.GetType(), true);
                CopyFields(value, copy, map, depth + 1);
                result = copy;
                return true;
            }
            return false;
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        static object Remap(object o, Dictionary<object, object> map) => o != null && map.TryGetValue(o, out object m) ? m : o;
    }
}
