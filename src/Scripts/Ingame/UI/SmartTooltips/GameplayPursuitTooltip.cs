using LB_Utility.Unity.ScriptableObjectVariables;
using ELLEDEX.StatTrackingSystem;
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

        private void SetMedalDisplayData(TooltipMedalDisplay _medalDisplay, MedalTierData _medalTier)
        {
            _medalDisplay.SetIconAndAmount(_medalTier.Icon, StatTracker.Instance.LifeTimeStats.iGetStatValue(_medalTier.TierEarnedAmountStatSO));
        }
    }
}
