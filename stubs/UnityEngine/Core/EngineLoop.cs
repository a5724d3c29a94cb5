// Stand-in for Unity's player loop: lifecycle calls, coroutines, Invoke, deferred Destroy, the main-thread
// SynchronizationContext and the program's frame loop fed by text commands.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<Transform> s_Roots = new List<Transform>();
        static readonly List<Component> s_Live = new List<Component>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<Type, Life> s_Life = new Dictionary<Type, Life>();
        static MainThreadContext s_Context;

        public static bool QuitRequested { get; internal set; }
        public static event Action FrameEnded;
        public static IEnumerable<GameObject> RootObjects => s_Roots.Select(t => t.m_GameObject).ToArray();

        sealed class Life
        {
            /// <summary>
            /// Only these eight messages are ever delivered in this stub; Unity also sends
            /// FixedUpdate, OnGUI, physics, trigger, collision and many other messages, none of
            /// which run here.
            /// </summary>
            public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, OnApplicationQuit;
            public bool PerFrame => Start != null || Update != null || LateUpdate != null || OnApplicationQuit != null;
        }

        sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Name;
            public float Due, Rate;
            public bool Dead;
        }

        static bool IsEngineBase(Type t) => t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(object);

        // The most derived declaration of an instance method with that name and parameter count.
        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == paramCount) return m;
            return null;
        }

        static Life LifeOf(Type t)
        {
            if (s_Life.TryGetValue(t, out var l)) return l;
            l = new Life
            {
                Awake = FindMethod(t, "Awake", 0), OnEnable = FindMethod(t, "OnEnable", 0), Start = FindMethod(t, "Start", 0),
                Update = FindMethod(t, "Update", 0), LateUpdate = FindMethod(t, "LateUpdate", 0), OnDisable = FindMethod(t, "OnDisable", 0),
                OnDestroy = FindMethod(t, "OnDestroy", 0), OnApplicationQuit = FindMethod(t, "OnApplicationQuit", 0),
            };
            return s_Life[t] = l;
        }

        static void Call(Component c, MethodInfo m)
        {
            if (m == null) return;
            try
            {
                // Any message called here that returns an IEnumerator on a MonoBehaviour, Awake,
                // OnEnable and Update included, is run as a coroutine, whereas Unity does that
                // only for Start and a few event messages.
                if (m.Invoke(c, null) is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine, null);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void Register(Component c)
        {
            if (!(c is Transform) && LifeOf(c.GetType()).PerFrame) s_Live.Add(c);
        }

        // Brings one component's Awake/OnEnable/OnDisable state in line with its object's activity and its enabled flag.
        internal static void Refresh(Component c)
        {
            GameObject go = c.m_GameObject;
            if (go == null || c.m_Destroyed || c is Transform) return;
            Life life = LifeOf(c.GetType());
            bool active = go.activeInHierarchy;
            if (active && !c.m_Awoken)
            {
                c.m_Awoken = true;
                Call(c, life.Awake);
                if (c.m_Destroyed) return;
                active = go.activeInHierarchy;
            }
            bool want = active && c.m_Awoken && c.IsEnabled;
            if (want && !c.m_EnabledState) { c.m_EnabledState = true; Call(c, life.OnEnable); }
            else if (!want && c.m_EnabledState) { c.m_EnabledState = false; Call(c, life.OnDisable); }
            if (!go.activeInHierarchy && c is MonoBehaviour mb) StopCoroutines(mb, _ => true);
        }

        internal static void RefreshTree(GameObject go)
        {
            if (go.m_Destroyed) return;
            foreach (var c in go.m_Components.ToArray()) Refresh(c);
            foreach (var t in go.m_Transform.m_Children.ToArray()) RefreshTree(t.m_GameObject);
        }

        public static void InstallSynchronizationContext()
        {
            if (s_Context == null) s_Context = new MainThreadContext();
            s_Context.m_ThreadId = Thread.CurrentThread.ManagedThreadId;
            if (SynchronizationContext.Current != s_Context) SynchronizationContext.SetSynchronizationContext(s_Context);
        }

        /// <summary>
        /// Runs one frame only when called, with the caller's deltaTime, whereas Unity's player
        /// loop runs frames by itself; the order is posted continuations, Start, Update,
        /// coroutines, Invokes, LateUpdate, due destroys, end-of-frame coroutines and then
        /// FrameEnded handlers, with no FixedUpdate, physics or rendering step.
        /// </summary>
        public static void Step(float deltaTime = 1f / 60f)
        {
            if (s_Context == null || SynchronizationContext.Current != s_Context) InstallSynchronizationContext();
            Time.Advance(deltaTime);
            s_Live.RemoveAll(c => c.m_Destroyed);
            s_Context.Drain();
            for (int i = 0; i < s_Live.Count; i++)
            {
                var c = s_Live[i];
                if (c.m_EnabledState && !c.m_Started && !c.m_Destroyed) { c.m_Started = true; Call(c, LifeOf(c.GetType()).Start); }
            }
            int n = s_Live.Count;
            for (int i = 0; i < n; i++)
            {
                var c = s_Live[i];
                if (c.m_Started && c.m_EnabledState && !c.m_Destroyed) Call(c, LifeOf(c.GetType()).Update);
            }
            RunCoroutines(false);
            RunInvokes();
            for (int i = 0; i < s_Live.Count; i++)
            {
                var c = s_Live[i];
                if (c.m_Started && c.m_EnabledState && !c.m_Destroyed) Call(c, LifeOf(c.GetType()).LateUpdate);
            }
            // As Unity: destruction after the update loop, before the end of the frame.
            ProcessDestroyQueue();
            RunCoroutines(true);
            if (FrameEnded != null)
                foreach (Action a in FrameEnded.GetInvocationList())
                    try { a(); } catch (Exception e) { Debug.LogException(e); }
        }

        public static bool StepUntil(Func<bool> condition, float timeoutSeconds = 10)
        {
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.Elapsed.TotalSeconds >= timeoutSeconds) return false;
                Step();
                Thread.Sleep(2);
            }
            return true;
        }

        public static void Run(TextReader commands, Func<string, bool> execute)
        {
            InstallSynchronizationContext();
            var lines = new ConcurrentQueue<string>();
            var ended = new ManualResetEventSlim(false);
            var reader = new Thread(() =>
            {
                try { string l; while ((l = commands.ReadLine()) != null) lines.Enqueue(l); }
                catch (Exception e) when (!(e is ThreadAbortException)) { Debug.LogException(e); }
                ended.Set();
            }) { IsBackground = true, Name = "commands" };
            reader.Start();
            var clock = Stopwatch.StartNew();
            double last = 0;
            while (true)
            {
                double now = clock.Elapsed.TotalSeconds;
                Step((float)Math.Min(Math.Max(now - last, 0.001), 1.0 / 3));
                last = now;
                if (QuitRequested) break;
                bool eof = ended.IsSet;
                if (lines.TryDequeue(out string line))
                {
                    bool goOn;
                    try { goOn = execute(line); } catch (Exception e) { Debug.LogException(e); goOn = true; }
                    if (!goOn || QuitRequested) break;
                }
                else if (eof) { Step(); break; }
                int wait = (int)((now + 1.0 / 60 - clock.Elapsed.TotalSeconds) * 1000);
                if (wait > 0) Thread.Sleep(wait);
            }
            foreach (var c in s_Live.ToArray())
                if (!c.m_Destroyed && c.m_Awoken && c.m_GameObject.activeInHierarchy) Call(c, LifeOf(c.GetType()).OnApplicationQuit);
            foreach (var t in s_Roots.ToArray()) DestroyNow(t.m_GameObject);
        }

        public static void Reset()
        {
            foreach (var t in s_Roots.ToArray()) DestroyNow(t.m_GameObject);
            s_Roots.Clear();
            s_Live.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_DestroyQueue.Clear();
            // A fresh context: continuations of work started before the reset never run in the new world.
            s_Context?.Clear();
            s_Context = null;
            InstallSynchronizationContext();
            PlayerPrefs.ClearCache();
            Time.Reset();
            QuitRequested = false;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
            co.m_Stack.Push(routine);
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                IEnumerator e = co.m_Stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); Finish(co); return; }
                if (co.m_Done) return;
                if (!more)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object y = e.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { co.m_Stack.Push(nested); continue; }
                co.m_Wait = y;
                co.m_WaitFrame = Time.frameCount;
                if (y is WaitForSeconds w) co.m_ResumeAt = Time.time + w.m_Seconds;
                return;
            }
        }

        static void Finish(Coroutine co) { co.m_Done = true; co.m_Stack.Clear(); co.m_Wait = null; }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object y = co.m_Wait;
            if (y is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || Time.frameCount <= co.m_WaitFrame) return false;
            try
            {
                if (y is WaitForSeconds) return Time.time >= co.m_ResumeAt;
                if (y is CustomYieldInstruction c) return !c.keepWaiting;
                if (y is YieldInstruction yi) return !yi.KeepWaiting;
            }
            catch (Exception e) { Debug.LogException(e); }
            return true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in s_Coroutines.ToArray())
                if (!co.m_Done && Ready(co, endOfFrame)) Advance(co);
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var co in s_Coroutines)
                if (ReferenceEquals(co.m_Owner, owner) && !co.m_Done && which(co)) Finish(co);
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float rate)
        {
            if (rate >= 0f && rate <= 0.00001f) { Debug.LogError("Invoke repeat rate has to be larger than 0.00001F"); return; }
            s_Invokes.Add(new InvokeEntry { Owner = owner, Name = name, Due = Time.time + time, Rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string name)
        {
            foreach (var e in s_Invokes) if (ReferenceEquals(e.Owner, owner) && (name == null || e.Name == name)) e.Dead = true;
        }

        internal static bool IsInvoking(MonoBehaviour owner, string name) =>
            s_Invokes.Any(e => !e.Dead && ReferenceEquals(e.Owner, owner) && (name == null || e.Name == name));

        static void RunInvokes()
        {
            foreach (var e in s_Invokes.ToArray())
            {
                if (e.Dead || Time.time < e.Due) continue;
                if (!e.Owner) { e.Dead = true; continue; }
                if (e.Rate < 0f) e.Dead = true; else e.Due += e.Rate;
                MethodInfo m = FindMethod(e.Owner.GetType(), e.Name, 0);
                if (m == null) Debug.LogError($"Trying to Invoke method: {e.Owner.GetType().Name}.{e.Name} couldn't be called.");
                else Call(e.Owner, m);
            }
            s_Invokes.RemoveAll(e => e.Dead);
        }

        // ---- Destroy ----

        internal static void QueueDestroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed || obj.m_DestroyQueued) return;
            if (obj is Transform) { DestroyNow(obj); return; }
            obj.m_DestroyQueued = t <= 0f;
            s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void ProcessDestroyQueue()
        {
            for (int pass = 0; pass < 8; pass++)
            {
                var due = s_DestroyQueue.Where(kv => kv.Value <= Time.time).ToList();
                if (due.Count == 0) return;
                s_DestroyQueue.RemoveAll(kv => kv.Value <= Time.time);
                foreach (var kv in due) DestroyNow(kv.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
            if (obj is Transform t)
            {
                Debug.LogError($"Can't destroy Transform component of '{t.name}'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                return;
            }
            if (obj is GameObject go)
            {
                var comps = new List<Component>();
                CollectTree(go, comps);
                foreach (var c in comps)
                    if (c.m_EnabledState && !c.m_Destroyed) { c.m_EnabledState = false; Call(c, LifeOf(c.GetType()).OnDisable); }
                foreach (var c in comps)
                    if (c.m_Awoken && !c.m_Destroyed && !(c is Transform)) Call(c, LifeOf(c.GetType()).OnDestroy);
                if (go.m_Destroyed) return;
                go.m_Transform.Siblings.Remove(go.m_Transform);
                MarkTree(go);
            }
            else if (obj is Component c)
            {
                if (c.m_EnabledState) { c.m_EnabledState = false; Call(c, LifeOf(c.GetType()).OnDisable); }
                if (c.m_Awoken && !c.m_Destroyed) Call(c, LifeOf(c.GetType()).OnDestroy);
                c.m_GameObject?.m_Components.Remove(c);
                MarkComponent(c);
            }
            else obj.m_Destroyed = true;
        }

        static void CollectTree(GameObject go, List<Component> into)
        {
            into.AddRange(go.m_Components);
            foreach (var t in go.m_Transform.m_Children) CollectTree(t.m_GameObject, into);
        }

        static void MarkTree(GameObject go)
        {
            go.m_Destroyed = true;
            foreach (var c in go.m_Components) MarkComponent(c);
            foreach (var t in go.m_Transform.m_Children.ToArray()) MarkTree(t.m_GameObject);
        }

        static void MarkComponent(Component c)
        {
            c.m_Destroyed = true;
            if (c is MonoBehaviour mb) { StopCoroutines(mb, _ => true); CancelInvoke(mb, null); }
        }

        sealed class MainThreadContext : SynchronizationContext
        {
            readonly ConcurrentQueue<Action> m_Queue = new ConcurrentQueue<Action>();
            internal int m_ThreadId;

            public override void Post(SendOrPostCallback d, object state) => m_Queue.Enqueue(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (Thread.CurrentThread.ManagedThreadId == m_ThreadId) { d(state); return; }
                Exception error = null;
                using (var done = new ManualResetEventSlim(false))
                {
                    m_Queue.Enqueue(() => { try { d(state); } catch (Exception e) { error = e; } finally { done.Set(); } });
                    done.Wait();
                }
                if (error != null) throw new TargetInvocationException(error);
            }

            public override SynchronizationContext CreateCopy() => this;

            internal void Drain()
            {
                for (int n = m_Queue.Count; n > 0 && m_Queue.TryDequeue(out Action a); n--)
                    try { a(); } catch (Exception e) { Debug.LogException(e); }
            }

            internal void Clear() { while (m_Queue.TryDequeue(out _)) { } }
        }
    }
}
