using System;

namespace ELLEDEX.DungeonSystem
{
    /// <summary>
    /// Raised when the players leave the tutorial dungeon through its exit.
    /// </summary>
    public static class FinishTutorialDungeonGameEvent
    {
        public static event Action OnFinishTutorialDungeon;

        public static void Invoke()
        {
            OnFinishTutorialDungeon?.Invoke();
        }
    }
}
