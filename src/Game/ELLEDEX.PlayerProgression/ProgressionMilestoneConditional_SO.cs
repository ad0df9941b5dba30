using ELLEDEX.PlayerProgression.Conditions;
using UnityEngine;

namespace ELLEDEX.PlayerProgression
{
    /// <summary>
    /// A milestone that also counts as unlocked while its conditions are met.
    /// </summary>
    public class ProgressionMilestoneConditional_SO : ProgressionMilestoneBase_SO
    {
        [SerializeField]
        private ProgressionMilestoneDataConditionList m_unlockConditionList = new ProgressionMilestoneDataConditionList(bWithPlayerFilter: false);

        public bool bUnlockConditionsMet()
        {
            return m_unlockConditionList.bCheckProgressionConditions();
        }
    }
}
