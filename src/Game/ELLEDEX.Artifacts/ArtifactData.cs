/*
 * Holds one artifact's data as a ScriptableObject asset and exposes it read-only through
 * IAbilityArtifact: its guid, plain name and description strings, icon, UI display data, the
 * ability it modifies and the stat that counts its collections.
 */
using ELLEDEX.EntityAbilities;
using ELLEDEX.GameState;
using LB_Utility.Unity;
using UnityEngine;

namespace ELLEDEX.Artifacts
{
    /// <summary>
    /// An artifact's data: guid, name, description, icon, the display data the tooltips show, the ability it modifies
    /// and the stat that counts it when collected.
    /// </summary>
    public class ArtifactData : ScriptableObject, IAbilityArtifact
    {
        [SerializeField]
        private string m_strGuid = "";
        [SerializeField]
        private string m_strName = "";
        [SerializeField]
        private string m_strDescription = "";
        [SerializeField]
        private Sprite m_icon = null;
        [SerializeField]
        private UIDisplayDataContainer_SO m_uiDisplayDataSO = null;
        /// <summary>
        /// Serialized as a SpellAbility and returned through IModifyAbility as an IAbilityGetter,
        /// the type the interface asks for.
        /// </summary>
        [SerializeField]
        private SpellAbility m_modifiedAbility = null;
        [SerializeField]
        private GameplayStat_SO m_collectedAmountStatSO = null;

        public string strGuid
        {
            get { return m_strGuid; }
        }

        public Sprite Icon
        {
            get { return m_icon; }
        }

        public UIDisplayDataContainer_SO UIDisplayDataSO
        {
            get { return m_uiDisplayDataSO; }
        }

        public IAbilityGetter IModifyAbility
        {
            get { return m_modifiedAbility; }
        }

        public GameplayStat_SO CollectedAmountStatSO
        {
            get { return m_collectedAmountStatSO; }
        }

        /// <summary>
        /// The name and description are plain strings returned as stored, not localized, unlike the
        /// CustomLocalizedString fields of the award assets.
        /// </summary>
        public string strGetName()
        {
            return m_strName;
        }

        public string strGetDescription()
        {
            return m_strDescription;
        }
    }
}
