// Stand-in for Unity's UnityEngine.UI.Text, Font, TextGenerator and text enums, with a plain text-size rule.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }

    public class Font : Object
    {
        [SerializeField] int m_FontSize = 16;
        public Font() { }
        public Font(string name) { this.name = name; }
        public int fontSize => m_FontSize;
    }

    public struct UIVertex
    {
        public Vector3 position;
    }

    public struct TextGenerationSettings
    {
        public Font font;
        public int fontSize;
        public FontStyle fontStyle;
        public bool richText;
        public TextAnchor textAnchor;
        public HorizontalWrapMode horizontalOverflow;
        public VerticalWrapMode verticalOverflow;
        public Vector2 generationExtents;
        public Vector2 pivot;
    }

    // Plain rule: a line is fontSize*1.2 tall, a char fontSize*0.5 wide, wrapping by the rect width, rich-text tags not counted.
    public class TextGenerator
    {
        static readonly Regex s_Tag = new Regex("<[^<>]*>");
        readonly List<UIVertex> m_Verts = new List<UIVertex>();

        public TextGenerator() { }
        public IList<UIVertex> verts => m_Verts;

        public float GetPreferredWidth(string str, TextGenerationSettings settings) => Layout(str, settings, null).x;
        public float GetPreferredHeight(string str, TextGenerationSettings settings) => Layout(str, settings, null).y;

        // One quad per character of the raw string (tags as zero-width quads), laid out by the plain rule.
        public bool Populate(string str, TextGenerationSettings settings)
        {
            m_Verts.Clear();
            Layout(str, settings, m_Verts);
            return true;
        }

        static Vector2 Layout(string str, TextGenerationSettings s, List<UIVertex> verts)
        {
            str = str ?? "";
            float cw = s.fontSize * 0.5f, lh = s.fontSize * 1.2f, width = s.generationExtents.x;
            bool wrap = s.horizontalOverflow == HorizontalWrapMode.Wrap && width > 0;
            var hidden = new bool[str.Length];
            if (s.richText)
                foreach (Match m in s_Tag.Matches(str))
                    for (int i = m.Index; i < m.Index + m.Length; i++) hidden[i] = true;
            // Every line starts at the left edge of the extents, and the first line starts at the
            // top, whatever textAnchor says; font and fontStyle are ignored as well. Unity places
            // each line by the alignment.
            float x0 = -width * s.pivot.x, y0 = s.generationExtents.y * (1 - s.pivot.y), x = 0, maxW = 0;
            int line = 0;
            for (int i = 0; i < str.Length; i++)
            {
                float w = hidden[i] || str[i] == '\n' ? 0 : cw;
                if (wrap && x > 0 && x + w > width + 0.001f) { line++; x = 0; }
                if (verts != null)
                {
                    float top = y0 - line * lh;
                    verts.Add(new UIVertex { position = new Vector3(x0 + x, top) });
                    verts.Add(new UIVertex { position = new Vector3(x0 + x + w, top) });
                    verts.Add(new UIVertex { position = new Vector3(x0 + x + w, top - lh) });
                    verts.Add(new UIVertex { position = new Vector3(x0 + x, top - lh) });
                }
                x += w;
                maxW = Math.Max(maxW, x);
                if (str[i] == '\n') { line++; x = 0; }
            }
            return new Vector2(maxW, (line + 1) * lh);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = "";
        [SerializeField] Font m_Font;
        [SerializeField] int m_FontSize = 14;
        [SerializeField] FontStyle m_FontStyle;
        [SerializeField] TextAnchor m_Alignment;
        [SerializeField] bool m_RichText = true;
        [SerializeField] HorizontalWrapMode m_HorizontalOverflow;
        [SerializeField] VerticalWrapMode m_VerticalOverflow;
        [NonSerialized] TextGenerator m_Generator, m_LayoutGenerator;

        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public Font font { get => m_Font; set => m_Font = value; }
        public int fontSize { get => m_FontSize; set => m_FontSize = value; }
        public FontStyle fontStyle { get => m_FontStyle; set => m_FontStyle = value; }
        public TextAnchor alignment { get => m_Alignment; set => m_Alignment = value; }
        public bool supportRichText { get => m_RichText; set => m_RichText = value; }
        public HorizontalWrapMode horizontalOverflow { get => m_HorizontalOverflow; set => m_HorizontalOverflow = value; }
        public VerticalWrapMode verticalOverflow { get => m_VerticalOverflow; set => m_VerticalOverflow = value; }

        Vector2 RectSize => rectTransform == null ? Vector2.zero : rectTransform.rect.size;
        /// <summary>
        /// Unity divides both preferred sizes by the text's pixelsPerUnit and measures the height
        /// against the pixel-adjusted rect. Here there is no division, and the plain rect width is
        /// used.
        /// </summary>
        public virtual float preferredWidth => CachedLayout.GetPreferredWidth(m_Text, GetGenerationSettings(Vector2.zero));
        public virtual float preferredHeight => CachedLayout.GetPreferredHeight(m_Text, GetGenerationSettings(new Vector2(RectSize.x, 0)));
        TextGenerator CachedLayout => m_LayoutGenerator ?? (m_LayoutGenerator = new TextGenerator());
        public TextGenerator cachedTextGeneratorForLayout => CachedLayout;

        // Filled on each read with the current text, as rendering would have left it.
        public TextGenerator cachedTextGenerator
        {
            get
            {
                if (m_Generator == null) m_Generator = new TextGenerator();
                m_Generator.Populate(m_Text, GetGenerationSettings(RectSize));
                return m_Generator;
            }
        }

        public TextGenerationSettings GetGenerationSettings(Vector2 extents) => new TextGenerationSettings
        {
            font = m_Font, fontSize = m_FontSize, fontStyle = m_FontStyle, richText = m_RichText, textAnchor = m_Alignment,
            horizontalOverflow = m_HorizontalOverflow, verticalOverflow = m_VerticalOverflow, generationExtents = extents,
            pivot = rectTransform == null ? new Vector2(0.5f, 0.5f) : rectTransform.pivot
        };
    }
}
