// Stand-ins for Unity's Localization package (not available here): a LocalizedString holds its text in one language,
// set in the scene, with its arguments put in as string.Format does; StringChanged handlers get it when added, as Unity
// sends it once the string is loaded.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.Localization
{
    [Serializable]
    public class LocalizedString
    {
        public delegate void ChangeHandler(string _strValue);

        [SerializeField] private string m_String = "";

        /// <summary>
        /// The values put into the text's placeholders ({0}, ...).
        /// </summary>
        public IList<object> Arguments { get; set; }

        /// <summary>
        /// The text never changes here, so a handler only gets it once, when added.
        /// </summary>
        public event ChangeHandler StringChanged
        {
            add
            {
                value(GetLocalizedString());
            }
            remove
            {
            }
        }

        /// <summary>
        /// Whether the string names no table entry: here, it holds no text.
        /// </summary>
        public bool IsEmpty
        {
            get { return string.IsNullOrEmpty(m_String); }
        }

        public string GetLocalizedString()
        {
            return Arguments == null ? m_String : string.Format(m_String, Arguments.ToArray());
        }
    }
}
