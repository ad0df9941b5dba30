using UnityEngine;

namespace ELLEDEX.PlayerProgression
{
    /// <summary>
    /// A step of the player's progression that is unlocked once; it is known by its asset name.
    /// </summary>
    public class ProgressionMilestoneBase_SO : ScriptableObject
    {
        /// <summary>
        /// Whether the player has unlocked this milestone (ProgressionSaveData).
        /// </summary>
        public bool bIsMilestoneUnlocked()
        {
            return ProgressionSaveData.bIsProgressionMilestoneUnlocked(this);
        }

        /// <summary>
        /// The milestone's name, its asset's.
        /// </summary>
        public string strGetName()
        {
            return name;
        }
    }
}
