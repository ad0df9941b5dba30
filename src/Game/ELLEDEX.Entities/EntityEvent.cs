using System.Collections.Generic;
using ELLEDEX.AbilityEffects;
using UnityEngine;

namespace ELLEDEX.Entities
{
    /// <summary>
    /// Base of the events about an entity (m_entitySender).
    /// </summary>
    public class EntityEvent
    {
        public Entity m_entitySender;
    }

    /// <summary>
    /// m_entitySender is about to take m_fDamage of m_eDamageType: the hit's damage times the entity's damage
    /// multiplier (m_bEntityIsVulnerable when it is above 1).
    /// </summary>
    public class EntityTakeDamageEvent : EntityEvent
    {
        public float m_fDamage;
        public EntityDataEnums.DamageType m_eDamageType;
        public float m_fDamageMultiplier = 1f;
        public bool m_bEntityIsVulnerable;
        public bool m_bHideHitpointChanges;

        /// <summary>
        /// The damage to shield and health together.
        /// </summary>
        public float fGetTotalDamageToAllHealthTypes()
        {
            return m_fDamage;
        }
    }

    /// <summary>
    /// The health of m_entitySender changed by m_fActualModifyAmount other than by a hit (e.g. a heal);
    /// m_bCausedByDamageEffect when an effect dealt it as damage.
    /// </summary>
    public class EntityHitpointModifiedEvent : EntityEvent
    {
        public float m_fActualModifyAmount;
        public bool m_bCausedByDamageEffect;
        public bool m_bHideHitpointChange;
    }

    /// <summary>
    /// Effects on m_entitySender were blocked, each with the message why (m_liMessageDatas, or the one messageData).
    /// </summary>
    public class EntityEffectsBlockedEvent : EntityEvent
    {
        public List<EffectBlockMessageData> m_liMessageDatas;
        public EffectBlockMessageData messageData;
    }

    /// <summary>
    /// The mana of m_entitySender changed from m_iManaBeforeChange to m_iManaValue (of m_iMaxMana).
    /// </summary>
    public class EntityManaChangedEvent : EntityEvent
    {
        public int m_iManaValue;
        public int m_iManaBeforeChange;
        public int m_iMaxMana;
    }

    /// <summary>
    /// m_entitySender came into the world; m_iRewiredPlayer is the player whose character it is, -1 for none.
    /// </summary>
    public class EntitySpawnedEvent : EntityEvent
    {
        public int m_iRewiredPlayer = -1;
    }

    /// <summary>
    /// Sent just before EntitySpawnedEvent, for what must be ready before the entity's spawn is handled.
    /// </summary>
    public class BeforeEntitySpawnedEvent : EntitySpawnedEvent
    {
    }

    /// <summary>
    /// m_entitySender lost all its health.
    /// </summary>
    public class EntityDefeatedEvent : EntityEvent
    {
    }

    /// <summary>
    /// m_entitySender, defeated, has health again.
    /// </summary>
    public class EntityRestoredEvent : EntityEvent
    {
    }

    /// <summary>
    /// m_entitySender is gone from the world.
    /// </summary>
    public class EntityDestroyedEvent : EntityEvent
    {
    }

    /// <summary>
    /// m_entitySender now fights at a player's side.
    /// </summary>
    public class EntityBecameCompanionEvent : EntityEvent
    {
    }

    /// <summary>
    /// m_entitySender started casting the ability with m_abilityIcon (m_bRecovery: started recovering from it);
    /// m_bShowChargeBar when the ability shows a cast bar.
    /// </summary>
    public class EntityStartCastingEvent : EntityEvent
    {
        public Sprite m_abilityIcon;
        public bool m_bRecovery;
        public bool m_bShowChargeBar;
    }

    /// <summary>
    /// The cast (or recovery, m_bRecovery) of m_entitySender is m_fProgress (0 to 1) done.
    /// </summary>
    public class EntityUpdateCastEvent : EntityEvent
    {
        public float m_fProgress;
        public bool m_bRecovery;
        public bool m_bShowChargeBar;
    }

    /// <summary>
    /// m_entitySender finished casting and recovering.
    /// </summary>
    public class EntityStopCastingEvent : EntityEvent
    {
        public bool m_bShowChargeBar;
    }
}
