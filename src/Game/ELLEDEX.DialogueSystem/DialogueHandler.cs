namespace ELLEDEX.DialogueSystem
{
    /// <summary>
    /// Whether a dialogue is running, with an event when that changes.
    /// </summary>
    public static class DialogueHandler
    {
        public delegate void IsInDialogueChangedEvent(bool _bIsInDialogue);

        public static event IsInDialogueChangedEvent OnIsInDialogueChanged;

        private static bool s_bIsInDialogue = false;

        public static void SetIsInDialogue(bool _bIsInDialogue)
        {
            if (s_bIsInDialogue == _bIsInDialogue)
            {
                return;
            }
            s_bIsInDialogue = _bIsInDialogue;
            OnIsInDialogueChanged?.Invoke(_bIsInDialogue);
        }
    }
}
