using ELLEDEX.Entities.PossessionSystem;
using LB_Utility.Unity.EventManager;
using UnityEngine;

namespace ELLEDEX.Entities.SubComponents
{
    /// <summary>
    /// Health and shield of an entity. Damage takes the shield first, then health; the entity's DataSheetInstance
    /// always holds the current health and maximum health. A player's entity whose health falls to zero sends PlayerDefeatedEvent.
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
            get { return DataSheetInstance.fMaxHealth > 0f ? DataSheetInstance.fHealth / DataSheetInstance.fMaxHealth : 0f; }
        }

        private void Awake()
        {
            DataSheetInstance.fMaxHealth = m_fMaxHealth;
            DataSheetInstance.fHealth = Mathf.Clamp(m_fStartHealth, 0f, m_fMaxHealth);
            fCurrentShieldHealth = m_fStartShieldHealth;
        }

        public void TakeDamage(float _fDamage)
        {
            OnBeforeTakeDamage?.Invoke(new EntityTakeDamageEvent
            {
                m_entitySender = Entity,
                m_fDamage = _fDamage
            });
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
            SetHealth(DataSheetInstance.fHealth + _fAmount);
        }

        public void AddShield(float _fAmount)
        {
            fCurrentShieldHealth = Mathf.Max(0f, fCurrentShieldHealth + _fAmount);
            OnShieldChanged?.Invoke(fCurrentShieldHealth);
        }

        public void ResetHealth(HealthType _eHealthType)
        {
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
            DataSheetInstance.fMaxHealth = Mathf.Max(0f, _fMaxHealth);
            DataSheetInstance.fHealth = Mathf.Min(DataSheetInstance.fHealth, DataSheetInstance.fMaxHealth);
            OnMaxHealthChanged?.Invoke(DataSheetInstance.fMaxHealth, fRelativeHealth);
        }

        private void SetHealth(float _fHealth)
        {
            float fHealth = Mathf.Clamp(_fHealth, 0f, DataSheetInstance.fMaxHealth);
            if (fHealth == DataSheetInstance.fHealth)
            {
                return;
            }
            DataSheetInstance.fHealth = fHealth;
            OnHealthChanged?.Invoke(fHealth, fRelativeHealth);
            if (bDefeated && Entity.iPlayerId >= 0)
            {
                UnityEventManager<PlayerEvent>.Instance?.TriggerEvent(new PlayerDefeatedEvent(Entity.iPlayerId));
            }
        }
    }
}
