namespace ELLEDEX.DungeonSystem
{
    /// <summary>
    /// The players enter the dungeon.
    /// </summary>
    public static class EnterDungeonGameEvent
    {
        /// <summary>
        /// Whether a dungeon modifier is on for the run the players enter.
        /// </summary>
        public static bool s_bDungeonModifierActive = false;
    }
}
