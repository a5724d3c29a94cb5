// Stand-in for Unity's UnityEngine.Transform: parent/children with sibling order, path Find, local and world position/rotation/scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform m_Parent;
        [NonSerialized] internal readonly List<Transform> m_Children = new List<Transform>();
        [NonSerialized] internal Vector3 m_LocalPosition;
        [NonSerialized] internal Quaternion m_LocalRotation = Quaternion.identity;
        [NonSerialized] internal Vector3 m_LocalScale = Vector3.one;

        internal Transform() { }

        internal List<Transform> Siblings => m_Parent != null ? m_Parent.m_Children : EngineLoop.s_Roots;

        public Transform parent { get => m_Parent; set => SetParent(value); }
        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (!p) p = null;
            if (ReferenceEquals(p, m_Parent) || m_Destroyed) return;
            if (p != null && (p == this || p.IsChildOf(this)))
            {
                Debug.LogError($"Cannot make '{name}' a child of itself or of its own child.");
                return;
            }
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            Siblings.Remove(this);
            m_Parent = p;
            Siblings.Add(this);
            if (worldPositionStays)
            {
                rotation = wr;
                Vector3 ps = p != null ? p.lossyScale : Vector3.one;
                m_LocalScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
                position = wp;
            }
            if (wasActive != gameObject.activeInHierarchy) EngineLoop.RefreshTree(gameObject);
        }

        static float Div(float a, float b) => b == 0f ? a : a / b;

        public Transform root { get { var t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
        public int childCount => m_Children.Count;

        public Transform GetChild(int index)
        {
            // Unity throws UnityException with this message; this stub throws
            // IndexOutOfRangeException instead.
            if (index < 0 || index >= m_Children.Count) throw new IndexOutOfRangeException("Transform child out of bounds");
            return m_Children[index];
        }

        public Transform Find(string n) => n == null ? null : FindPath(n.Split('/'), 0, false);

        internal Transform FindPath(string[] parts, int i, bool activeOnly)
        {
            if (i == parts.Length) return this;
            foreach (var c in m_Children)
                if (c.name == parts[i] && (!activeOnly || c.m_GameObject.m_ActiveSelf))
                {
                    var hit = c.FindPath(parts, i + 1, activeOnly);
                    if (hit != null) return hit;
                }
            return null;
        }

        public bool IsChildOf(Transform p)
        {
            for (var t = this; t != null; t = t.m_Parent) if (ReferenceEquals(t, p)) return true;
            return false;
        }

        public int GetSiblingIndex() => Siblings.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            var list = Siblings;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < m_Children.Count; i++) yield return m_Children[i];
        }

        internal virtual Vector3 GetLocalPosition() => m_LocalPosition;
        internal virtual void SetLocalPosition(Vector3 v) => m_LocalPosition = v;
        public Vector3 localPosition { get => GetLocalPosition(); set => SetLocalPosition(value); }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value.Normalized(); }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => m_LocalRotation = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => m_Parent != null ? m_Parent.TransformPoint(localPosition) : localPosition;
            set => localPosition = m_Parent != null ? m_Parent.InverseTransformPoint(value) : value;
        }
        public Quaternion rotation
        {
            get => m_Parent != null ? m_Parent.rotation * m_LocalRotation : m_LocalRotation;
            set => localRotation = m_Parent != null ? Quaternion.Inverse(m_Parent.rotation) * value : value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => m_Parent != null ? Vector3.Scale(m_Parent.lossyScale, m_LocalScale) : m_LocalScale;

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = m_LocalRotation * Vector3.Scale(m_LocalScale, p) + localPosition;
            return m_Parent != null ? m_Parent.TransformPoint(v) : v;
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = (m_Parent != null ? m_Parent.InverseTransformPoint(p) : p) - localPosition;
            v = Quaternion.Inverse(m_LocalRotation) * v;
            return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
        }

        // AddComponent<RectTransform> on an object that has a plain Transform swaps it in place.
        internal RectTransform ReplaceWithRect()
        {
            var rt = new RectTransform { m_GameObject = m_GameObject, m_Parent = m_Parent, m_LocalRotation = m_LocalRotation, m_LocalScale = m_LocalScale };
            rt.m_LocalPosition = new Vector3(0, 0, m_LocalPosition.z);
            rt.m_AnchoredPosition = m_LocalPosition;
            var sib = Siblings;
            sib[sib.IndexOf(this)] = rt;
            rt.m_Children.AddRange(m_Children);
            foreach (var c in m_Children) c.m_Parent = rt;
            m_Children.Clear();
            var comps = m_GameObject.m_Components;
            comps[comps.IndexOf(this)] = rt;
            m_GameObject.m_Transform = rt;
            m_Destroyed = true;
            return rt;
        }
    }
}
