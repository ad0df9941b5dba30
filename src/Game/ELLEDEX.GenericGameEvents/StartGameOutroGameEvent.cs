using System;

namespace ELLEDEX.GenericGameEvents
{
    /// <summary>
    /// Raised by the story when the game is finished: the outro starts. Its listener calls _loadingScreenCallback
    /// once its screen covers the game, for the story to go on behind it.
    /// </summary>
    public static class StartGameOutroGameEvent
    {
        public static event Action<Action> OnStartOutro;

        public static void Invoke(Action _loadingScreenCallback)
        {
            OnStartOutro?.Invoke(_loadingScreenCallback);
        }
    }
}
