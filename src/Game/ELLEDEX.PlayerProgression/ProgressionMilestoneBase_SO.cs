using UnityEngine;

namespace ELLEDEX.PlayerProgression
{
    /// <summary>
    /// A step of the player's progression that is unlocked once; it is known by its asset name.
    /// </summary>
    public class ProgressionMilestoneBase_SO : ScriptableObject, IProgressionUnlockable
    {
        [SerializeField]
        private string m_strDescription = "";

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

        #region IProgressionUnlockable

        public string strUnlockableDisplayName
        {
            get { return name; }
        }

        public string strUnlockableDescription
        {
            get { return m_strDescription; }
        }

        public bool bIsUnlocked()
        {
            return bIsMilestoneUnlocked();
        }

        public bool bAddUnlockable()
        {
            return ProgressionSaveData.bUnlockProgressionMilestone(this);
        }

        public bool bRemoveUnlockable()
        {
            return ProgressionSaveData.bRemoveProgressionMilestone(this);
        }

        #endregion
    }
}
