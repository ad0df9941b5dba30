using System;
using ELLEDEX.Entities;
using ELLEDEX.EntityAbilities;
using UnityEngine;

namespace ELLEDEX.GameConstants
{
    /// <summary>
    /// How abilities are named and coloured in the UI, by tier and by type.
    /// </summary>
    public class AbilityConstants : ScriptableObject
    {
        [Serializable]
        public class TierData
        {
            public EntityDataEnums.Tier m_eTier;
            public string m_strName;
        }

        [Serializable]
        public class AbilityTypeData
        {
            public AbilityType m_eAbilityType;
            public string m_strName;
            public Color m_tooltipColor = Color.white;
        }

        [SerializeField]
        private TierData[] m_arTiers = new TierData[0];

        [SerializeField]
        private AbilityTypeData[] m_arAbilityTypes = new AbilityTypeData[0];

        /// <summary>
        /// The tier's name; the enum name when the tier has no entry.
        /// </summary>
        public string strTierName(EntityDataEnums.Tier _eTier)
        {
            TierData tierData = Array.Find(m_arTiers, _data => _data != null && _data.m_eTier == _eTier);
            return tierData != null ? tierData.m_strName : _eTier.ToString();
        }

        /// <summary>
        /// The type's name; the enum name when the type has no entry.
        /// </summary>
        public string strTypeName(AbilityType _eAbilityType)
        {
            AbilityTypeData typeData = GetAbilityTypeData(_eAbilityType);
            return typeData != null ? typeData.m_strName : _eAbilityType.ToString();
        }

        /// <summary>
        /// The background colour of the type's tooltips; white when the type has no entry.
        /// </summary>
        public Color GetAbilityTypeTooltipColor(AbilityType _eAbilityType)
        {
            AbilityTypeData typeData = GetAbilityTypeData(_eAbilityType);
            return typeData != null ? typeData.m_tooltipColor : Color.white;
        }

        private AbilityTypeData GetAbilityTypeData(AbilityType _eAbilityType)
        {
            return Array.Find(m_arAbilityTypes, _data => _data != null && _data.m_eAbilityType == _eAbilityType);
        }
    }
}
