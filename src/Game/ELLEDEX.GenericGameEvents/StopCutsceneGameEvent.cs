using System;

namespace ELLEDEX.GenericGameEvents
{
    /// <summary>
    /// Raised when the cutscene that is playing stops; the story goes on from there.
    /// </summary>
    public static class StopCutsceneGameEvent
    {
        public static event Action OnStopCutscene;

        public static void StopCutscene()
        {
            OnStopCutscene?.Invoke();
        }
    }
}
