namespace ELLEDEX.Artifacts
{
    /// <summary>
    /// Why a player's artifacts changed: picked up, dropped, or loaded with a saved game.
    /// </summary>
    public enum ArtifactChangeSource
    {
        PickedUp,
        Dropped,
        /// <summary>
        /// Restored with saved state rather than changed by the player.
        /// </summary>
        Loaded
    }
}
