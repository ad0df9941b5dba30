using System;
using UnityEngine;

namespace ELLEDEX.PlayerProgression.Conditions
{
    /// <summary>
    /// A condition on the player's progression that compares m_eTCompareValue by m_eTComparer. Event based, it
    /// listens for what may change its state and raises OnConditionMetStateChanged when the state changes.
    /// </summary>
    [Serializable]
    public abstract class ProgressionMilestoneDataConditionBase<TComparer, TCompareValue> : IProgressionMilestoneDataCondition
    {
        public event Action<bool> OnConditionMetStateChanged;

        [SerializeField]
        protected TComparer m_eTComparer = default;
        [SerializeField]
        protected TCompareValue m_eTCompareValue = default;

        private bool m_bEventBased = false;
        private bool m_bConditionMet = false;

        /// <summary>
        /// Whether the event listener needs a check target; progression has none but the mock target.
        /// </summary>
        protected virtual bool bNeedsEventListenerTarget
        {
            get { return true; }
        }

        public bool bGetConditionMetState(PlayerProgressionConditionMockClass _checkTarget)
        {
            return bGetConditionMetStateInternal(_checkTarget);
        }

        public void Initialize(bool _bEventBased)
        {
            m_bEventBased = _bEventBased;
            if (m_bEventBased)
            {
                m_bConditionMet = bGetConditionMetStateInternal(ProgressionMilestoneDataConditionList.s_mockCheckTarget);
                StartEventListener();
            }
        }

        public void Dispose()
        {
            if (m_bEventBased)
            {
                m_bEventBased = false;
                StopEventListener();
            }
        }

        protected abstract bool bGetConditionMetStateInternal(PlayerProgressionConditionMockClass _checkTarget, PlayerProgressionConditionMockClass _checkSource = null);

        protected abstract void StartEventListener();

        protected abstract void StopEventListener();

        /// <summary>
        /// Checks the condition again and raises OnConditionMetStateChanged if it changed.
        /// </summary>
        protected void UpdateEventBasedConditionMetState()
        {
            bool bConditionMet = bGetConditionMetStateInternal(ProgressionMilestoneDataConditionList.s_mockCheckTarget);
            if (bConditionMet == m_bConditionMet)
            {
                return;
            }
            m_bConditionMet = bConditionMet;
            OnConditionMetStateChanged?.Invoke(bConditionMet);
        }
    }
}
