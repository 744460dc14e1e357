// Stand-in for the Unity engine: UnityEngine.UI.Text.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
    /// <summary>
    /// Holds the string and its settings. Without a font rasteriser the glyphs are laid out with
    /// fixed advances (half the font size for narrow characters, the full size for wide ones), which
    /// gives preferredWidth/preferredHeight and a mesh of four vertices per character as Unity's
    /// text generator does (rich-text tags make empty quads).
    /// </summary>
    public class Text : MaskableGraphic
    {
        private static readonly Regex s_Tag = new Regex(@"</?(b|i|size|color|material|quad)\b[^>]*>", RegexOptions.Singleline);

        [SerializeField] private Font m_Font;
        [SerializeField] private int m_FontSize = 14;
        [SerializeField] private TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField] private float m_LineSpacing = 1f;
        [SerializeField] private bool m_RichText = true;
        [SerializeField] protected string m_Text = string.Empty;

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    if (string.IsNullOrEmpty(m_Text)) return;
                    m_Text = string.Empty;
                    SetVerticesDirty();
                }
                else if (m_Text != value)
                {
                    m_Text = value;
                    SetVerticesDirty();
                    SetLayoutDirty();
                }
            }
        }

        public Font font
        {
            get { return m_Font; }
            set { if (m_Font == value) return; m_Font = value; SetAllDirty(); }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { if (m_FontSize == value) return; m_FontSize = value; SetAllDirty(); }
        }

        public TextAnchor alignment
        {
            get { return m_Alignment; }
            set { if (m_Alignment == value) return; m_Alignment = value; SetAllDirty(); }
        }

        public float lineSpacing
        {
            get { return m_LineSpacing; }
            set { if (m_LineSpacing == value) return; m_LineSpacing = value; SetAllDirty(); }
        }

        public override Texture mainTexture
        {
            // Always null here; Unity returns the font's texture when a font is set.
            get { return null; }
        }

        public virtual float preferredWidth
        {
            get
            {
                float w = 0f;
                foreach (var line in Layout(m_Text, 0f, null))
                    w = Mathf.Max(w, line);
                return w;
            }
        }

        public virtual float preferredHeight
        {
            get
            {
                float wrap = rectTransform != null ? rectTransform.rect.width : 0f;
                return Layout(m_Text, wrap, null).Count * LineHeight;
            }
        }

        private float LineHeight
        {
            get { return m_FontSize * m_LineSpacing; }
        }

        private float Advance(char c)
        {
            if (c == '\n') return 0f;
            return c < 0x2E80 ? m_FontSize * 0.5f : m_FontSize;
        }

        /// <summary>
        /// Lays the string out in lines (wrapping at wrapWidth when it is above zero) and returns
        /// each line's width; glyphs, when given, receives (line, x, width) for every character.
        /// </summary>
        private List<float> Layout(string s, float wrapWidth, List<Vector3> glyphs)
        {
            var lines = new List<float>();
            float x = 0f;
            int line = 0;
            bool[] inTag = new bool[s.Length];
            if (m_RichText)
                foreach (Match m in s_Tag.Matches(s))
                    for (int i = m.Index; i < m.Index + m.Length; i++)
                        inTag[i] = true;
            for (int i = 0; i < s.Length; i++)
            {
                float w = inTag[i] ? 0f : Advance(s[i]);
                if (wrapWidth > 0f && x > 0f && x + w > wrapWidth)
                {
                    lines.Add(x);
                    line++;
                    x = 0f;
                }
                if (glyphs != null)
                    glyphs.Add(new Vector3(line, x, w));
                x += w;
                if (s[i] == '\n')
                {
                    lines.Add(x);
                    line++;
                    x = 0f;
                }
            }
            lines.Add(x);
            return lines;
        }

        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            toFill.Clear();
            if (string.IsNullOrEmpty(m_Text))
                return;
            Rect r = rectTransform != null ? rectTransform.rect : new Rect(0f, 0f, 0f, 0f);
            var glyphs = new List<Vector3>();
            var lines = Layout(m_Text, r.width, glyphs);
            int a = (int)m_Alignment;
            float h = LineHeight;
            float total = lines.Count * h;
            // Row of the anchor: 0 upper, 1 middle, 2 lower; column: 0 left, 1 centre, 2 right.
            float top = a / 3 == 0 ? r.yMax : a / 3 == 1 ? r.center.y + total / 2f : r.yMin + total;
            Color32 c = color;
            var quad = new UIVertex[4];
            foreach (var g in glyphs)
            {
                int line = (int)g.x;
                float lineWidth = lines[line];
                float left = a % 3 == 0 ? r.xMin : a % 3 == 1 ? r.center.x - lineWidth / 2f : r.xMax - lineWidth;
                float x0 = left + g.y, x1 = x0 + g.z;
                float y0 = top - line * h, y1 = g.z > 0f ? y0 - h : y0;
                for (int i = 0; i < 4; i++)
                {
                    // Every vertex keeps simpleVert's zero UVs, while Unity's generator gives each
                    // glyph its coordinates in the font texture.
                    quad[i] = UIVertex.simpleVert;
                    quad[i].color = c;
                }
                quad[0].position = new Vector3(x0, y0);
                quad[1].position = new Vector3(x1, y0);
                quad[2].position = new Vector3(x1, y1);
                quad[3].position = new Vector3(x0, y1);
                toFill.AddUIVertexQuad(quad);
            }
        }
    }
}
