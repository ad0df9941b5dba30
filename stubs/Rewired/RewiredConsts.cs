// Stand-in for the constants that Rewired generates from the game's input manager (not available here): the ids of
// the actions that the scene's components are set to.
namespace RewiredConsts
{
    public static class Actions
    {
        public const int TogglePause = 0;
        public const int UISubmit = 1;
        public const int UICancel = 2;
    }
}
