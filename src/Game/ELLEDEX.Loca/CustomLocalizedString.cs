using System;
using UnityEngine;
using UnityEngine.Localization;

namespace ELLEDEX.Loca
{
    /// <summary>
    /// A text that is either localized (its LocalizedString has a text) or written as it is (strText).
    /// </summary>
    [Serializable]
    public class CustomLocalizedString
    {
        [SerializeField]
        private LocalizedString m_localizedString = new LocalizedString();

        [SerializeField]
        private string m_strText = "";

        public CustomLocalizedString()
        {
        }

        public CustomLocalizedString(string _strText)
        {
            m_strText = _strText;
        }

        public LocalizedString LocalizedString
        {
            get { return m_localizedString; }
        }

        public string strText
        {
            get { return m_strText; }
        }

        public bool bHasLocalizedText()
        {
            // A localized string whose lookup gives empty text counts as none, so strText is used
            // instead.
            return m_localizedString != null && !m_localizedString.IsEmpty && !string.IsNullOrEmpty(m_localizedString.GetLocalizedString());
        }

        /// <summary>
        /// The localized text, or strText when there is none.
        /// </summary>
        public string strGetLocalizedText()
        {
            return bHasLocalizedText() ? m_localizedString.GetLocalizedString() : m_strText;
        }

        public static implicit operator string(CustomLocalizedString _text)
        {
            // A null CustomLocalizedString converts to null rather than throwing.
            return _text?.strGetLocalizedText();
        }
    }
}
