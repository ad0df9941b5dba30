/*
 * Holds an entity's active effect groups and its immunity keywords. ApplyEffectGroup either blocks
 * a group whose keyword is in the immunity list and sends a blocked event, or adds it and sends
 * applied and keywords-changed events. Update advances only groups of Duration type and sends an
 * updated event for each of them every frame. It removes a group once its time reaches its
 * duration and sends removed and keywords-changed events.
 */
using System.Collections.Generic;
using ELLEDEX.AbilityEffects;
using ELLEDEX.Keywords;
using LB_Utility.Unity.EventManager;
using UnityEngine;

namespace ELLEDEX.Entities.Effects.EffectGroup
{
    /// <summary>
    /// The effect groups applied to an entity: those with a duration count their time and are removed when it is up.
    /// A group whose keyword the entity is immune to is blocked.
    /// </summary>
    public class EntityEffectGroupHandler : EntitySubComponent
    {
        private readonly List<EntityEffectGroup> m_liActiveEffectGroups = new List<EntityEffectGroup>();
        private readonly List<Keyword> m_liImmuneKeywords = new List<Keyword>();

        public void AddImmunity(Keyword _keyword)
        {
            m_liImmuneKeywords.Add(_keyword);
        }

        public void ApplyEffectGroup(EntityEffectGroup _effectGroup)
        {
            // Immunity is checked only here; adding an immunity later does not remove groups that
            // are already active.
            if (m_liImmuneKeywords.Contains(_effectGroup.Keyword))
            {
                UnityEventManager<EntityEvent>.Instance.TriggerEvent(new EntityEffectsBlockedEvent
                {
                    m_entitySender = Entity,
                    messageData = new EffectBlockMessageData { m_strText = "Immune to " + _effectGroup.Keyword.strName }
                });
                return;
            }
            m_liActiveEffectGroups.Add(_effectGroup);
            UnityEventManager<EntityEffectGroupEvent>.Instance.TriggerEvent(new EntityEffectGroupAppliedEvent { m_effectGroupInstance = _effectGroup });
            UnityEventManager<EntityEvent>.Instance.TriggerEvent(new EntityKeywordsChangedEvent
            {
                m_entitySender = Entity,
                m_applicationData = new KeywordApplicationData { m_keyword = _effectGroup.Keyword },
                m_bApplied = true
            });
        }

        private void Update()
        {
            // Walks backwards so that RemoveAt(i) shifts only entries already visited.
            for (int i = m_liActiveEffectGroups.Count - 1; i >= 0; i--)
            {
                EntityEffectGroup effectGroup = m_liActiveEffectGroups[i];
                // Constant groups are never timed or removed here.
                if (effectGroup.eDurationType != EntityEffectDataEnums.DurationType.Duration)
                {
                    continue;
                }
                // The time is clamped to the duration: with a duration of 2, a time of 1.95 and a
                // delta of 0.1, it becomes 2, not 2.05. A duration of 0 gives 0, so such a group
                // sends one updated event and is removed on its first frame.
                effectGroup.fTimeSinceApplied = Mathf.Min(effectGroup.fTimeSinceApplied + Time.deltaTime, effectGroup.fCalculatedDuration);
                UnityEventManager<EntityEffectGroupEvent>.Instance.TriggerEvent(new EntityEffectGroupUpdatedEvent { m_effectGroupInstance = effectGroup });
                if (effectGroup.fTimeSinceApplied >= effectGroup.fCalculatedDuration)
                {
                    m_liActiveEffectGroups.RemoveAt(i);
                    UnityEventManager<EntityEffectGroupEvent>.Instance.TriggerEvent(new EntityEffectGroupRemovedEvent { m_effectGroupInstance = effectGroup });
                    // Unlike on application, m_bApplied is not set to true here.
                    UnityEventManager<EntityEvent>.Instance.TriggerEvent(new EntityKeywordsChangedEvent
                    {
                        m_entitySender = Entity,
                        m_applicationData = new KeywordApplicationData { m_keyword = effectGroup.Keyword }
                    });
                }
            }
        }
    }
}
