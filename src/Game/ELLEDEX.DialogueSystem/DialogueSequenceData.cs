using System.Collections.Generic;
using ELLEDEX.GenericGameEvents;
using UnityEngine;

namespace ELLEDEX.DialogueSystem
{
    /// <summary>
    /// A talk with a speaker: who talks to whom, its dialogue flows, and the timeline played at its end.
    /// </summary>
    public class DialogueSequenceData
    {
        public DialogueSpeaker m_dialogueSpeaker;
        public GameObject m_goInteractor;
        public bool m_bIsFirstEncounter;
        public List<DialogueFlow> m_liDialogueFlows;
        public GameEventTimeline m_finishDialogueTimeline;
    }
}
