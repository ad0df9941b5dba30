namespace ELLEDEX.Entities
{
    /// <summary>
    /// How a player targets: freely, softly locked on a target that it may lose, or hard locked on one (by the player's
    /// own lock: bManualHardLock).
    /// </summary>
    public class PlayerTargetingData
    {
        public enum TargetingState
        {
            FreeLook,
            SoftLockOn,
            HardLockOn
        }

        public Entity CurrentTarget
        {
            get; set;
        }

        public TargetingState eTargetingState
        {
            get; set;
        }

        public bool bManualHardLock
        {
            get; set;
        }

        public bool bHardLock
        {
            get { return eTargetingState == TargetingState.HardLockOn; }
        }
    }
}
