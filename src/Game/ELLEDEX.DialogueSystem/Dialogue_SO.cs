using TMPro;
using UnityEngine;

namespace ELLEDEX.DialogueSystem
{
    /// <summary>
    /// A dialogue: its text and the font style it is shown in.
    /// </summary>
    public class Dialogue_SO : ScriptableObject
    {
        [SerializeField]
        private DialogueText m_dialogueText = null;

        [SerializeField]
        private FontStyles m_eFontStyles = FontStyles.Normal;

        public DialogueText DialogueText
        {
            get { return m_dialogueText; }
        }

        public FontStyles eFontStyles
        {
            get { return m_eFontStyles; }
        }
    }
}
