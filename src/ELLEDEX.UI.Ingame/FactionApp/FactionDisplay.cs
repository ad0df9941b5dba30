/*
 * Drives one faction's panel in the faction app. It binds a faction's data asset to a reputation
 * bar and a row of reward displays, and it shows hover tooltips for them through SmartTooltipUI.
 * InitializeFaction must run first, because it stores the data asset, counts milestones and hooks
 * the pointer events. UpdateFactionReputation then recomputes progress and the reward states. The
 * hover handlers read the counts and reward flags cached by the last update, and entering or
 * leaving the reputation info raises a static event that carries this display or null.
 */
using System;
using System.Linq;
using ELLEDEX.Entities;
using ELLEDEX.Factions;
using ELLEDEX.InputUtils;
using ELLEDEX.Loca;
using ELLEDEX.PlayerProgression;
using ELLEDEX.UI.Core;
using ELLEDEX.UI.Ingame.SmartTooltips;
using UnityEngine;
using UnityEngine.UI;
using Selectable = ELLEDEX.UI.Core.CustomControls.Selectable;

namespace ELLEDEX.UI.Ingame.FactionApp
{
    public class FactionDisplay : MonoBehaviour
    {
        /// <summary>
        /// Listeners receive the display whose reputation info is hovered, or null once the pointer
        /// leaves it.
        /// </summary>
        internal delegate void FactionDisplayEvent(FactionDisplay _factionDisplay);

        [SerializeField]
        private FactionReputationDisplay m_reputationDisplay;

        [SerializeField]
        private FactionRewardDisplay[] m_arRewardDisplays;

        [SerializeField]
        private Selectable m_reputationInfoSelectable;

        [SerializeField]
        private Selectable m_overviewSelectable;

        [SerializeField]
        private UIInputHintDataSO m_openCollectionInputHintSO;

        [SerializeField]
        private CollectionCategory_SO m_associatedCollectionCategorySO;

        private FactionData_SO m_factionDataSO;
        /// <summary>
        /// Milestone count from the data asset, or 0 when the asset has no milestone array; it is
        /// set only in InitializeFaction.
        /// </summary>
        private int            m_iTotalMilestones;
        /// <summary>
        /// Cached by UpdateFactionReputation so the reputation tooltip can show a count such as 3/4
        /// without recounting.
        /// </summary>
        private int            m_iUnlockedMilestones;

        internal CollectionCategory_SO AssociatedCollectionCategorySO => m_associatedCollectionCategorySO;
        /// <summary>
        /// Static, so subscribers stay attached across display instances until ClearStatics resets
        /// it.
        /// </summary>
        internal static event FactionDisplayEvent OnActiveFactionInfoChanged;


        /// <summary>
        /// Drops every subscriber of the static event at once.
        /// </summary>
        internal static void ClearStatics()
        {
            OnActiveFactionInfoChanged = null;
        }


        /// <summary>
        /// Must run before UpdateFactionReputation or any hover, because those read
        /// m_factionDataSO. Each call adds the pointer handlers again, so it belongs once per
        /// display.
        /// </summary>
        public void InitializeFaction(FactionData_SO _factionDataSO)
        {
            m_factionDataSO    = _factionDataSO;
            m_iTotalMilestones = _factionDataSO.arReputationMilestones != null
                                 ? _factionDataSO.arReputationMilestones.Length
                                 : 0;

            m_reputationInfoSelectable.OnPointerEntered += OnPointerEnteredReputationInfoSelectable;
            m_reputationInfoSelectable.OnPointerExited  += OnPointerExitedReputationInfoSelectable;
            m_overviewSelectable.OnPointerEntered       += OnPointerEnteredOverviewSelectable;
            m_overviewSelectable.OnPointerExited        += OnPointerExitedOverviewSelectable;

            InitializeRewardDisplays();
        }

        private void InitializeRewardDisplays()
        {
            for (int i = 0; i < m_arRewardDisplays.Length; i++)
            {
                FactionRewardDisplay rewardDisplay = m_arRewardDisplays[i];
                int                  iIndex        = i;
                // Copying i into iIndex gives each lambda its own index. Capturing i itself would
                // make every reward display report the loop's final value,
                // m_arRewardDisplays.Length.
                rewardDisplay.Selectable.OnPointerEntered += () => OnPointerEnteredRewardDisplay(iIndex);
                rewardDisplay.Selectable.OnPointerExited  += OnPointerExited;
            }
        }

        public void UpdateFactionReputation()
        {
            // Counts unlocked milestones only when there are any. A null array gives a total of 0,
            // so the Count call is skipped.
            m_iUnlockedMilestones = m_iTotalMilestones > 0 ? m_factionDataSO.arReputationMilestones.Count(e => e.bIsMilestoneUnlocked()) : 0;
            // Progress is the unlocked fraction, e.g. 3 of 4 milestones gives 0.75. With no
            // milestones it is 1, so the bar shows full and the completed text appears.
            float fProgress = m_iTotalMilestones > 0 ? (float)m_iUnlockedMilestones / m_iTotalMilestones : 1f;
            m_reputationDisplay.SetRelativeRewardProgress(fProgress);

            // Reward i in the data asset is drawn by reward display i.
            for (int i = 0; i < m_factionDataSO.arReputationRewards.Length; i++)
            {
                FactionRewardData_SO factionRewardData     = m_factionDataSO.arReputationRewards[i];
                bool                 isRewardUnlocked      = factionRewardData.bIsUnlocked(fProgress);
                // A reward only counts as collected once it is unlocked, so a locked reward never
                // shows the collected state.
                bool                 isRewardCollected     = isRewardUnlocked && factionRewardData.bIsCollected();
                FactionRewardDisplay factionRewardComponet = m_arRewardDisplays[i];
                factionRewardComponet.SetRewardState(isRewardUnlocked, isRewardCollected);
            }
        }


        private void OnPointerEnteredReputationInfoSelectable()
        {
            // The progress line uses the counts cached by the last UpdateFactionReputation, e.g.
            // "2/5 " followed by the localized progress text.
            SmartTooltipUI.Instance.ShowFactionReputationTooltip((string)m_factionDataSO.FactionName,
                                                                 (string)m_factionDataSO.TooltipDescription,
                                                                 $"{m_iUnlockedMilestones}/{m_iTotalMilestones} {m_factionDataSO.TooltipProgressText.strGetLocalizedText()}",
                                                                 m_factionDataSO.Color,
                                                                 m_openCollectionInputHintSO);

            OnActiveFactionInfoChanged?.Invoke( this );
        }

        private void OnPointerExitedReputationInfoSelectable()
        {
            SmartTooltipUI.Instance.Hide();
            // Null tells listeners that no faction info is active anymore.
            OnActiveFactionInfoChanged?.Invoke( null );
        }

        private void OnPointerEnteredOverviewSelectable()
        {
            // Unlike the reputation info, the overview tooltip raises no event on enter or exit.
            SmartTooltipUI.Instance.ShowFactionOverviewTooltip((string)m_factionDataSO.FactionName,
                                                               (string)m_factionDataSO.OverviewDescription,
                                                               m_factionDataSO.Color,
                                                               m_factionDataSO.Icon);
        }

        private void OnPointerExitedOverviewSelectable()
        {
            SmartTooltipUI.Instance.Hide();
        }

        private void OnPointerEnteredRewardDisplay(int _iIndex)
        {
            FactionRewardData_SO rewardData = m_factionDataSO.arReputationRewards[_iIndex];
            FactionRewardDisplay display    = m_arRewardDisplays[_iIndex];
            CustomLocalizedString footerText;
            Color                 stateColor;

            // The state comes from the flags last set by SetRewardState. Collected is checked
            // first, so a collected reward shows the collected text and the neutral color even
            // though it is also unlocked.
            if (display.bCollected)
            {
                footerText = rewardData.CollectedText;
                stateColor = ELLEDEX.UI.Core.UIManager.UIConstants.NeutralInfoColor;
            }
            else if (display.bUnlocked)
            {
                footerText = rewardData.UnlockedText;
                stateColor = ELLEDEX.UI.Core.UIManager.UIConstants.PositiveInfoBackgroundColor;
            }
            else
            {
                footerText = rewardData.LockedText;
                stateColor = ELLEDEX.UI.Core.UIManager.UIConstants.NegativeInfoBackgroundColor;
            }

            SmartTooltipUI.Instance.ShowFactionRewardTooltip((string)rewardData.Title,
                                                             (string)rewardData.Subtitle,
                                                             (string)rewardData.Description,
                                                             (string)footerText,
                                                             m_factionDataSO.Color,
                                                             stateColor);
        }

        private void OnPointerExited()
        {
            SmartTooltipUI.Instance.Hide();
        }
    }
}
