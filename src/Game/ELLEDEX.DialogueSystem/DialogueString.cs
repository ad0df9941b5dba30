/*
 * Stores a dialogue's text in serialized form, either as a LocalizedString or as plain text, with
 * a flag choosing which one is meant.
 */
using System;
using UnityEngine;
using UnityEngine.Localization;

namespace ELLEDEX.DialogueSystem
{
    /// <summary>
    /// A dialogue's text, either localized or written as it is.
    /// </summary>
    [Serializable]
    public class DialogueString
    {
        [SerializeField]
        private bool m_bLocalized = false;

        [SerializeField]
        private LocalizedString m_localizedString = null;

        [SerializeField]
        private string m_strText = string.Empty;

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
            // Both conditions must hold, so the flag set without a LocalizedString assigned still
            // gives false.
            return m_bLocalized && m_localizedString != null;
        }
    }
}
