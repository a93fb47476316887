// Stand-in for TextMesh Pro (TMPro), written for this project: text holders; the text is parsed for its <link> tags, nothing is drawn.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    [Flags]
    public enum FontStyles
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        Underline = 4,
        LowerCase = 8,
        UpperCase = 16,
        SmallCaps = 32,
        Strikethrough = 64,
        Superscript = 128,
        Subscript = 256,
        Highlight = 512
    }

    /// <summary>A horizontal flag (low byte) joined with a vertical one (high bits).</summary>
    public enum TextAlignmentOptions
    {
        TopLeft = 1 | 256,
        Top = 2 | 256,
        TopRight = 4 | 256,
        TopJustified = 8 | 256,
        Left = 1 | 512,
        Center = 2 | 512,
        Right = 4 | 512,
        Justified = 8 | 512,
        BottomLeft = 1 | 1024,
        Bottom = 2 | 1024,
        BottomRight = 4 | 1024,
        BottomJustified = 8 | 1024,
        BaselineLeft = 1 | 2048,
        Baseline = 2 | 2048,
        BaselineRight = 4 | 2048,
        MidlineLeft = 1 | 4096,
        Midline = 2 | 4096,
        MidlineRight = 4 | 4096,
        CaplineLeft = 1 | 8192,
        Capline = 2 | 8192,
        CaplineRight = 4 | 8192
    }

    public enum TextOverflowModes
    {
        Overflow = 0,
        Ellipsis = 1,
        Masking = 2,
        Truncate = 3,
        ScrollRect = 4,
        Page = 5,
        Linked = 6
    }

    public class TMP_FontAsset : ScriptableObject
    {
    }

    public struct TMP_LinkInfo
    {
        public TMP_Text textComponent;
        public int hashCode;
        public int linkIdFirstCharacterIndex;
        public int linkIdLength;
        public int linkTextfirstCharacterIndex;
        public int linkTextLength;
        internal string _id;
        internal string _text;

        public string GetLinkID() => _id ?? string.Empty;

        public string GetLinkText() => _text ?? string.Empty;
    }

    public class TMP_TextInfo
    {
        public TMP_Text textComponent;
        public int characterCount;
        public int linkCount;
        public int lineCount;
        public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];

        public TMP_TextInfo()
        {
        }

        public TMP_TextInfo(TMP_Text textComponent) => this.textComponent = textComponent;
    }

    /// <summary>
    /// Holds the text and its settings. The text info (visible characters, lines, links) comes
    /// from parsing the rich-text tags; each visible character is laid out as a box of half the
    /// font size wide and the font size high, in lines from the top-left of the rect, wrapping at
    /// its width when word wrapping is on.
    /// </summary>
    public abstract class TMP_Text : MaskableGraphic
    {
        private static readonly Regex Tag = new Regex("<(/?)([a-zA-Z#][^=>]*)(?:=\"?([^\">]*)\"?)?>");

        [SerializeField] private string m_text = string.Empty;
        [SerializeField] private float m_fontSize = 36f;
        [SerializeField] private bool m_enableWordWrapping = true;
        [NonSerialized] private TMP_TextInfo _textInfo;
        [NonSerialized] private string _parsedFor;
        [NonSerialized] private string _parsed = string.Empty;

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value ?? string.Empty; }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set
            {
                m_fontSize = value;
                _parsedFor = null;
            }
        }

        public bool enableWordWrapping
        {
            get { return m_enableWordWrapping; }
            set
            {
                m_enableWordWrapping = value;
                _parsedFor = null;
            }
        }

        public TMP_FontAsset font { get; set; }
        /// <summary>
        /// These settings are only stored: layout ignores auto-sizing, the size limits, style,
        /// alignment (text always starts at the top-left), overflow and maxVisibleCharacters, all
        /// of which TextMesh Pro applies.
        /// </summary>
        public float fontSizeMin { get; set; } = 18f;
        public float fontSizeMax { get; set; } = 72f;
        public bool enableAutoSizing { get; set; }
        public FontStyles fontStyle { get; set; }
        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;
        public TextOverflowModes overflowMode { get; set; }
        public bool richText { get; set; } = true;
        public float characterSpacing { get; set; }
        public int maxVisibleCharacters { get; set; } = 99999;

        public TMP_TextInfo textInfo
        {
            get
            {
                Parse();
                return _textInfo;
            }
        }

        public float preferredWidth
        {
            get
            {
                Parse();
                int longest = 0;
                foreach (string line in _parsed.Split('\n'))
                {
                    longest = Math.Max(longest, line.Length);
                }
                // Width is the character count of the longest line between '\n' breaks times
                // CharWidth, with wrapping ignored; TextMesh Pro measures glyph advances instead.
                return longest * CharWidth;
            }
        }

        public float preferredHeight => textInfo.lineCount * m_fontSize;

        public void SetText(string sourceText) => text = sourceText;

        public void SetText(string sourceText, bool syncTextInputBox) => text = sourceText;

        /// <summary>
        /// No mesh is built; the call only forces the text to be parsed again.
        /// </summary>
        public void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false)
        {
            _parsedFor = null;
            Parse();
        }

        /// <summary>The text without its rich-text tags.</summary>
        public string GetParsedText()
        {
            Parse();
            return _parsed;
        }

        private float CharWidth => m_fontSize * 0.5f + characterSpacing;

        private void Parse()
        {
            if (_parsedFor == m_text && _textInfo != null)
            {
                return;
            }
            var info = new TMP_TextInfo(this);
            var links = new List<TMP_LinkInfo>();
            var visible = new StringBuilder();
            int openLink = -1;
            int pos = 0;
            while (pos < m_text.Length)
            {
                Match tag = richText ? Tag.Match(m_text, pos) : Match.Empty;
                int end = tag.Success ? tag.Index : m_text.Length;
                visible.Append(m_text, pos, end - pos);
                if (!tag.Success)
                {
                    break;
                }
                // Every tag the pattern matches is removed from the visible text, but only link, a
                // and br have any effect; TextMesh Pro applies styles such as b or color and shows
                // tags it does not support as plain text.
                string name = tag.Groups[2].Value.Trim().ToLowerInvariant();
                if (name == "link" || name == "a")
                {
                    if (tag.Groups[1].Value.Length == 0)
                    {
                        string id = tag.Groups[3].Value;
                        links.Add(new TMP_LinkInfo
                        {
                            textComponent = this,
                            _id = id,
                            hashCode = id.GetHashCode(),
                            linkIdFirstCharacterIndex = tag.Groups[3].Index,
                            linkIdLength = id.Length,
                            linkTextfirstCharacterIndex = visible.Length
                        });
                        openLink = links.Count - 1;
                    }
                    else if (openLink >= 0)
                    {
                        TMP_LinkInfo link = links[openLink];
                        link.linkTextLength = visible.Length - link.linkTextfirstCharacterIndex;
                        link._text = visible.ToString(link.linkTextfirstCharacterIndex, link.linkTextLength);
                        links[openLink] = link;
                        openLink = -1;
                    }
                }
                else if (name == "br")
                {
                    visible.Append('\n');
                }
                pos = tag.Index + tag.Length;
            }
            if (openLink >= 0)
            {
                TMP_LinkInfo link = links[openLink];
                link.linkTextLength = visible.Length - link.linkTextfirstCharacterIndex;
                link._text = visible.ToString(link.linkTextfirstCharacterIndex, link.linkTextLength);
                links[openLink] = link;
            }
            _parsed = visible.ToString();
            info.characterCount = _parsed.Length;
            info.linkInfo = links.ToArray();
            info.linkCount = links.Count;
            List<CharBox> boxes = Layout();
            info.lineCount = _parsed.Length == 0 ? 0 : boxes.Count > 0 ? boxes[boxes.Count - 1].Line + 1 : 1;
            _textInfo = info;
            _parsedFor = m_text;
        }

        internal struct CharBox
        {
            public int Index;
            public int Line;
            public Rect Box;
        }

        /// <summary>Boxes of the visible characters (of the last parse) in the rect's local space.</summary>
        internal List<CharBox> Layout()
        {
            var boxes = new List<CharBox>();
            RectTransform rt = rectTransform;
            Rect area = rt != null ? rt.rect : new Rect(0f, -m_fontSize, float.MaxValue, m_fontSize);
            float w = CharWidth;
            float h = m_fontSize;
            int line = 0;
            int column = 0;
            int perLine = m_enableWordWrapping && w > 0f ? Math.Max(1, (int)(area.width / w)) : int.MaxValue;
            for (int i = 0; i < _parsed.Length; i++)
            {
                if (_parsed[i] == '\n')
                {
                    line++;
                    column = 0;
                    continue;
                }
                if (column >= perLine)
                {
                    line++;
                    column = 0;
                }
                boxes.Add(new CharBox { Index = i, Line = line, Box = new Rect(area.xMin + column * w, area.yMax - (line + 1) * h, w, h) });
                column++;
            }
            return boxes;
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
        public int sortingOrder { get; set; }
    }

    public static class TMP_TextUtilities
    {
        /// <summary>
        /// Index in textInfo.linkInfo of the link whose characters lie under the screen point, or
        /// -1 (characters laid out as TMP_Text describes).
        /// </summary>
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            if (text == null)
            {
                return -1;
            }
            TMP_TextInfo info = text.textInfo;
            RectTransform rt = text.rectTransform;
            // The camera is ignored: the point is moved into the rect's local space as if it were
            // a world position, whereas TextMesh Pro converts the screen point through the camera.
            Vector3 local = rt != null ? rt.InverseTransformPoint(position) : position;
            var point = new Vector2(local.x, local.y);
            foreach (TMP_Text.CharBox box in text.Layout())
            {
                if (!box.Box.Contains(point))
                {
                    continue;
                }
                for (int i = 0; i < info.linkCount; i++)
                {
                    TMP_LinkInfo link = info.linkInfo[i];
                    if (box.Index >= link.linkTextfirstCharacterIndex && box.Index < link.linkTextfirstCharacterIndex + link.linkTextLength)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }
    }
}
