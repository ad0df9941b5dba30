using System;

namespace ELLEDEX.GenericGameEvents
{
    /// <summary>
    /// Raised by the story when the players have finished the game: the game-completed screen is shown.
    /// </summary>
    public static class ShowGameCompletedScreenGameEvent
    {
        public static event Action OnShowScreen;

        public static void Invoke()
        {
            OnShowScreen?.Invoke();
        }
    }
}
