using System;
using LB_Utility.Unity.EventManager;
using UnityEngine;

namespace ELLEDEX.Entities.SubComponents
{
    /// <summary>
    /// The mana an entity casts its spells with; it starts full. Every change is sent as an EntityManaChangedEvent, and
    /// the max mana of a player's entity is told through s_MaxManaChanged.
    /// </summary>
    public class EntityAbilityResource : EntitySubComponent
    {
        public static event Action<int> s_MaxManaChanged;

        [SerializeField, Min(0)]
        private int m_iMaxMana = 300;

        private int m_iMana;

        private void Awake()
        {
            m_iMana = m_iMaxMana;
        }

        /// <summary>
        /// Takes _iAmount of mana; false, with nothing taken, when the entity has less.
        /// </summary>
        public bool bTrySpendMana(int _iAmount)
        {
            if (_iAmount > m_iMana)
            {
                return false;
            }
            SetMana(m_iMana - _iAmount);
            return true;
        }

        public void RestoreMana(int _iAmount)
        {
            SetMana(Mathf.Min(m_iMaxMana, m_iMana + _iAmount));
        }

        public void SetMaxMana(int _iMaxMana)
        {
            m_iMaxMana = _iMaxMana;
            TellMaxMana();
            SetMana(Mathf.Min(m_iMana, m_iMaxMana));
        }

        /// <summary>
        /// A player took control of the entity: the player's mana display shows its mana from now on.
        /// </summary>
        internal void OnPossessed()
        {
            TellMaxMana();
            SetMana(m_iMana);
        }

        private void TellMaxMana()
        {
            if (Entity.iPlayerId >= 0)
            {
                s_MaxManaChanged?.Invoke(m_iMaxMana);
            }
        }

        private void SetMana(int _iMana)
        {
            int iManaBeforeChange = m_iMana;
            m_iMana = _iMana;
            UnityEventManager<EntityEvent>.Instance.TriggerEvent(new EntityManaChangedEvent
            {
                m_entitySender = Entity,
                m_iManaValue = m_iMana,
                m_iManaBeforeChange = iManaBeforeChange,
                m_iMaxMana = m_iMaxMana
            });
        }
    }
}
