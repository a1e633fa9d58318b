// Stand-in for UnityEngine.EventSystems (Unity is not on this machine): EventSystem.current and
// RaycastAll, which hits every active object whose rectangle (world position, RectTransform size
// times scale, centred pivot) holds the pointer, topmost (last drawn) first.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        static EventSystem current_;
        static EventSystem detached;

        /// <summary>The enabled EventSystem of the scene; never null here (a detached one stands in).</summary>
        public static EventSystem current
        {
            get
            {
                if (current_ != null) return current_;
                return detached ?? (detached = new EventSystem());
            }
        }

        internal override void EngineEnable() { current_ = this; }
        internal override void EngineDisable() { if ((object)current_ == this) current_ = null; }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            var hits = new List<GameObject>();
            foreach (GameObject root in Engine.Roots()) Walk(root, eventData.position, hits);
            hits.Reverse();
            for (int i = 0; i < hits.Count; i++)
                raycastResults.Add(new RaycastResult { gameObject = hits[i] });
        }

        static void Walk(GameObject go, Vector2 p, List<GameObject> hits)
        {
            if (!go.activeSelf) return;
            var rt = (RectTransform)go.transform;
            Vector3 s = rt.lossyScale, c = rt.position;
            float w = Math.Abs(rt.sizeDelta.x * s.x), h = Math.Abs(rt.sizeDelta.y * s.y);
            if (w > 0 && h > 0 && Math.Abs(p.x - c.x) <= w / 2 && Math.Abs(p.y - c.y) <= h / 2) hits.Add(go);
            foreach (Transform t in rt.children) Walk(t.gameObject, p, hits);
        }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}
