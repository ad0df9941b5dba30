/*
 * Holds one spell's data as a ScriptableObject asset and exposes it read-only. The IAbilityGetter
 * members serve the UI, and extra getters give the mana cost, cast and recovery times, cast bar
 * flag, area data and targeting data. None of the shown code changes these values at run time, so
 * every getter returns what the asset saved.
 */
using ELLEDEX.AbilityArea;
using UnityEngine;

namespace ELLEDEX.EntityAbilities
{
    /// <summary>
    /// A spell an entity can learn and cast; its data stands in its serialized fields.
    /// </summary>
    public class SpellAbility : ScriptableObject, IAbilityGetter
    {
        [SerializeField]
        private string m_strGuid = "";
        /// <summary>
        /// Defaults to ActionSpell, so a new spell asset counts as an action-slot spell until set
        /// to ExtraSpell or Consumable.
        /// </summary>
        [SerializeField]
        private AbilityType m_eAbilityType = AbilityType.ActionSpell;
        [SerializeField]
        private string m_strName = "";
        [SerializeField]
        private string m_strDescription = "";
        [SerializeField]
        private Sprite m_icon = null;
        [SerializeField]
        private int m_iManaCost = 100;
        [SerializeField]
        private float m_fCastTime = 0.5f;
        [SerializeField]
        private float m_fRecoveryTime = 1f;
        [SerializeField]
        private bool m_bShowCastBar = true;
        /// <summary>
        /// Created with the field, so AreaData returns an object on a newly created asset instead
        /// of null; the same holds for the targeting data below.
        /// </summary>
        [SerializeField]
        private AbilityAreaData m_areaData = new AbilityAreaData();
        [SerializeField]
        private AbilityTargetingData m_targetingData = new AbilityTargetingData();

        public string strGuid
        {
            get { return m_strGuid; }
        }

        public AbilityType eAbilityType
        {
            get { return m_eAbilityType; }
        }

        /// <summary>
        /// A learned spell can always be cast; only a consumable depends on where the player is.
        /// </summary>
        public bool bIsAbilityUsable
        {
            // Returns true whatever the mana cost or any other serialized field holds.
            get { return true; }
        }

        public int iManaCost
        {
            get { return m_iManaCost; }
        }

        public float fCastTime
        {
            get { return m_fCastTime; }
        }

        public float fRecoveryTime
        {
            get { return m_fRecoveryTime; }
        }

        public AbilityAreaData AreaData
        {
            get { return m_areaData; }
        }

        public AbilityTargetingData TargetingData
        {
            get { return m_targetingData; }
        }

        public bool bShowCastBar
        {
            get { return m_bShowCastBar; }
        }

        public string strGetName()
        {
            return m_strName;
        }

        public string strGetDescription()
        {
            return m_strDescription;
        }

        public Sprite GetIcon()
        {
            return m_icon;
        }
    }
}
