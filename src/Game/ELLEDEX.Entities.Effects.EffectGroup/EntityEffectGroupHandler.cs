using System.Collections.Generic;
using LB_Utility.Unity.EventManager;
using UnityEngine;

namespace ELLEDEX.Entities.Effects.EffectGroup
{
    /// <summary>
    /// The effect groups applied to an entity: those with a duration count their time and are removed when it is up.
    /// </summary>
    public class EntityEffectGroupHandler : EntitySubComponent
    {
        private readonly List<EntityEffectGroup> m_liActiveEffectGroups = new List<EntityEffectGroup>();

        public void ApplyEffectGroup(EntityEffectGroup _effectGroup)
        {
            m_liActiveEffectGroups.Add(_effectGroup);
            UnityEventManager<EntityEffectGroupEvent>.Instance.TriggerEvent(new EntityEffectGroupAppliedEvent { m_effectGroupInstance = _effectGroup });
        }

        private void Update()
        {
            for (int i = m_liActiveEffectGroups.Count - 1; i >= 0; i--)
            {
                EntityEffectGroup effectGroup = m_liActiveEffectGroups[i];
                if (effectGroup.eDurationType != EntityEffectDataEnums.DurationType.Duration)
                {
                    continue;
                }
                effectGroup.fTimeSinceApplied = Mathf.Min(effectGroup.fTimeSinceApplied + Time.deltaTime, effectGroup.fCalculatedDuration);
                UnityEventManager<EntityEffectGroupEvent>.Instance.TriggerEvent(new EntityEffectGroupUpdatedEvent { m_effectGroupInstance = effectGroup });
                if (effectGroup.fTimeSinceApplied >= effectGroup.fCalculatedDuration)
                {
                    m_liActiveEffectGroups.RemoveAt(i);
                    UnityEventManager<EntityEffectGroupEvent>.Instance.TriggerEvent(new EntityEffectGroupRemovedEvent { m_effectGroupInstance = effectGroup });
                }
            }
        }
    }
}
