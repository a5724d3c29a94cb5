// Stand-in for Unity's UnityEngine.GameObject: components, activation, tags and hierarchy lookup.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal Transform m_Transform;
        [NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
        [NonSerialized] internal bool m_ActiveSelf = true;
        [NonSerialized] internal bool m_KeepOnLoad;
        [NonSerialized] string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, true) { }
        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0, true)
        {
            foreach (var t in components) AddComponent(t);
        }

        internal GameObject(string name, bool rect, bool active)
        {
            this.name = name;
            m_ActiveSelf = active;
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            EngineLoop.s_Roots.Add(m_Transform);
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is stored as the layer in this stub; Unity accepts only 0 to 31 and logs an
        /// error for other values.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is stored as a tag in this stub, while Unity rejects a tag that is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get => m_Tag; set => m_Tag = value; }
        /// <summary>
        /// This is a plain string comparison, so an undefined tag simply gives false here; Unity
        /// reports an error for a tag that is not defined.
        /// </summary>
        public bool CompareTag(string tag) => m_Tag == tag;
        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return !m_Destroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            if (was != activeInHierarchy) EngineLoop.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform) || (type == typeof(RectTransform) && m_Transform is RectTransform)) return m_Transform;
            if (type == typeof(RectTransform)) return ((Transform)m_Transform).ReplaceWithRect();
            if (type == null || type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError($"AddComponent asking for invalid type '{type}' on '{name}'");
                return null;
            }
            // No DisallowMultipleComponent check is made here, so a second copy of such a
            // component is added; Unity refuses it and logs an error.
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && GetComponent(req) == null) AddComponent(req);
            Component c;
            try { c = (Component)Activator.CreateInstance(type, true); }
            catch (Exception e) { Debug.LogException(e.InnerException ?? e); return null; }
            Cloner.FillDefaults(c);
            Attach(c);
            EngineLoop.Refresh(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
            EngineLoop.Register(c);
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component[] GetComponents(Type type) => Collect(type, false, 0).ToArray();
        public T[] GetComponents<T>() => Cast<T>(Collect(typeof(T), false, 0));
        public void GetComponents<T>(List<T> results) { results.Clear(); foreach (var c in Collect(typeof(T), false, 0)) results.Add((T)(object)c); }
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => First(Collect(type, includeInactive, 1, true));
        public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => Collect(type, includeInactive, 1).ToArray();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Cast<T>(Collect(typeof(T), includeInactive, 1));
        public Component GetComponentInParent(Type type, bool includeInactive = false) => First(Collect(type, includeInactive, -1, true));
        public T GetComponentInParent<T>(bool includeInactive = false) => (T)(object)GetComponentInParent(typeof(T), includeInactive);
        public Component[] GetComponentsInParent(Type type, bool includeInactive = false) => Collect(type, includeInactive, -1).ToArray();
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => Cast<T>(Collect(typeof(T), includeInactive, -1));

        static Component First(List<Component> l) => l.Count > 0 ? l[0] : null;
        static T[] Cast<T>(List<Component> l) { var a = new T[l.Count]; for (int i = 0; i < a.Length; i++) a[i] = (T)(object)l[i]; return a; }

        // direction 0: this object only; 1: this and its children depth first; -1: this and its parents.
        List<Component> Collect(Type type, bool includeInactive, int direction, bool firstOnly = false)
        {
            var result = new List<Component>();
            if (direction == 1)
            {
                if (includeInactive || activeInHierarchy) CollectDown(this, type, includeInactive, firstOnly, result);
                return result;
            }
            for (GameObject go = this; go != null; go = direction < 0 && go.m_Transform.m_Parent != null ? go.m_Transform.m_Parent.m_GameObject : null)
            {
                if (direction < 0 && !includeInactive && !go.activeInHierarchy) continue;
                foreach (var c in go.m_Components)
                    if (type.IsInstanceOfType(c)) { result.Add(c); if (firstOnly) return result; }
            }
            return result;
        }

        static bool CollectDown(GameObject go, Type type, bool includeInactive, bool firstOnly, List<Component> result)
        {
            foreach (var c in go.m_Components)
                if (type.IsInstanceOfType(c)) { result.Add(c); if (firstOnly) return true; }
            foreach (var child in go.m_Transform.m_Children)
                if ((includeInactive || child.m_GameObject.m_ActiveSelf) && CollectDown(child.m_GameObject, type, includeInactive, firstOnly, result))
                    return true;
            return false;
        }

        // Every live GameObject, depth first from the scene roots.
        internal static IEnumerable<GameObject> All(bool includeInactive)
        {
            var stack = new Stack<Transform>();
            var roots = EngineLoop.s_Roots.ToArray();
            for (int i = roots.Length - 1; i >= 0; i--) stack.Push(roots[i]);
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                if (t.m_Destroyed || (!includeInactive && !t.m_GameObject.m_ActiveSelf)) continue;
                yield return t.m_GameObject;
                for (int i = t.m_Children.Count - 1; i >= 0; i--) stack.Push(t.m_Children[i]);
            }
        }

        internal static IEnumerable<Component> AllComponents(Type type, bool includeInactive)
        {
            foreach (var go in All(includeInactive))
                foreach (var c in go.m_Components.ToArray())
                    if (type.IsInstanceOfType(c)) yield return c;
        }

        // A path of names ("Canvas/Panel/Button"), tried from the scene roots first, then from any active object.
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rootOnly = name[0] == '/';
            string[] parts = name.TrimStart('/').Split('/');
            foreach (var t in EngineLoop.s_Roots.ToArray())
                if (t.m_GameObject.m_ActiveSelf && t.name == parts[0])
                {
                    var hit = t.FindPath(parts, 1, true);
                    if (hit != null) return hit.m_GameObject;
                }
            if (rootOnly) return null;
            foreach (var go in All(false))
                if (go.m_Transform.m_Parent != null && go.name == parts[0])
                {
                    var hit = go.m_Transform.FindPath(parts, 1, true);
                    if (hit != null) return hit.m_GameObject;
                }
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws
        /// a UnityException for a tag that does not exist.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (var go in All(false)) if (go.m_Tag == tag) list.Add(go);
            return list.ToArray();
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws a
        /// UnityException for a tag that does not exist.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            foreach (var go in All(false)) if (go.m_Tag == tag) return go;
            return null;
        }
    }
}
