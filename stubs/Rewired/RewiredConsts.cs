// Stand-in for the constants that Rewired generates from the game's input manager (not available here): the ids of
// the actions that the scene's components are set to.
namespace RewiredConsts
{
    public static class Actions
    {
        public const int TogglePause = 0;
        public const int UISubmit = 1;
        public const int UICancel = 2;
        public const int ToggleSmartphone = 3;
        public const int AppShortcut1 = 4;
        public const int AppShortcut2 = 5;
        public const int AppShortcut3 = 6;
        public const int AppShortcut4 = 7;
        public const int ConfirmSelection = 13;
        public const int RotateCharacter = 14;
        public const int ToggleCharacterGender = 15;
        public const int DropArtifacts = 17;
        public const int DropConsumable = 18;
        public const int IgnoreExtraSpell = 19;
        public const int UnignoreExtraSpell = 20;
        public const int SwitchArtifactPage = 21;
        public const int ClearImprint = 22;
        public const int ReleaseCompanion = 23;
        public const int UISwitchLeftPrimary = 24;
        public const int UISwitchRightPrimary = 25;
        public const int UISwitchLeftSecondary = 26;
        public const int UISwitchRightSecondary = 27;
        public const int Interact = 28;
        public const int MoveCameraHorizontal = 29;
        public const int MoveCameraVertical = 30;
        public const int CameraDragMovement = 31;
    }
}
