// Stand-in for Unity's Canvas, CanvasGroup, CanvasRenderer, CanvasScaler, ICanvasRaycastFilter, RectOffset and RectTransformUtility.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public sealed class Canvas : Behaviour
    {
        [SerializeField] RenderMode m_RenderMode;
        public RenderMode renderMode { get => m_RenderMode; set => m_RenderMode = value; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1;
        [SerializeField] bool m_Interactable = true;
        [SerializeField] bool m_BlocksRaycasts = true;
        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public bool blocksRaycasts { get => m_BlocksRaycasts; set => m_BlocksRaycasts = value; }
    }

    public sealed class CanvasRenderer : Component { }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    [Serializable]
    public class RectOffset
    {
        [SerializeField] int m_Left, m_Right, m_Top, m_Bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { m_Left = left; m_Right = right; m_Top = top; m_Bottom = bottom; }
        public int left { get => m_Left; set => m_Left = value; }
        public int right { get => m_Right; set => m_Right = value; }
        public int top { get => m_Top; set => m_Top = value; }
        public int bottom { get => m_Bottom; set => m_Bottom = value; }
        public int horizontal => m_Left + m_Right;
        public int vertical => m_Top + m_Bottom;
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// Ignores the camera, reads the world corners as screen coordinates and always returns
        /// true; Unity's casts the point through the camera onto the rectangle's plane and returns
        /// false when that ray misses the plane.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            var c = new Vector3[4];
            rect.GetWorldCorners(c);
            Rect r = rect.rect;
            float w = c[2].x - c[0].x, h = c[2].y - c[0].y;
            localPoint = new Vector2(r.xMin + (w == 0 ? 0 : (screenPoint.x - c[0].x) / w * r.width),
                                     r.yMin + (h == 0 ? 0 : (screenPoint.y - c[0].y) / h * r.height));
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
        [SerializeField] float m_DynamicPixelsPerUnit = 1;
        public float dynamicPixelsPerUnit { get => m_DynamicPixelsPerUnit; set => m_DynamicPixelsPerUnit = value; }
    }
}
