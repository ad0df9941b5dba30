using ELLEDEX.Keywords;
using UnityEngine;

namespace ELLEDEX.Entities.Effects.EffectGroup
{
    /// <summary>
    /// A group of effects applied to an entity under a keyword (such as burning), shown by the keyword's icon; one with
    /// a duration ends when its time is up.
    /// </summary>
    public class EntityEffectGroup
    {
        public EntityEffectGroup(Entity _entityTarget, Keyword _keyword, EntityEffectDataEnums.DurationType _eDurationType, float _fDuration, bool _bHideInUi)
        {
            EntityTarget = _entityTarget;
            Keyword = _keyword;
            eDurationType = _eDurationType;
            fCalculatedDuration = _fDuration;
            bHideInUi = _bHideInUi;
        }

        public Entity EntityTarget
        {
            get;
        }

        public Keyword Keyword
        {
            get;
        }

        public Sprite Icon
        {
            get { return Keyword.Icon; }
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
