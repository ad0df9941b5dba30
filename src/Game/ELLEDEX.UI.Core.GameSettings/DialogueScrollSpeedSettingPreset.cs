namespace ELLEDEX.UI.Core.GameSettings
{
    /// <summary>
    /// The game setting of how fast dialogue text is revealed: the seconds between two characters, 0 for at once.
    /// </summary>
    public static class DialogueScrollSpeedSettingPreset
    {
        public delegate void DialogueScrollSpeedChangedEvent(float _fShowNextCharacterInterval);

        public static event DialogueScrollSpeedChangedEvent OnDialogueScrollSpeedChanged;

        public static float fShowNextCharacterInterval
        {
            get; private set;
        } = 0.03f;

        public static void SetShowNextCharacterInterval(float _fShowNextCharacterInterval)
        {
            fShowNextCharacterInterval = _fShowNextCharacterInterval;
            OnDialogueScrollSpeedChanged?.Invoke(_fShowNextCharacterInterval);
        }
    }
}
