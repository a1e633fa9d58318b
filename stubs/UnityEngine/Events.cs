// Stand-in for UnityEngine.Events (Unity is not on this machine): UnityAction, UnityEvent and
// UnityEvent<T0>. Listeners added at run time (AddListener) are not copied by Instantiate, as in
// Unity. AddPersistentListener (not Unity API) plays the part of a listener saved in a scene or
// prefab: it is copied by Instantiate (target and Object argument remapped into the copy).
// Persistent listeners run first, then run-time ones.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    internal sealed class PersistentCall
    {
        public Object target;
        public string method;
        public object arg;
    }

    public abstract class UnityEventBase
    {
        internal readonly List<PersistentCall> persistent = new List<PersistentCall>();

        /// <summary>Stand-in only: a listener as saved in a scene/prefab. With arg null a one-parameter
        /// method receives the event's own value (Unity's "dynamic" call).</summary>
        public void AddPersistentListener(Object target, string methodName, object arg = null) =>
            persistent.Add(new PersistentCall { target = target, method = methodName, arg = arg });

        protected void InvokePersistent(params object[] values)
        {
            foreach (PersistentCall pc in persistent.ToArray())
            {
                if (pc.target == null) continue;
                object[] args;
                MethodInfo m = Pick(pc, values, out args);
                if (m == null)
                {
                    Debug.LogError("UnityEvent: no public method " + pc.method + " on " + pc.target.GetType().Name);
                    continue;
                }
                try { m.Invoke(pc.target, args); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw(); }
            }
        }

        /// <summary>With a fixed argument: a one-parameter method; without: one taking the event's values, else none.</summary>
        static MethodInfo Pick(PersistentCall pc, object[] values, out object[] args)
        {
            args = null;
            MethodInfo none = null;
            object[] given = pc.arg != null ? new[] { pc.arg } : values;
            foreach (MethodInfo m in pc.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
            {
                if (m.Name != pc.method) continue;
                var ps = m.GetParameters();
                if (ps.Length == 0) { none = m; continue; }
                if (ps.Length != given.Length) continue;
                var conv = new object[ps.Length];
                bool ok = true;
                for (int i = 0; i < ps.Length && ok; i++) ok = TryConvert(given[i], ps[i].ParameterType, out conv[i]);
                if (ok) { args = conv; return m; }
            }
            return none;
        }

        static bool TryConvert(object a, Type t, out object result)
        {
            result = a;
            if (a == null) return !t.IsValueType;
            if (t.IsInstanceOfType(a)) return true;
            if (a is GameObject go && typeof(Component).IsAssignableFrom(t)) { result = go.GetComponent(t); return result != null; }
            try
            {
                result = t.IsEnum ? Enum.ToObject(t, Convert.ToInt64(a, CultureInfo.InvariantCulture)) : Convert.ChangeType(a, t, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception) { return false; }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke()
        {
            InvokePersistent();
            foreach (UnityAction a in calls.ToArray()) a();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
        }
    }

    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void Invoke(T0 arg0, T1 arg1)
        {
            InvokePersistent(arg0, arg1);
        }
    }
}
