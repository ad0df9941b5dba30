namespace ELLEDEX.Entities
{
    /// <summary>
    /// The line from a player's entity to its target; developers can hide it.
    /// </summary>
    public class PlayerTargetingLine
    {
        public static bool s_bDebugHideIndicator { get; set; }
    }
}
