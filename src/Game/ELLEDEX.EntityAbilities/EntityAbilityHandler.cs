using System;
using System.Collections.Generic;
using ELLEDEX.Entities;
using ELLEDEX.Entities.SubComponents;
using ELLEDEX.EntityAbilities.AbilityStateMachine;
using LB_Utility.Unity.EventManager;
using UnityEngine;

namespace ELLEDEX.EntityAbilities
{
    /// <summary>
    /// Casts the spells of an entity: a cast takes the spell's mana and lasts its cast time, then the spell recovers for
    /// its recovery time before it can be cast again. Tells when a cast starts and finishes and, each frame, how far
    /// the recovering spells are; the entity's cast bar follows the last cast and its recovery (EntityStartCastingEvent,
    /// EntityUpdateCastEvent, EntityStopCastingEvent).
    /// </summary>
    public class EntityAbilityHandler : EntitySubComponent
    {
        public enum FinishUsingAbilityMode
        {
            Completed
        }

        public event Action<AbilityUsageData> OnStartedCastSequence;
        public event Action<FinishUsingAbilityMode, AbilityUsageData> OnBeforeCastSequenceFinished;
        public event Action<List<IAbilityGetter>, List<(float, float)>> OnSpellRecoveryUpdate;

        private AbilityUsageData m_castingAbility = null;
        private float m_fCastTime = 0f;
        private readonly List<IAbilityGetter> m_liSpellsInRecovery = new List<IAbilityGetter>();
        // Per recovering spell: the time it has recovered and its recovery time.
        private readonly List<(float, float)> m_liSpellRecoveryTimes = new List<(float, float)>();
        private SpellAbility m_castBarSpell = null;

        /// <summary>
        /// Starts casting the spell of _usageData; false while another cast runs, while the spell recovers, for what
        /// is not a spell, and when the entity has too little mana (a player's entity then shows it).
        /// </summary>
        public bool bTryUseAbility(AbilityUsageData _usageData)
        {
            if (m_castingAbility != null || !(_usageData.Ability is SpellAbility spell) || m_liSpellsInRecovery.Contains(spell))
            {
                return false;
            }
            if (!Entity.bTryGetSubComponent(out EntityAbilityResource resource) || !resource.bTrySpendMana(spell.iManaCost))
            {
                if (Entity.iPlayerId >= 0)
                {
                    EntityAbilityStateMachine.PlayOutOfManaFx(Entity.iPlayerId);
                }
                return false;
            }
            m_castingAbility = _usageData;
            m_fCastTime = 0f;
            m_castBarSpell = spell;
            OnStartedCastSequence?.Invoke(_usageData);
            TriggerCastBarEvent(new EntityStartCastingEvent { m_abilityIcon = spell.GetIcon(), m_bShowChargeBar = spell.bShowCastBar });
            return true;
        }

        private void Update()
        {
            if (m_castingAbility != null)
            {
                SpellAbility spell = (SpellAbility)m_castingAbility.Ability;
                m_fCastTime += Time.deltaTime;
                TriggerCastBarEvent(new EntityUpdateCastEvent { m_fProgress = Mathf.Min(1f, m_fCastTime / spell.fCastTime), m_bShowChargeBar = spell.bShowCastBar });
                if (m_fCastTime >= spell.fCastTime)
                {
                    AbilityUsageData finishedAbility = m_castingAbility;
                    m_castingAbility = null;
                    OnBeforeCastSequenceFinished?.Invoke(FinishUsingAbilityMode.Completed, finishedAbility);
                    m_liSpellsInRecovery.Add(spell);
                    m_liSpellRecoveryTimes.Add((0f, spell.fRecoveryTime));
                    TriggerCastBarEvent(new EntityStartCastingEvent { m_abilityIcon = spell.GetIcon(), m_bRecovery = true, m_bShowChargeBar = spell.bShowCastBar });
                }
            }
            if (m_liSpellsInRecovery.Count == 0)
            {
                return;
            }
            for (int i = 0; i < m_liSpellRecoveryTimes.Count; i++)
            {
                (float fTime, float fDuration) = m_liSpellRecoveryTimes[i];
                m_liSpellRecoveryTimes[i] = (Mathf.Min(fTime + Time.deltaTime, fDuration), fDuration);
            }
            OnSpellRecoveryUpdate?.Invoke(m_liSpellsInRecovery, m_liSpellRecoveryTimes);
            int iCastBarSpell = m_liSpellsInRecovery.IndexOf(m_castBarSpell);
            if (iCastBarSpell >= 0 && m_castingAbility == null)
            {
                (float fTime, float fDuration) = m_liSpellRecoveryTimes[iCastBarSpell];
                TriggerCastBarEvent(new EntityUpdateCastEvent { m_fProgress = fTime / fDuration, m_bRecovery = true, m_bShowChargeBar = m_castBarSpell.bShowCastBar });
            }
            for (int i = m_liSpellsInRecovery.Count - 1; i >= 0; i--)
            {
                if (m_liSpellRecoveryTimes[i].Item1 >= m_liSpellRecoveryTimes[i].Item2)
                {
                    if (i == iCastBarSpell && m_castingAbility == null)
                    {
                        TriggerCastBarEvent(new EntityStopCastingEvent { m_bShowChargeBar = m_castBarSpell.bShowCastBar });
                    }
                    m_liSpellsInRecovery.RemoveAt(i);
                    m_liSpellRecoveryTimes.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Sends an event of the entity's cast bar.
        /// </summary>
        private void TriggerCastBarEvent(EntityEvent _event)
        {
            _event.m_entitySender = Entity;
            UnityEventManager<EntityEvent>.Instance.TriggerEvent(_event);
        }
    }
}
