// Stand-in for the uCPf colour picker asset: keeps the picked colour and its HSV form and raises onValueChanged; nothing is drawn.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace uCPf
{
    [Serializable]
    public struct HSV
    {
        public float h, s, v, a;

        public HSV(float h, float s, float v, float a = 1f) { this.h = h; this.s = s; this.v = v; this.a = a; }

        public static implicit operator Color(HSV c)
        {
            float h6 = (c.h - (float)Math.Floor(c.h)) * 6f, f = h6 - (float)Math.Floor(h6);
            float p = c.v * (1 - c.s), q = c.v * (1 - c.s * f), t = c.v * (1 - c.s * (1 - f));
            switch ((int)h6 % 6)
            {
                case 0: return new Color(c.v, t, p, c.a);
                case 1: return new Color(q, c.v, p, c.a);
                case 2: return new Color(p, c.v, t, c.a);
                case 3: return new Color(p, q, c.v, c.a);
                case 4: return new Color(t, p, c.v, c.a);
                default: return new Color(c.v, p, q, c.a);
            }
        }

        public static implicit operator HSV(Color c)
        {
            float max = Math.Max(c.r, Math.Max(c.g, c.b)), d = max - Math.Min(c.r, Math.Min(c.g, c.b)), h = 0;
            if (d > 0)
            {
                if (max == c.r) h = (c.g - c.b) / d;
                else if (max == c.g) h = 2 + (c.b - c.r) / d;
                else h = 4 + (c.r - c.g) / d;
                h /= 6; if (h < 0) h += 1;
            }
            return new HSV(h, max > 0 ? d / max : 0, max, c.a);
        }
    }

    [Serializable] public class ColorChangedEvent : UnityEvent<Color> { }

    public class ColorPicker : MonoBehaviour
    {
        [SerializeField] Color m_Color = new Color(1, 1, 1, 1);
        [SerializeField] HSV m_Hsv = new HSV(0, 0, 1);
        public ColorChangedEvent onValueChanged = new ColorChangedEvent();

        public HSV hsv
        {
            get => m_Hsv;
            set { m_Hsv = value; m_Color = value; onValueChanged.Invoke(m_Color); }
        }

        public Color color
        {
            get => m_Color;
            set { m_Color = value; m_Hsv = value; onValueChanged.Invoke(m_Color); }
        }

        public void Show(Color c)
        {
            gameObject.SetActive(true);
            color = c;
            UpdateUI();
        }

        // The real picker redraws its hue ring, box and sliders here; there is nothing to draw.
        public void UpdateUI() { }
    }
}
