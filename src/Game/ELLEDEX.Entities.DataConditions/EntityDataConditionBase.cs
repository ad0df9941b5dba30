using System;
using ELLEDEX.AbilityEffects;
using ELLEDEX.DataConditions.GenericDataConditionComparers;

namespace ELLEDEX.Entities.DataConditions
{
    /// <summary>
    /// A condition checked on an entity (the check target), optionally against another (the check source). An event
    /// based condition listens for what may change its state and raises OnConditionMetStateChanged when the state changes.
    /// </summary>
    public abstract class EntityDataConditionBase<TComparer, TValueComparer> : IEntityDataCondition
    {
        /// <summary>
        /// Raised by an event based condition with its new state.
        /// </summary>
        public event Action<bool> OnConditionMetStateChanged;

        protected bool m_bEventBased = false;
        protected Entity m_eventListenerTarget = null;

        private bool m_bConditionMet = false;

        /// <summary>
        /// Whether the event listener needs the check source as its target.
        /// </summary>
        protected virtual bool bNeedsEventListenerTarget
        {
            get { return true; }
        }

        public void Initialize(Entity _checkSource, bool _bEventBased)
        {
            m_bEventBased = _bEventBased;
            InitializeInternal(_checkSource);
            if (m_bEventBased)
            {
                if (bNeedsEventListenerTarget)
                {
                    m_eventListenerTarget = _checkSource;
                }
                m_bConditionMet = m_eventListenerTarget != null && bGetConditionMetStateInternal(m_eventListenerTarget);
                StartEventListener();
            }
        }

        public bool bGetConditionMetState(Entity _checkTarget, Entity _checkSource = null)
        {
            return bGetConditionMetStateInternal(_checkTarget, _checkSource);
        }

        public void Dispose()
        {
            if (m_bEventBased)
            {
                StopEventListener();
            }
            DisposeInternal();
        }

        public abstract EffectBlockMessageData GetScrollingErrorTextData(EffectApplicationCondition _eApplicationCondition);

        public abstract void ResetData();

        protected virtual void InitializeInternal(Entity _checkSource)
        {
        }

        protected abstract bool bGetConditionMetStateInternal(Entity _checkTarget, Entity _checkSource = null);

        protected abstract void StartEventListener();

        protected abstract void StopEventListener();

        protected virtual void DisposeInternal()
        {
        }

        /// <summary>
        /// Checks the condition on the event listener target again and raises OnConditionMetStateChanged if it changed.
        /// </summary>
        protected void UpdateEventBasedConditionMetState()
        {
            bool bConditionMet = m_eventListenerTarget != null && bGetConditionMetStateInternal(m_eventListenerTarget);
            if (bConditionMet == m_bConditionMet)
            {
                return;
            }
            m_bConditionMet = bConditionMet;
            OnConditionMetStateChanged?.Invoke(bConditionMet);
        }
    }
}
