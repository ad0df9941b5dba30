using System;

namespace ELLEDEX.World.Story
{
    /// <summary>
    /// Raised when a player asks for the recap of the story (at the story board in the hub).
    /// </summary>
    public static class OpenStoryRecapGameEvent
    {
        public static event Action OnInvoke;

        public static void Invoke()
        {
            OnInvoke?.Invoke();
        }
    }
}
