// Stand-ins for Unity's Localization package (not available here): a LocalizedString holds its text in one language,
// set in the scene; StringChanged handlers get it when added, as Unity sends it once the string is loaded.
using System;
using UnityEngine;

namespace UnityEngine.Localization
{
    [Serializable]
    public class LocalizedString
    {
        public delegate void ChangeHandler(string _strValue);

        [SerializeField] private string m_String = "";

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

        public string GetLocalizedString()
        {
            return m_String;
        }
    }
}
