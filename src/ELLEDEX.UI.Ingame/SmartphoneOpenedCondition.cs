/*
 * The condition is met when the player whose smartphone is open, as given by
 * SmartphoneUI.iOpenSmartphonePlayerId, is the target entity's player. Both comparers are
 * VoidComparer, so there is no compare value to configure. When not event based, the condition
 * subscribes itself to SmartphoneUI.OnSmartphoneOpened on initialization, re-evaluates on each
 * opening, and unsubscribes on dispose.
 */
using ELLEDEX.AbilityEffects;
using ELLEDEX.DataConditions.GenericDataConditionComparers;
using ELLEDEX.Entities;
using ELLEDEX.Entities.DataConditions;
using ELLEDEX.UI.Ingame.Smartphone;


namespace ELLEDEX.UI.Ingame
{
    /// <summary>
    /// use for example in mail app notification
    /// </summary>
    public class SmartphoneOpenedCondition : EntityDataConditionBase<VoidComparer, VoidComparer>
    {
        protected override bool bNeedsEventListenerTarget { get { return false; } }

        public override EffectBlockMessageData GetScrollingErrorTextData(EffectApplicationCondition _eApplicationCondition)
        {
            // Returns a default message data object rather than describing why the condition
            // failed.
            return new EffectBlockMessageData();
        }

        protected override void InitializeInternal(Entity _checkSource)
        {
            if (!m_bEventBased)
            {
                m_eventListenerTarget = _checkSource;
                StartEventListener();
            }
        }

        protected override bool bGetConditionMetStateInternal(Entity _checkTarget, Entity _checkSource = null)
        {
            // Only the target's player id is compared; _checkSource is not used.
            return SmartphoneUI.iOpenSmartphonePlayerId == _checkTarget.iPlayerId;
        }

        protected override void StartEventListener()
        {
            SmartphoneUI.OnSmartphoneOpened += OnSmartphoneOpened;
        }

        private void OnSmartphoneOpened(SmartphoneUI _smartphoneUI)
        {
            UpdateEventBasedConditionMetState();
        }

        protected override void StopEventListener()
        {
            SmartphoneUI.OnSmartphoneOpened -= OnSmartphoneOpened;
        }

        /// <summary>
        /// Holds no data of its own to reset.
        /// </summary>
        public override void ResetData() { }

        protected override void DisposeInternal()
        {
            if (!m_bEventBased)
            {
                StopEventListener();
            }
        }
    }
}
