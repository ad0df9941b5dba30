using System;
using UnityEngine;

namespace ELLEDEX.DialogueSystem
{
    /// <summary>
    /// One step of a speaker's talk: the dialogue of the first encounter and the one of later talks.
    /// </summary>
    [Serializable]
    public class DialogueFlow
    {
        [SerializeField]
        private Dialogue_SO m_firstEncounterDialogueSO = null;

        [SerializeField]
        private Dialogue_SO m_loopDialogueSO = null;

        [SerializeField]
        private bool m_bContinueWithLoopDialogue = false;

        public Dialogue_SO FirstEncounterDialogueSO
        {
            get { return m_firstEncounterDialogueSO; }
        }

        public Dialogue_SO LoopDialogueSO
        {
            get { return m_loopDialogueSO; }
        }

        /// <summary>
        /// Whether the loop dialogue follows the first encounter dialogue in the same talk.
        /// </summary>
        public bool bContinueWithLoopDialogue
        {
            get { return m_bContinueWithLoopDialogue; }
        }
    }
}
