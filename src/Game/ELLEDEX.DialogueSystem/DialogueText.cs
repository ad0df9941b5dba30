using System;
using UnityEngine;

namespace ELLEDEX.DialogueSystem
{
    /// <summary>
    /// The text of a dialogue.
    /// </summary>
    [Serializable]
    public class DialogueText
    {
        [SerializeField]
        private DialogueString m_text = null;

        public DialogueString Text
        {
            get { return m_text; }
        }
    }
}
