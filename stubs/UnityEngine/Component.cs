// Stand-in for UnityEngine's Component, Behaviour, Transform and RectTransform (Unity is not on
// this machine). Every Transform is a RectTransform here (size only, centred pivot); world
// position adds local positions (scaled by the parents' scale) up the tree; there is no rotation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;
        internal bool awoken, live, started;

        public GameObject gameObject => owner;
        public Transform transform => owner?.transform;
        public override string name { get { return owner != null ? owner.name : base.name; } set { if (owner != null) owner.name = value; else base.name = value; } }

        public T GetComponent<T>() => owner.GetComponent<T>();
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();
        public void SendMessage(string methodName) => owner.SendMessage(methodName);

        // Hooks for stand-in components (not Unity API).
        internal virtual void EngineEnable() { }
        internal virtual void EngineDisable() { }
        internal virtual void EngineTick() { }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (owner == null || !owner.activeInHierarchy || !awoken) return;
                if (value) Engine.EnableComponent(this); else Engine.DisableComponent(this);
            }
        }
        public bool isActiveAndEnabled => m_Enabled && owner != null && owner.activeInHierarchy;
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        [SerializeField] Vector3 m_LocalPosition;
        [SerializeField] Vector3 m_LocalScale = Vector3.one;

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

        public Vector3 lossyScale => parentT == null ? m_LocalScale : Vector3.Scale(parentT.lossyScale, m_LocalScale);
        public Vector3 position
        {
            get { return parentT == null ? m_LocalPosition : parentT.position + Vector3.Scale(parentT.lossyScale, m_LocalPosition); }
            set
            {
                if (parentT == null) { m_LocalPosition = value; return; }
                Vector3 s = parentT.lossyScale, d = value - parentT.position;
                m_LocalPosition = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
            }
        }
        static float Div(float a, float b) => b == 0f ? a : a / b;

        public Transform parent { get { return parentT; } set { SetParent(value, true); } }
        public Transform root { get { Transform t = this; while (t.parentT != null) t = t.parentT; return t; } }
        /// <summary>
        /// Enumeration walks a copy of the child list taken when the loop starts, so children added
        /// or moved during the loop do not change it, while Unity's enumerator reads the live
        /// children by index.
        /// </summary>
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
        public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.parentT) if (t == p) return true; return false; }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p != null && p.IsChildOf(this)) { Debug.LogError("SetParent: a transform cannot be its own ancestor"); return; }
            GameObject go = gameObject;
            bool was = go.activeInHierarchy;
            Vector3 worldPos = position, worldScale = lossyScale;
            if (parentT != null) parentT.children.Remove(this); else Engine.RemoveRoot(go);
            parentT = p;
            if (p != null) p.children.Add(this); else if (!go.isAsset) Engine.AddRoot(go);
            if (worldPositionStays)
            {
                position = worldPos;
                if (p != null) { Vector3 s = p.lossyScale; m_LocalScale = new Vector3(Div(worldScale.x, s.x), Div(worldScale.y, s.y), Div(worldScale.z, s.z)); }
                else m_LocalScale = worldScale;
            }
            bool now = go.activeInHierarchy;
            if (!was && now) Engine.Activate(go);
            else if (was && !now) Engine.Deactivate(go);
        }

        /// <summary>Direct children by name (inactive too); "a/b" walks a path.</summary>
        public Transform Find(string n)
        {
            Transform cur = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in cur.children)
                    if (!c.gameObject.destroyed && c.name == part) { next = c; break; }
                if (next == null) return null;
                cur = next;
            }
            return cur;
        }

        List<Transform> Siblings => parentT != null ? parentT.children : null;
        public int GetSiblingIndex() { var s = Siblings; return s != null ? s.IndexOf(this) : Engine.RootIndex(gameObject); }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public void SetSiblingIndex(int index)
        {
            var s = Siblings;
            if (s == null) { Engine.MoveRoot(gameObject, index); return; }
            s.Remove(this);
            s.Insert(Math.Max(0, Math.Min(index, s.Count)), this);
        }
    }

    public class RectTransform : Transform
    {
        [SerializeField] Vector2 m_SizeDelta;
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
    }
}
