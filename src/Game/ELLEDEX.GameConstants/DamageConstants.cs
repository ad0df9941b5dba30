using ELLEDEX.Entities;
using UnityEngine;

namespace ELLEDEX.GameConstants
{
    /// <summary>
    /// Constants of damage: the icon of each damage type and of health, and how damage numbers grow with the damage.
    /// </summary>
    public class DamageConstants : ScriptableObject
    {
        [SerializeField]
        private Sprite[] m_arDamageTypeIcons = null;

        [SerializeField]
        private Sprite m_healthSprite = null;

        [SerializeField]
        private float m_fMinDamageNumberThreshhold = 10f;

        [SerializeField]
        private float m_fMaxDamageNumberThreshhold = 100f;

        [SerializeField]
        private float m_fMaxDamageNumberScale = 2f;

        public Sprite HealthSprite
        {
            get { return m_healthSprite; }
        }

        /// <summary>
        /// Damage up to this shows at the normal size.
        /// </summary>
        public float fMinDamageNumberThreshhold
        {
            get { return m_fMinDamageNumberThreshhold; }
        }

        public float fMaxDamageNumberThreshhold
        {
            get { return m_fMaxDamageNumberThreshhold; }
        }

        public float fMaxDamageNumberScale
        {
            get { return m_fMaxDamageNumberScale; }
        }

        /// <summary>
        /// The icon of the damage type, by its place in EntityDataEnums.DamageType.
        /// </summary>
        public Sprite GetDamageTypeIcon(EntityDataEnums.DamageType _eDamageType)
        {
            return (int)_eDamageType < m_arDamageTypeIcons.Length ? m_arDamageTypeIcons[(int)_eDamageType] : null;
        }
    }
}
