/*
 * Keeps a player's resource amounts in a dictionary, where a resource that was never changed reads
 * as 0. Every nonzero change stores the new total and fires a PlayerResourceModifiedEvent through
 * the PlayerEvent event manager, with both the change and the total. ResetNonPersistentResources
 * sets the run-only resources to zero through that same path, so listeners see each drop.
 */
using System.Collections.Generic;
using ELLEDEX.Entities.PossessionSystem;
using LB_Utility.Unity.EventManager;

namespace ELLEDEX.PlayerProgression
{
    /// <summary>
    /// The amounts of the resources one player holds. Every change is sent as a PlayerResourceModifiedEvent.
    /// </summary>
    public class PlayerResources
    {
        public enum ResourceType
        {
            Experience,
            Currency,
            Credit,
            Gold,
            HealingPotion,
            VehicleFuel
        }

        /// <summary>
        /// The resources that belong to one run and are gone after it.
        /// </summary>
        private static readonly ResourceType[] s_arNonPersistentResources = { ResourceType.Gold, ResourceType.HealingPotion, ResourceType.VehicleFuel };

        private readonly Dictionary<ResourceType, int> m_dictAmounts = new Dictionary<ResourceType, int>();

        public int iExperience
        {
            get { return iGetResource(ResourceType.Experience); }
        }

        public int iCurrency
        {
            get { return iGetResource(ResourceType.Currency); }
        }

        public int iCredit
        {
            get { return iGetResource(ResourceType.Credit); }
        }

        public int iGetResource(ResourceType _eResourceType)
        {
            // TryGetValue leaves iAmount at 0 for a missing key, so no resource needs setting up
            // first.
            m_dictAmounts.TryGetValue(_eResourceType, out int iAmount);
            return iAmount;
        }

        public void ModifyResource(ResourceType _eResourceType, int _iAmount)
        {
            // A zero change returns early and fires no event, for example when resetting a
            // resource that is already 0.
            if (_iAmount == 0)
            {
                return;
            }
            // Nothing bounds the sum: 5 plus -8 stores -3.
            int iNewValue = iGetResource(_eResourceType) + _iAmount;
            m_dictAmounts[_eResourceType] = iNewValue;
            UnityEventManager<PlayerEvent>.Instance.TriggerEvent(new PlayerResourceModifiedEvent(_eResourceType, _iAmount, iNewValue));
        }

        public void ResetNonPersistentResources()
        {
            foreach (ResourceType eResourceType in s_arNonPersistentResources)
            {
                // Adds the negated amount: Gold at 30 gets -30, and the event carries -30 and 0.
                ModifyResource(eResourceType, -iGetResource(eResourceType));
            }
        }
    }

    /// <summary>
    /// A resource of a player changed by m_iAmountChanged to m_iNewValue.
    /// </summary>
    public class PlayerResourceModifiedEvent : PlayerEvent
    {
        public PlayerResources.ResourceType m_eResourceType;
        /// <summary>
        /// This is the change that was applied; m_iNewValue is the total stored after it.
        /// </summary>
        public int m_iAmountChanged;
        public int m_iNewValue;

        public PlayerResourceModifiedEvent(PlayerResources.ResourceType _eResourceType, int _iAmountChanged, int _iNewValue)
        {
            m_eResourceType = _eResourceType;
            m_iAmountChanged = _iAmountChanged;
            m_iNewValue = _iNewValue;
        }
    }
}
