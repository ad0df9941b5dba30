/*
 * A collection item for a schoolmate that adds a background color and an info text, which is shown
 * only while a faction milestone is still locked.
 */
using LB_Utility.Unity.ScriptableObjectVariables;
using ELLEDEX.Loca;
using ELLEDEX.PlayerProgression;
using UnityEngine;

namespace ELLEDEX.UI.Ingame.CollectionApp {
    public class SchoolmateCollectionItem_SO : CollectionItem_SO, IOptionalCollectionItemInfo
    {
        public Color BackgroundColor => m_backgroundColor.RuntimeValue;


        [SerializeField] private bool                           m_bIsPartOfFaction              = false;
        [SerializeField] private ProgressionMilestoneBase_SO    m_factionUnlockedMilestoneSO    = null;
        [SerializeField] private ColorVariable_SO               m_backgroundColor               = null;
        [SerializeField] private CustomLocalizedString          m_infoText                      = null;


        public bool bShowOptionalInfo()
        {
            // True only for faction members whose faction milestone is not yet unlocked; once it
            // is unlocked, the info is no longer shown.
            return m_bIsPartOfFaction && !ProgressionSaveData.bIsProgressionMilestoneUnlocked(m_factionUnlockedMilestoneSO);
        }

        public string strInfoText()
        {
            return (string)m_infoText;
        }
    }
}
