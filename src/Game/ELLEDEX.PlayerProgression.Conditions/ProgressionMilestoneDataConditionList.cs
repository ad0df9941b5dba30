using System;
using System.Collections.Generic;
using ELLEDEX.DataConditions;
using UnityEngine;

namespace ELLEDEX.PlayerProgression.Conditions
{
    /// <summary>
    /// Conditions on the unlocked progression milestones; event based, it checks again whenever a milestone is unlocked.
    /// </summary>
    [Serializable]
    public class ProgressionMilestoneDataConditionList : GenericDataConditionList<IProgressionMilestoneDataCondition, PlayerProgressionConditionMockClass>
    {
        public static readonly PlayerProgressionConditionMockClass s_mockCheckTarget = new PlayerProgressionConditionMockClass();

        [SerializeField]
        private List<ProgressionMilestoneUnlockedCondition> m_liConditions = new List<ProgressionMilestoneUnlockedCondition>();

        /// <summary>
        /// For the scene loading and copying, which create the list before filling its fields.
        /// </summary>
        private ProgressionMilestoneDataConditionList()
        {
        }

        /// <summary>
        /// Progression is shared by the players, so the player filter (bWithPlayerFilter, named so for its callers)
        /// has nothing to filter.
        /// </summary>
        public ProgressionMilestoneDataConditionList(bool bWithPlayerFilter)
        {
        }

        protected override IEnumerable<IProgressionMilestoneDataCondition> Conditions
        {
            get { return m_liConditions; }
        }

        public bool bCheckProgressionConditions()
        {
            return bCheckConditions(s_mockCheckTarget);
        }

        protected override void StartEventListener()
        {
            ProgressionSaveData.OnProgressionMilestoneUnlocked += OnProgressionMilestoneUnlocked;
        }

        protected override void StopEventListener()
        {
            ProgressionSaveData.OnProgressionMilestoneUnlocked -= OnProgressionMilestoneUnlocked;
        }

        private void OnProgressionMilestoneUnlocked(ProgressionMilestoneBase_SO _milestoneSO)
        {
            UpdateEventBasedConditionMetState();
        }
    }
}
