using System;
using System.Collections.Generic;

namespace ELLEDEX.DataConditions
{
    /// <summary>
    /// Conditions that are met together when each of them is met (an empty list is met). Checked once, or event based:
    /// then the list listens for the changes its conditions depend on and tells its listener whenever the met state
    /// changes, until the state change is disabled or the list is disposed.
    /// </summary>
    [Serializable]
    public abstract class GenericDataConditionList<TCondition, TTarget> : IDisposable where TCondition : IDataCondition<TTarget>
    {
        private TTarget m_checkTarget;
        private Action<GenericDataConditionList<TCondition, TTarget>, bool> m_onConditionsMetStateChanged;
        private bool m_bConditionsMet = false;
        private bool m_bListening = false;

        protected abstract IEnumerable<TCondition> Conditions
        {
            get;
        }

        public bool bCheckConditions(TTarget _checkTarget)
        {
            foreach (TCondition condition in Conditions)
            {
                if (!condition.bGetConditionMetState(_checkTarget))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Starts checking for _checkTarget whenever the conditions may have changed, calling
        /// _onConditionsMetStateChanged when the met state changes; returns whether they are met now.
        /// </summary>
        public bool bInitializeConditionsEventBased(TTarget _checkTarget, Action<GenericDataConditionList<TCondition, TTarget>, bool> _onConditionsMetStateChanged)
        {
            m_checkTarget = _checkTarget;
            m_onConditionsMetStateChanged = _onConditionsMetStateChanged;
            m_bConditionsMet = bCheckConditions(_checkTarget);
            if (!m_bListening)
            {
                m_bListening = true;
                StartEventListener();
            }
            return m_bConditionsMet;
        }

        /// <summary>
        /// Stops telling the listener about changes of the met state.
        /// </summary>
        public void DisableEventBasedConditionStateChange()
        {
            m_onConditionsMetStateChanged = null;
        }

        /// <summary>
        /// Stops listening for changes of the conditions.
        /// </summary>
        public void Dispose()
        {
            if (m_bListening)
            {
                m_bListening = false;
                StopEventListener();
            }
            m_onConditionsMetStateChanged = null;
        }

        /// <summary>
        /// Checks again, after a change the conditions depend on, and tells the listener if the met state changed.
        /// </summary>
        protected void UpdateEventBasedConditionMetState()
        {
            bool bConditionsMet = bCheckConditions(m_checkTarget);
            if (bConditionsMet == m_bConditionsMet)
            {
                return;
            }
            m_bConditionsMet = bConditionsMet;
            m_onConditionsMetStateChanged?.Invoke(this, bConditionsMet);
        }

        protected abstract void StartEventListener();

        protected abstract void StopEventListener();
    }
}
