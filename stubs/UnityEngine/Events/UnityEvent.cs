// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvent with runtime and persistent listeners.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    public enum PersistentListenerMode { EventDefined, Void, Object, Int, Float, String, Bool }

    // One listener wired in a scene or prefab; the Instantiate copier re-points target and objectArgument.
    [Serializable]
    public class PersistentCall
    {
        [SerializeField] internal Object target;
        [SerializeField] internal string methodName;
        [SerializeField] internal PersistentListenerMode mode;
        [SerializeField] internal Object objectArgument;
        [SerializeField] internal string objectArgumentType;
        [SerializeField] internal int intArgument;
        [SerializeField] internal float floatArgument;
        [SerializeField] internal string stringArgument;
        [SerializeField] internal bool boolArgument;

        internal void Invoke(Type[] eventTypes, object[] args)
        {
            if (target == null || string.IsNullOrEmpty(methodName)) return;
            Type[] types; object[] values;
            switch (mode)
            {
                case PersistentListenerMode.EventDefined: types = eventTypes; values = args; break;
                case PersistentListenerMode.Void: types = Type.EmptyTypes; values = new object[0]; break;
                case PersistentListenerMode.Object: types = new[] { Type.GetType(objectArgumentType) ?? typeof(Object) }; values = new object[] { objectArgument == null ? null : objectArgument }; break;
                case PersistentListenerMode.Int: types = new[] { typeof(int) }; values = new object[] { intArgument }; break;
                case PersistentListenerMode.Float: types = new[] { typeof(float) }; values = new object[] { floatArgument }; break;
                case PersistentListenerMode.String: types = new[] { typeof(string) }; values = new object[] { stringArgument }; break;
                default: types = new[] { typeof(bool) }; values = new object[] { boolArgument }; break;
            }
            MethodInfo m = null;
            for (var t = target.GetType(); t != null && m == null; t = t.BaseType)
                m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, types, null);
            if (m == null) { Debug.LogError("Persistent listener " + target.GetType().Name + "." + methodName + " not found"); return; }
            m.Invoke(target, values);
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] List<Delegate> m_Calls;

        internal List<Delegate> Calls => m_Calls ?? (m_Calls = new List<Delegate>());
        internal abstract Type[] ArgumentTypes { get; }

        public int GetPersistentEventCount() => m_PersistentCalls == null ? 0 : m_PersistentCalls.Count;
        public void RemoveAllListeners() => Calls.Clear();
        protected void AddCall(Delegate d) { if (d != null) Calls.Add(d); }
        /// <summary>
        /// Only the last matching registration is removed. Unity's RemoveListener removes every
        /// runtime listener with the same target and method.
        /// </summary>
        protected void RemoveCall(Delegate d) { int i = Calls.LastIndexOf(d); if (i >= 0) Calls.RemoveAt(i); }

        // Persistent calls first, then runtime listeners; each call guarded so the others still run.
        protected void InvokeAll(object[] args, Action<Delegate> direct)
        {
            if (m_PersistentCalls != null)
                foreach (var pc in m_PersistentCalls.ToArray())
                    Guard(() => pc.Invoke(ArgumentTypes, args));
            foreach (var d in Calls.ToArray())
                Guard(() => direct(d));
        }

        /// <summary>
        /// Unity lets a listener's exception propagate out of Invoke and skips the listeners after
        /// it. Here the exception is only logged, and a reflection wrapper is unwrapped so the log
        /// shows the listener's own exception.
        /// </summary>
        static void Guard(Action a)
        {
            try { a(); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        internal override Type[] ArgumentTypes => Type.EmptyTypes;
        public void AddListener(UnityAction call) => AddCall(call);
        public void RemoveListener(UnityAction call) => RemoveCall(call);
        public void Invoke() => InvokeAll(new object[0], d => ((UnityAction)d)());
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        internal override Type[] ArgumentTypes => new[] { typeof(T0) };
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);
        public void Invoke(T0 arg0) => InvokeAll(new object[] { arg0 }, d => ((UnityAction<T0>)d)(arg0));
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        internal override Type[] ArgumentTypes => new[] { typeof(T0), typeof(T1) };
        public void AddListener(UnityAction<T0, T1> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0, T1> call) => RemoveCall(call);
        public void Invoke(T0 arg0, T1 arg1) => InvokeAll(new object[] { arg0, arg1 }, d => ((UnityAction<T0, T1>)d)(arg0, arg1));
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        internal override Type[] ArgumentTypes => new[] { typeof(T0), typeof(T1), typeof(T2) };
        public void AddListener(UnityAction<T0, T1, T2> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0, T1, T2> call) => RemoveCall(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) => InvokeAll(new object[] { arg0, arg1, arg2 }, d => ((UnityAction<T0, T1, T2>)d)(arg0, arg1, arg2));
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        internal override Type[] ArgumentTypes => new[] { typeof(T0), typeof(T1), typeof(T2), typeof(T3) };
        public void AddListener(UnityAction<T0, T1, T2, T3> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0, T1, T2, T3> call) => RemoveCall(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3) => InvokeAll(new object[] { arg0, arg1, arg2, arg3 }, d => ((UnityAction<T0, T1, T2, T3>)d)(arg0, arg1, arg2, arg3));
    }
}
