/*
 * Met when the progression save data records its milestone as unlocked; the save data is shared,
 * so no player is checked.
 */
using System;
using UnityEngine;

namespace ELLEDEX.PlayerProgression.Conditions
{
    /// <summary>
    /// Met once its milestone is unlocked.
    /// </summary>
    [Serializable]
    public class ProgressionMilestoneUnlockedCondition : IProgressionMilestoneDataCondition
    {
        [SerializeField]
        private ProgressionMilestoneBase_SO m_milestoneSO = null;

        /// <summary>
        /// _checkTarget is never read, so any target gets the same answer.
        /// </summary>
        public bool bGetConditionMetState(PlayerProgressionConditionMockClass _checkTarget)
        {
            return ProgressionSaveData.bIsProgressionMilestoneUnlocked(m_milestoneSO);
        }
    }
}
