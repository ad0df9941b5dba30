namespace ELLEDEX.PlayerProgression
{
    /// <summary>
    /// Something of the player's progression that can be unlocked and removed again (by the developers' unlock screen),
    /// with the name and description it shows.
    /// </summary>
    public interface IProgressionUnlockable
    {
        string strUnlockableDisplayName { get; }

        string strUnlockableDescription { get; }

        bool bIsUnlocked();

        /// <returns>False if it was unlocked already</returns>
        bool bAddUnlockable();

        /// <returns>False if it was not unlocked</returns>
        bool bRemoveUnlockable();
    }
}
