namespace ELLEDEX.Entities
{
    /// <summary>
    /// How a player targets: whether the target is locked hard (it stays until the player lets it go).
    /// </summary>
    public class PlayerTargetingData
    {
        public bool bHardLock
        {
            get; set;
        }
    }
}
