using System;

namespace ELLEDEX.GameState
{
    /// <summary>
    /// Raised when a cutscene starts; open menus close for it.
    /// </summary>
    public static class StartCutsceneGameEvent
    {
        public static event Action OnStartCutscene;

        public static void Invoke()
        {
            OnStartCutscene?.Invoke();
        }
    }
}
