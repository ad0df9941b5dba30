using ELLEDEX.TaskSystem;

namespace ELLEDEX.DungeonSystem
{
    /// <summary>
    /// Chooses the challenges of a floor; a forced challenge is taken by the next run instead.
    /// </summary>
    public static class DungeonChallengeSelector
    {
        public static TaskBase_SO s_forcedCombatChallenge = null;

        public static TaskBase_SO s_forcedExplorationChallenge = null;
    }
}
