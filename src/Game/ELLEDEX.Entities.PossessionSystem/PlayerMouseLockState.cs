namespace ELLEDEX.Entities.PossessionSystem
{
    /// <summary>
    /// How the player's mouse pointer is held: as the game state wants (Auto), free, locked to the screen centre, or visible.
    /// </summary>
    public enum PlayerMouseLockState
    {
        Auto,
        Free,
        Locked,
        Visible
    }
}
