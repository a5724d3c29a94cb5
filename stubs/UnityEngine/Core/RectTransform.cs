// Stand-in for Unity's UnityEngine.RectTransform: anchors, pivot, sizeDelta and the rect computed from the parent's rect
// (a root carrying a Canvas is the screen: Screen.width x Screen.height, world units = screen pixels).
using System;

namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }
        public enum Axis { Horizontal = 0, Vertical = 1 }

        [NonSerialized] internal Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f);
        [NonSerialized] internal Vector2 m_AnchoredPosition, m_SizeDelta = new Vector2(100f, 100f), m_Pivot = new Vector2(0.5f, 0.5f);

        internal RectTransform() { }

        public Vector2 anchorMin { get => m_AnchorMin; set => m_AnchorMin = value; }
        public Vector2 anchorMax { get => m_AnchorMax; set => m_AnchorMax = value; }
        public Vector2 anchoredPosition { get => m_AnchoredPosition; set => m_AnchoredPosition = value; }
        public Vector3 anchoredPosition3D
        {
            get => new Vector3(m_AnchoredPosition.x, m_AnchoredPosition.y, m_LocalPosition.z);
            set { m_AnchoredPosition = value; m_LocalPosition.z = value.z; }
        }
        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
        public Vector2 pivot { get => m_Pivot; set => m_Pivot = value; }

        public Vector2 offsetMin
        {
            get => m_AnchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot);
            set
            {
                Vector2 d = value - offsetMin;
                m_SizeDelta -= d;
                m_AnchoredPosition += Vector2.Scale(d, Vector2.one - m_Pivot);
            }
        }
        public Vector2 offsetMax
        {
            get => m_AnchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot);
            set
            {
                Vector2 d = value - offsetMax;
                m_SizeDelta += d;
                m_AnchoredPosition += Vector2.Scale(d, m_Pivot);
            }
        }

        bool IsScreenRoot
        {
            get
            {
                if (m_Parent != null || m_GameObject == null) return false;
                foreach (var c in m_GameObject.m_Components) if (c.GetType().Name == "Canvas") return true;
                return false;
            }
        }

        static Vector2 ScreenSize => new Vector2(Screen.width, Screen.height);

        Rect ParentRect => m_Parent is RectTransform p ? p.rect : Rect.zero;

        public Rect rect
        {
            get
            {
                Vector2 size = IsScreenRoot ? ScreenSize : Vector2.Scale(ParentRect.size, m_AnchorMax - m_AnchorMin) + m_SizeDelta;
                return new Rect(-Vector2.Scale(m_Pivot, size), size);
            }
        }

        // The point the anchoredPosition is measured from, in the parent's local space.
        Vector2 AnchorReference()
        {
            Rect pr = ParentRect;
            Vector2 min = pr.position + Vector2.Scale(pr.size, m_AnchorMin);
            Vector2 max = pr.position + Vector2.Scale(pr.size, m_AnchorMax);
            return min + Vector2.Scale(max - min, m_Pivot);
        }

        internal override Vector3 GetLocalPosition()
        {
            if (IsScreenRoot) return new Vector3(m_Pivot.x * Screen.width, m_Pivot.y * Screen.height, m_LocalPosition.z);
            Vector2 p = AnchorReference() + m_AnchoredPosition;
            return new Vector3(p.x, p.y, m_LocalPosition.z);
        }

        internal override void SetLocalPosition(Vector3 v)
        {
            m_LocalPosition.z = v.z;
            if (!IsScreenRoot) m_AnchoredPosition = (Vector2)v - AnchorReference();
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            int axis = edge == Edge.Top || edge == Edge.Bottom ? 1 : 0;
            bool end = edge == Edge.Top || edge == Edge.Right;
            float anchor = end ? 1f : 0f;
            m_AnchorMin[axis] = anchor;
            m_AnchorMax[axis] = anchor;
            m_SizeDelta[axis] = size;
            m_AnchoredPosition[axis] = end ? -inset - size * (1f - m_Pivot[axis]) : inset + size * m_Pivot[axis];
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            m_SizeDelta[i] = size - ParentRect.size[i] * (m_AnchorMax[i] - m_AnchorMin[i]);
        }

        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin);
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++) fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
        }

        /// <summary>
        /// The body is empty because rect and local position are recomputed from anchors on every
        /// read here; Unity uses this call to force a pending layout recalculation.
        /// </summary>
        public void ForceUpdateRectTransforms() { }
    }
}
