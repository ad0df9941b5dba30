// Stand-in for TextMesh Pro's UI text (the package is not available here): the text that the start's `show` prints,
// its font style and how many of its characters are visible.
using System;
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
        Highlight = 512,
    }

    public class TMP_Text : Graphic
    {
        [UnityEngine.SerializeField] private string m_text = "";
        [UnityEngine.SerializeField] private FontStyles m_fontStyle = FontStyles.Normal;
        [UnityEngine.SerializeField] private int m_maxVisibleCharacters = 99999;

        public string text
        {
            get { return m_text; }
            set { m_text = value ?? ""; }
        }

        public FontStyles fontStyle
        {
            get { return m_fontStyle; }
            set { m_fontStyle = value; }
        }

        /// <summary>
        /// Characters beyond this count are not drawn.
        /// </summary>
        public int maxVisibleCharacters
        {
            get { return m_maxVisibleCharacters; }
            set { m_maxVisibleCharacters = value; }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
