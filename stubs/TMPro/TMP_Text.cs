// Stand-in for the TextMesh Pro package (TMPro; engine not here).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>Keeps its text and font sizes; textInfo holds the links read from the rich text. Nothing is drawn.</summary>
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField]
        protected string m_text = string.Empty;

        [SerializeField]
        protected float m_fontSize = 36.0f;

        [SerializeField]
        protected float m_fontSizeMin = 18.0f;

        [SerializeField]
        protected float m_fontSizeMax = 72.0f;

        [System.NonSerialized]
        private TMP_TextInfo _textInfo;
        [System.NonSerialized]
        private string _parsedText;

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value ?? string.Empty; }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set { m_fontSize = value; }
        }

        public float fontSizeMin
        {
            get { return m_fontSizeMin; }
            set { m_fontSizeMin = value; }
        }

        public float fontSizeMax
        {
            get { return m_fontSizeMax; }
            set { m_fontSizeMax = value; }
        }

        /// <summary>Read again from the text whenever the text has changed.</summary>
        public TMP_TextInfo textInfo
        {
            get
            {
                if (_textInfo == null || _parsedText != m_text)
                {
                    _textInfo = Parse(m_text);
                    _parsedText = m_text;
                }
                return _textInfo;
            }
        }

        /// <summary>Collects the ids of the rich text's &lt;link="id"&gt;...&lt;/link&gt; spans, in order.</summary>
        private static TMP_TextInfo Parse(string source)
        {
            var links = new List<TMP_LinkInfo>();
            source ??= string.Empty;
            int i = 0;
            while ((i = source.IndexOf('<', i)) >= 0)
            {
                int close = source.IndexOf('>', i + 1);
                if (close < 0)
                {
                    break;
                }
                string tag = source.Substring(i + 1, close - i - 1);
                if (tag.StartsWith("link=") || tag.StartsWith("link "))
                {
                    links.Add(new TMP_LinkInfo(tag.Substring(5).Trim().Trim('"', '\'')));
                }
                i = close + 1;
            }
            return new TMP_TextInfo { linkInfo = links.ToArray() };
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }

    public class TMP_TextInfo
    {
        public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];
    }

    public struct TMP_LinkInfo
    {
        private readonly string _linkId;

        public TMP_LinkInfo(string linkId)
        {
            _linkId = linkId;
        }

        public string GetLinkID()
        {
            return _linkId ?? string.Empty;
        }
    }

    public static class TMP_TextUtilities
    {
        /// <summary>No glyphs are laid out without a renderer, so no link is under any point: -1.</summary>
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            return -1;
        }
    }
}
