/*
 * Keeps an entity's health in its shared DataSheetInstance and its shield in a local property, and
 * funnels every health change through SetHealth, the one place that clamps the value and notices
 * the move to or from zero. TakeDamage scales the hit, tells local listeners and then the global
 * event bus, drains the shield, and hands the remainder to SetHealth. Heal and ResetHealth also go
 * through SetHealth. SetMaxHealth instead writes health directly. Awake seeds max and current
 * health into the data sheet instance, so readers of those values see the serialized defaults only
 * after it has run.
 */
using ELLEDEX.Entities.PossessionSystem;
using LB_Utility.Unity.EventManager;
using UnityEngine;

namespace ELLEDEX.Entities.SubComponents
{
    /// <summary>
    /// Health and shield of an entity. Damage takes the shield first, then health; the entity's DataSheetInstance
    /// always holds the current health and maximum health. An entity whose health falls to zero is defeated
    /// (EntityDefeatedEvent, and PlayerDefeatedEvent for a player's entity) and dies unless a player controls it; health
    /// given back restores it (EntityRestoredEvent).
    /// </summary>
    public class EntityHealth : EntitySubComponent
    {
        /// <summary>
        /// Which part of the health a reset restores.
        /// </summary>
        public enum HealthType
        {
            Health,
            Shield,
            All
        }

        public delegate void HealthChangedEvent(float _fNewValue, float _fRelativeHealth);
        public delegate void ShieldChangedEvent(float _fNewShieldValue);
        public delegate void TakeDamageEvent(EntityTakeDamageEvent _event);

        /// <summary>
        /// Raised before damage is taken.
        /// </summary>
        public event TakeDamageEvent OnBeforeTakeDamage;
        public event HealthChangedEvent OnHealthChanged;
        public event HealthChangedEvent OnMaxHealthChanged;
        public event ShieldChangedEvent OnShieldChanged;

        [SerializeField]
        private float m_fMaxHealth = 10f;

        [SerializeField]
        private float m_fStartHealth = 10f;

        [SerializeField]
        private float m_fStartShieldHealth = 0f;

        [SerializeField]
        private Transform m_tHealthDisplayAnchor = null;

        [SerializeField]
        private float m_fDamageMultiplier = 1f;

        /// <summary>
        /// Where the entity's health bar is shown.
        /// </summary>
        public Transform tHealthDisplayAnchor
        {
            get { return m_tHealthDisplayAnchor; }
        }

        public float fCurrentShieldHealth
        {
            get; private set;
        }

        public bool bDefeated
        {
            get { return DataSheetInstance.fHealth <= 0f; }
        }

        private EntityDataSheetInstance DataSheetInstance
        {
            get { return Entity.DataSheetInstance; }
        }

        private float fRelativeHealth
        {
            get { return Entity.fGetRelativeHealth(); }
        }

        private void Awake()
        {
            DataSheetInstance.fMaxHealth = m_fMaxHealth;
            DataSheetInstance.fHealth = Mathf.Clamp(m_fStartHealth, 0f, m_fMaxHealth);
            fCurrentShieldHealth = m_fStartShieldHealth;
        }

        /// <summary>
        /// A hit of _fDamage: the entity takes it times its damage multiplier, the shield first.
        /// </summary>
        public void TakeDamage(float _fDamage, EntityDataEnums.DamageType _eDamageType = EntityDataEnums.DamageType.Physical)
        {
            // The multiplier is applied before the event is built, so listeners see the scaled
            // amount: 4 damage with a multiplier of 1.5 reports and deals 6.
            _fDamage *= m_fDamageMultiplier;
            EntityTakeDamageEvent takeDamageEvent = new EntityTakeDamageEvent
            {
                m_entitySender = Entity,
                m_fDamage = _fDamage,
                m_eDamageType = _eDamageType,
                m_fDamageMultiplier = m_fDamageMultiplier,
                m_bEntityIsVulnerable = m_fDamageMultiplier > 1f
            };
            // Local handlers run before the global event and before any value changes. The amount
            // taken is the local _fDamage, so a handler that edits m_fDamage does not change what
            // is taken.
            OnBeforeTakeDamage?.Invoke(takeDamageEvent);
            UnityEventManager<EntityEvent>.Instance.TriggerEvent(takeDamageEvent);
            // With 3 shield and 6 damage, the shield drops to 0 and health loses 3. With 5 shield
            // and 2 damage, the shield drops to 3 and health gets an unchanged value, which
            // SetHealth ignores.
            float fShieldDamage = Mathf.Min(fCurrentShieldHealth, _fDamage);
            if (fShieldDamage > 0f)
            {
                fCurrentShieldHealth -= fShieldDamage;
                OnShieldChanged?.Invoke(fCurrentShieldHealth);
            }
            SetHealth(DataSheetInstance.fHealth - (_fDamage - fShieldDamage));
        }

        public void Heal(float _fAmount)
        {
            float fHealthBefore = DataSheetInstance.fHealth;
            SetHealth(DataSheetInstance.fHealth + _fAmount);
            // SetHealth clamps to the maximum, so only the amount actually gained is reported. At
            // 9 of 10, a heal of 5 reports 1, and a heal at full health reports nothing.
            if (DataSheetInstance.fHealth == fHealthBefore)
            {
                return;
            }
            UnityEventManager<EntityEvent>.Instance.TriggerEvent(new EntityHitpointModifiedEvent
            {
                m_entitySender = Entity,
                m_fActualModifyAmount = DataSheetInstance.fHealth - fHealthBefore
            });
        }

        /// <summary>
        /// The entity takes damage times _fMultiplier from now on: a resistance below 1, a vulnerability above.
        /// </summary>
        public void SetDamageMultiplier(float _fMultiplier)
        {
            m_fDamageMultiplier = _fMultiplier;
        }

        public void AddShield(float _fAmount)
        {
            // A negative amount lowers the shield but never below 0; OnShieldChanged fires even
            // when the value did not move.
            fCurrentShieldHealth = Mathf.Max(0f, fCurrentShieldHealth + _fAmount);
            OnShieldChanged?.Invoke(fCurrentShieldHealth);
        }

        public void ResetHealth(HealthType _eHealthType)
        {
            // Health and All refill health to the maximum. Shield and All put the shield back to
            // its start value, which is not a cap.
            if (_eHealthType != HealthType.Shield)
            {
                SetHealth(DataSheetInstance.fMaxHealth);
            }
            if (_eHealthType != HealthType.Health)
            {
                fCurrentShieldHealth = m_fStartShieldHealth;
                OnShieldChanged?.Invoke(fCurrentShieldHealth);
            }
        }

        public void SetMaxHealth(float _fMaxHealth)
        {
            // Health is clamped here without SetHealth, so no OnHealthChanged, defeat or restore
            // event fires, even when the maximum becomes 0.
            DataSheetInstance.fMaxHealth = Mathf.Max(0f, _fMaxHealth);
            DataSheetInstance.fHealth = Mathf.Min(DataSheetInstance.fHealth, DataSheetInstance.fMaxHealth);
            OnMaxHealthChanged?.Invoke(DataSheetInstance.fMaxHealth, fRelativeHealth);
        }

        private void SetHealth(float _fHealth)
        {
            // Out-of-range values are clamped. An unchanged result returns early, so repeated hits
            // at 0 health or heals at full send no events.
            float fHealth = Mathf.Clamp(_fHealth, 0f, DataSheetInstance.fMaxHealth);
            if (fHealth == DataSheetInstance.fHealth)
            {
                return;
            }
            // The defeated state is read before the write so that both crossings can be detected:
            // from 0 upward (restored) and down to 0 (defeated).
            bool bWasDefeated = bDefeated;
            DataSheetInstance.fHealth = fHealth;
            OnHealthChanged?.Invoke(fHealth, fRelativeHealth);
            if (bWasDefeated && !bDefeated)
            {
                UnityEventManager<EntityEvent>.Instance.TriggerEvent(new EntityRestoredEvent { m_entitySender = Entity });
            }
            // Defeat is handled only on the step from above 0 to 0, never again while health stays
            // at 0.
            if (bWasDefeated || !bDefeated)
            {
                return;
            }
            UnityEventManager<EntityEvent>.Instance.TriggerEvent(new EntityDefeatedEvent { m_entitySender = Entity });
            // A possessed entity only reports a player defeat and survives. An unpossessed entity
            // is destroyed unless it is one of the active player entities.
            if (Entity.iPlayerId >= 0)
            {
                UnityEventManager<PlayerEvent>.Instance?.TriggerEvent(new PlayerDefeatedEvent(Entity.iPlayerId));
            }
            else if (!Entity.bIsPlayerEntity)
            {
                Destroy(Entity.gameObject);
            }
        }
    }
}
