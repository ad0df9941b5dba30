using System.Collections.Generic;
using ELLEDEX.GenericGameEvents;
using UnityEngine;

namespace ELLEDEX.DialogueSystem
{
    /// <summary>
    /// A character that can be talked to: its dialogue flows, each a first encounter dialogue and a loop dialogue
    /// for later talks, and a timeline played when the talk ends.
    /// </summary>
    public class DialogueSpeaker : MonoBehaviour
    {
        [SerializeField]
        private string m_strSpeakerName = string.Empty;

        [SerializeField]
        private List<DialogueFlow> m_liDialogueFlows = new List<DialogueFlow>();

        [SerializeField]
        private GameEventTimeline m_finishDialogueTimeline = null;

        public string strSpeakerName
        {
            get { return m_strSpeakerName; }
        }

        /// <summary>
        /// Whether a first encounter dialogue of this speaker was finished.
        /// </summary>
        public bool bFirstEncounterDone
        {
            get; internal set;
        }

        /// <summary>
        /// _goInteractor talks to the speaker.
        /// </summary>
        public void StartDialogue(GameObject _goInteractor)
        {
            DialogueHandler.StartDialogueSequence(new DialogueSequenceData
            {
                m_dialogueSpeaker = this,
                m_goInteractor = _goInteractor,
                m_bIsFirstEncounter = !bFirstEncounterDone,
                m_liDialogueFlows = m_liDialogueFlows,
                m_finishDialogueTimeline = m_finishDialogueTimeline
            });
        }
    }
}
