namespace ELLEDEX.DialogueSystem
{
    /// <summary>
    /// Starts and ends the talks with speakers: whether a dialogue is running, with events when a talk starts and when
    /// that changes.
    /// </summary>
    public static class DialogueHandler
    {
        public delegate void IsInDialogueChangedEvent(bool _bIsInDialogue);
        public delegate void DialogueSequenceStartedEvent(DialogueSequenceData _dialogueSequenceData);

        public static event IsInDialogueChangedEvent OnIsInDialogueChanged;
        public static event DialogueSequenceStartedEvent OnDialogueSequenceStarted;

        private static bool s_bIsInDialogue = false;

        /// <summary>
        /// Whether the camera moves to the speakers when a talk starts and back when it ends (developers can turn it off).
        /// </summary>
        public static bool s_bEnableDialogueCameraTransitions { get; set; } = true;

        public static void SetIsInDialogue(bool _bIsInDialogue)
        {
            // A repeated call with the same state sends no event, so listeners see only real
            // changes.
            if (s_bIsInDialogue == _bIsInDialogue)
            {
                return;
            }
            s_bIsInDialogue = _bIsInDialogue;
            OnIsInDialogueChanged?.Invoke(_bIsInDialogue);
        }

        /// <summary>
        /// A talk starts; the dialogue UI shows it.
        /// </summary>
        public static void StartDialogueSequence(DialogueSequenceData _dialogueSequenceData)
        {
            // The dialogue state changes before the start event, so listeners of the start already
            // see a dialogue running.
            SetIsInDialogue(true);
            OnDialogueSequenceStarted?.Invoke(_dialogueSequenceData);
        }

        /// <summary>
        /// A dialogue of the talk was read to its end; once a first encounter dialogue is, the speaker's later talks
        /// start with their loop dialogues.
        /// </summary>
        public static void FinishDialogue(Dialogue_SO _dialogueSO, DialogueSpeaker _dialogueSpeaker, bool _bFirstEncounter)
        {
            // Only a finished first-encounter dialogue with both a dialogue and a speaker marks
            // the speaker; any other call changes nothing.
            if (_bFirstEncounter && _dialogueSO != null && _dialogueSpeaker != null)
            {
                _dialogueSpeaker.bFirstEncounterDone = true;
            }
        }

        /// <summary>
        /// The talk with the speaker ends. _bStopCameraPresentation is false when the talk goes on in another screen
        /// (a shop opened by it); the handler itself moves no camera.
        /// </summary>
        public static void FinishDialogueSequence(DialogueSpeaker _dialogueSpeaker, bool _bStopCameraPresentation = true)
        {
            // Both parameters are unused here; ending a sequence only clears the dialogue state.
            SetIsInDialogue(false);
        }

        /// <summary>
        /// Forgets the running talk, when the scene that holds the dialogue UI goes.
        /// </summary>
        public static void ClearStatics()
        {
            // Resets without sending OnIsInDialogueChanged, and leaves the event subscribers in
            // place.
            s_bIsInDialogue = false;
        }
    }
}
