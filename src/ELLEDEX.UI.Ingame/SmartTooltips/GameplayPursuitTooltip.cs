/*
 * Fills a gameplay pursuit tooltip from runtime pursuit data and its scriptable asset. It sets the
 * name and description, one shared tint for three header backgrounds, a localized level line, an
 * unlocked/total customization counter and up to four medal tier rows. Medal counts are read from
 * lifetime stats on the stat tracker singleton at call time, so each SetData shows the current
 * totals.
 */
using LB_Utility.Unity.ScriptableObjectVariables;
using ELLEDEX.StatTrackingSystem;
using ELLEDEX.StatTrackingSystem.EventListener;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Components;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame.SmartTooltips
{
    public class GameplayPursuitTooltip : MonoBehaviour
    {
        [SerializeField] private Image m_imgNameBackground = null;
        [SerializeField] private Image m_imgLevelBackground = null;
        [SerializeField] private Image m_imgUnlocksBackground = null;
        
        /// <summary>
        /// Localized level text whose string takes the pursuit level as its argument.
        /// </summary>
        [SerializeField] private LocalizeStringEvent m_localizeLevelEvent = null;
        [SerializeField] private TextMeshProUGUI m_txtName = null;
        [SerializeField] private TextMeshProUGUI m_txtDescription = null;
        [SerializeField] private TextMeshProUGUI m_txtUnlocks = null;
        
        [SerializeField] private TextMeshProUGUI m_txtMedals = null;
        [SerializeField] private TooltipMedalDisplay m_medalDisplayTier4 = null;
        [SerializeField] private TooltipMedalDisplay m_medalDisplayTier3 = null;
        [SerializeField] private TooltipMedalDisplay m_medalDisplayTier2 = null;
        [SerializeField] private TooltipMedalDisplay m_medalDisplayTier1 = null;
        
        [SerializeField] private ColorVariable_SO m_neutralUnlockColor = null;
        [SerializeField] private ColorVariable_SO m_positiveUnlockColor = null;

        internal void SetData(RuntimePursuitData _pursuitData)
        {
            GameplayPursuit_SO pursuitSO = _pursuitData.PursuitSO;
            m_txtName.text = pursuitSO.strGetName();
            m_txtDescription.text = pursuitSO.strGetDescription();
            m_imgNameBackground.color = pursuitSO.TooltipColor;
            m_imgLevelBackground.color = pursuitSO.TooltipColor;
            m_imgUnlocksBackground.color = pursuitSO.TooltipColor;
            // Arguments must be set before RefreshString so the localized level line is formatted
            // again with the new level.
            m_localizeLevelEvent.StringReference.Arguments = new object[] { _pursuitData.iPursuitLevel };
            m_localizeLevelEvent.RefreshString();

            // Example: 3 of 12 pieces unlocked shows "3/12" in the positive color, while 0 of 12
            // shows "0/12" in the neutral color.
            m_txtUnlocks.text = string.Format("{0}/{1}", _pursuitData.iUnlockedAssociatedCustomizationPieces, _pursuitData.iTotalAssociatedCustomizationPieces);
            m_txtUnlocks.color = (_pursuitData.iUnlockedAssociatedCustomizationPieces > 0 ? m_positiveUnlockColor : m_neutralUnlockColor).RuntimeValue;

            // Displays are listed from tier 1 upward so index i matches arMedalTiers[i]. A pursuit
            // with two tiers fills tiers 1 and 2 and hides 3 and 4, and tiers past the fourth are
            // not shown.
            TooltipMedalDisplay[] arMedalDisplays = { m_medalDisplayTier1, m_medalDisplayTier2, m_medalDisplayTier3, m_medalDisplayTier4 };
            for (int i = 0; i < arMedalDisplays.Length; i++)
            {
                bool bHasTier = i < pursuitSO.arMedalTiers.Length;
                if (bHasTier)
                {
                    SetMedalDisplayData(arMedalDisplays[i], pursuitSO.arMedalTiers[i]);
                }
                arMedalDisplays[i].gameObject.SetActive(bHasTier);
            }
        }

        /// <summary>
        /// Shows the tier icon together with how many times that tier has been earned, taken from
        /// the lifetime stat that the tier names.
        /// </summary>
        private void SetMedalDisplayData(TooltipMedalDisplay _medalDisplay, MedalTierData _medalTier)
        {
            _medalDisplay.SetIconAndAmount(_medalTier.Icon, StatTracker.Instance.LifeTimeStats.iGetStatValue(_medalTier.TierEarnedAmountStatSO));
        }
    }
}
