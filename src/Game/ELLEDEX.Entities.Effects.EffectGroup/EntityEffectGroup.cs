using UnityEngine;

namespace ELLEDEX.Entities.Effects.EffectGroup
{
    /// <summary>
    /// A group of effects applied to an entity (a keyword such as burning), shown by its icon; one with a duration
    /// ends when its time is up.
    /// </summary>
    public class EntityEffectGroup
    {
        public EntityEffectGroup(Entity _entityTarget, Sprite _icon, EntityEffectDataEnums.DurationType _eDurationType, float _fDuration, bool _bHideInUi)
        {
            EntityTarget = _entityTarget;
            Icon = _icon;
            eDurationType = _eDurationType;
            fCalculatedDuration = _fDuration;
            bHideInUi = _bHideInUi;
        }

        public Entity EntityTarget
        {
            get;
        }

        public Sprite Icon
        {
            get;
        }

        public EntityEffectDataEnums.DurationType eDurationType
        {
            get;
        }

        public float fCalculatedDuration
        {
            get;
        }

        public bool bHideInUi
        {
            get;
        }

        public float fTimeSinceApplied
        {
            get; internal set;
        }
    }

    /// <summary>
    /// Base of the events about an effect group (m_effectGroupInstance), sent through UnityEventManager&lt;EntityEffectGroupEvent&gt;.
    /// </summary>
    public class EntityEffectGroupEvent
    {
        public EntityEffectGroup m_effectGroupInstance;
    }

    public class EntityEffectGroupAppliedEvent : EntityEffectGroupEvent
    {
    }

    /// <summary>
    /// Sent each frame an effect group with a duration lasts.
    /// </summary>
    public class EntityEffectGroupUpdatedEvent : EntityEffectGroupEvent
    {
    }

    public class EntityEffectGroupRemovedEvent : EntityEffectGroupEvent
    {
    }
}
