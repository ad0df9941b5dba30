/*
 * Runs the achievement app on the in-game smartphone. A row of category toggles picks a category,
 * and that category's sub-categories fill a toggle grid. The selected sub-category fills a paged
 * award grid. Static events from the sub-category and award displays report toggle changes and
 * pointer enter/exit back to this screen. The screen keeps the active category, the active
 * sub-category and the hovered displays as shared state for tooltips and reward collection.
 * Showing reloads the remembered category, and hiding unloads the award grid and clears hover
 * state, while holding the collect input over an unlocked, uncollected award during pause unlocks
 * its reward and records it in save data.
 */
using LB_Utility.Maths;
using LB_Utility.Unity;
using LB_Utility.Unity.ScriptableObjectVariables;
using ELLEDEX.Achievements;
using ELLEDEX.Audio;
using ELLEDEX.Audio.CoreAudio;
using ELLEDEX.GameState;
using ELLEDEX.InputUtils;
using ELLEDEX.PlayerProgression;
using ELLEDEX.UI.Core;
using ELLEDEX.UI.Core.CustomControls;
using ELLEDEX.UI.Ingame.Smartphone;
using ELLEDEX.UI.Ingame.SmartTooltips;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame.AchievementApp
{
    public class AchievementAppScreen : SmartphoneAppScreen
    {
        [SerializeField]
        private AchievementAppConstants_SO m_constantsSO = null;

        [SerializeField]
        private UIInputHintDataSO m_collectRewardInputSO = null;
        
        [SerializeField]
        private TextMeshProUGUI m_txtCollectionTitle = null;

        [SerializeField]
        private AchievementAppSubCategoryGrid m_subCategoryGrid = null;

        [SerializeField]
        private AchievementAppAwardGrid m_awardGrid = null;

        [SerializeField]
        private ArrayUiElementSpawner<ColoredTextToggle> m_categoryToggleSpawner = null;

        /// <summary>
        /// Category data in toggle order: toggle i maps to entry i, and the spawner makes one
        /// toggle per entry.
        /// </summary>
        [SerializeField]
        private AchievementCategory_SO[] m_arCollectionCategories = null;

        private ToggleGroup m_categoryToggleGroup = null;

        // Category.
        private int m_iActiveCategory = 0;
        /// <summary>
        /// m_iActiveCategory starts at 0 and is kept across hide and show, so reopening the app
        /// returns to the last category; it indexes both this array and the spawned toggles.
        /// </summary>
        private AchievementCategory_SO m_activeCategorySO = null;

        // Sub-Category
        private int m_iActiveSubCategory = -1;
        /// <summary>
        /// m_iActiveSubCategory is -1 while no sub-category is loaded, and this reference is null
        /// then.
        /// </summary>
        private AchievementSubCategory_SO m_activeSubCategorySO = null;
        /// <summary>
        /// Sub-categories of the active category, indexed by the same iIndex values the
        /// sub-category displays report.
        /// </summary>
        private AchievementSubCategory_SO[] m_arLoadedSubCategories = null;

        // Items.
        private AchievementAppAwardDisplay m_pointerOverAwardDisplay = null;
        /// <summary>
        /// Each is null when the pointer is over no display; the hovered award display is the
        /// target of reward collection.
        /// </summary>
        private AchievementAppSubCategoryDisplay m_pointerOverSubCategoryDisplay = null;

        // Quick unlock.
        private bool m_bHandleUnlockRewardInput = false;
        /// <summary>
        /// The hold flag stays true from the press until release or completion, and the time
        /// accumulates seconds held during that span.
        /// </summary>
        private float m_fHoldInputTime = 0.0f;

        #region Methods

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // These events are static, so without removing the handlers the displays would keep
            // calling into a destroyed screen.
            AchievementAppSubCategoryDisplay.OnSubCategoryToggleValueChanged -= OnSubCategoryToggleValueChanged;
            AchievementAppAwardDisplay.OnAwardDisplayPointerChanged -= OnCollectionItemPointerChanged;
            AchievementAppSubCategoryDisplay.OnAwardSubCategoryPointerChanged
                -= OnCollectionSubCategoryPointerChanged;

            UnloadSubCategories();
        }
        #endregion

        #region Awake and Show

        protected override void Awake()
        {
            base.Awake();

            // Category toggles are spawned once here, while category contents are loaded again on
            // each show.
            InitializeCategoryToggles();

            // Disable the award grid first. We activate the grid when loading a category.
            m_awardGrid.EnableGrid(false);
            // Both grids start hidden; SetActiveCategory and SetSubCategoryActive enable them once
            // they hold data.
            m_subCategoryGrid.EnableGrid(false);


            // Add event listeners.
            AchievementAppSubCategoryDisplay.OnSubCategoryToggleValueChanged += OnSubCategoryToggleValueChanged;
            // Subscribing to the static events once covers every display instance, including ones
            // spawned later.
            AchievementAppAwardDisplay.OnAwardDisplayPointerChanged += OnCollectionItemPointerChanged;
            AchievementAppSubCategoryDisplay.OnAwardSubCategoryPointerChanged
                += OnCollectionSubCategoryPointerChanged;
        }

        private void InitializeCategoryToggles()
        {
            // The toggle group sits on the spawner's parent, and putting every category toggle in
            // it keeps one category on at a time.
            m_categoryToggleGroup = m_categoryToggleSpawner.rtParent.GetComponent<ToggleGroup>();
            m_categoryToggleSpawner.SpawnElements(m_arCollectionCategories.Length, (_toggle, _iIndex) =>
            {
                // The category toggle group.
                _toggle.Toggle.group = m_categoryToggleGroup;
                // Only the first toggle starts on, matching the initial m_iActiveCategory of 0;
                // setting it without notify fires nothing, and the listener is added only
                // afterwards.
                _toggle.Toggle.SetIsOnWithoutNotify(_iIndex == 0);

                // Initial force-trigger visual change.
                _toggle.InvokeToggleValueChanged();

                // Add listener and event callback.
                _toggle.SetToggleText(m_arCollectionCategories[_iIndex].ShortCategoryName);
                // The lambda captures this element's _iIndex, so each toggle reports its own
                // category index.
                _toggle.Toggle.onValueChanged.AddListener((_bValue) => OnCategoryToggleValueChanged(_bValue, _iIndex));
            }, null);
        }

        protected override void OnBeforeShowInternal()
        {
            // Reloads the remembered category before showing, because OnHideInternal unloaded its
            // award grid.
            SetActiveCategory(m_iActiveCategory);
        }

        protected override void OnShowInternal()
        {
            base.OnShowInternal();

            // The smartphone rule set pushed here is popped in OnHideInternal, so the two calls
            // must stay paired.
            RewiredControllerManager.Instance.PushControllerMapRuleSetAllPlayers(
                ControllerMapRuleSet.Smartphone, false);
            // The blocker is keyed by this screen and these flags, which lets OnHideInternal
            // remove exactly this entry.
            IngameHUD.Instance.AddCanvasVisibilityBlocker(eGetHudBlockerFlags(), this);
        }
        public void OnBackButtonClicked()
        {
            OnCancelInput();
        }
        private void OnCancelInput()
        {
            // Cancel is handed to the smartphone that opened the app, which decides how to close
            // it.
            m_openedBySmartphone.OnCancelInput();
        }

        protected override void OnHideInternal()
        {
            base.OnHideInternal();

            RewiredControllerManager.Instance.PopControllerMapRuleSetAllPlayers(
                ControllerMapRuleSet.Smartphone);

            // Clearing hover state hides any shown tooltip and stops a running collect hold before
            // the screen goes away.
            SetPointerOverItemDisplay(null);
            SetPointerOverSubCategory(null);

            // Unload last active sub-category.
            IngameHUD.Instance.RemoveCanvasVisibilityBlocker(eGetHudBlockerFlags(), this);
            UnloadActiveSubCategory();
        }
        private IngameHUDCanvasFlags eGetHudBlockerFlags()
        {
            // All is ~None with every bit set, so this blocks every HUD canvas except Resources
            // (bit 7, value 128).
            return IngameHUDCanvasFlags.All & ~IngameHUDCanvasFlags.Resources;
        }
        #endregion

        #region Input and Navigation

        /// <summary>
        /// Navigation inputs are checked before the collect hold, and base handling runs only if
        /// neither consumed the input.
        /// </summary>
        public override bool bHandleUiInput(Rewired.Player _reUiPlayer)
        {
            if (bHandleUiNavigationInputs())
            {
                return true;
            }

            if (bHandleCollectRewardInput())
            {
                return true;
            }

            return base.bHandleUiInput(_reUiPlayer);
        }

        private bool bHandleUiNavigationInputs()
        {
            if (UIManager.Instance.bCancelInputDown())
            {
                OnCancelInput();
                return true;
            }

            if (UIManager.Instance.bUiSwitchLeftPrimaryInputDown())
            {
                NavigateCategory(-1);
                return true;
            }
            if (UIManager.Instance.bUiSwitchRightPrimaryInputDown())
            {
                NavigateCategory(1);
                return true;
            }

            // Collection items page navigation.
            if (UIManager.Instance.bUiSwitchLeftSecondaryInputDown())
            {
                // Returns the grid's result, so a page change that cannot happen leaves the input
                // to the collect and base handlers.
                return m_awardGrid.bTryNavigatePage(-1);
            }
            if (UIManager.Instance.bUiSwitchRightSecondaryInputDown())
            {
                return m_awardGrid.bTryNavigatePage(1);
            }

            return false;
        }

        private bool bHandleCollectRewardInput()
        {
            // A hold starts only if the pointer is over a collectable award at the moment the
            // button goes down.
            if (UIManager.Instance.bButtonDown(m_collectRewardInputSO)
                && bCanCollectReward(m_pointerOverAwardDisplay))
            {
                m_bHandleUnlockRewardInput = true;
                m_fHoldInputTime = 0.0f;
                
                UIManager.StartButtonHoldSFX();
            }

            // While a hold runs, every frame returns true here, so the base handler gets no input
            // until the hold ends.
            if (m_bHandleUnlockRewardInput)
            {
                if (UIManager.Instance.bButtonHeld(m_collectRewardInputSO))
                {
                    m_fHoldInputTime += Time.deltaTime;
                    
                    float fHoldTime = m_collectRewardInputSO.fGetHoldInputDuration();
                    
                    // Progress is held time over required time; for example, 0.5 s held of a 1.5 s
                    // duration shows one third.
                    SmartTooltipUI.Instance.SetInputHintHoldProgress(m_fHoldInputTime / fHoldTime);

                    // On completion the reward is collected once and the hold stops, so a button
                    // still held does not collect again and a new press is needed.
                    if (m_fHoldInputTime >= fHoldTime)
                    {
                        CollectAchievementRewardOfPointerOverDisplay();

                        StopHandleCollectRewardInput();
                        
                        UIAudio.PlayOneShot(CoreUIAudioConstants.SfxButtonPress);
                    }
                }
                else
                {
                    // Releasing early cancels the hold and resets the shown progress, and the time
                    // restarts at zero on the next press.
                    StopHandleCollectRewardInput();
                }

                return true;
            }

            return false;
        }

        private void CollectAchievementRewardOfPointerOverDisplay()
        {
            // The display's iIndex is its position in the active sub-category's achievement array,
            // so this needs both a loaded sub-category and a hovered display.
            Achievement_SO achievementSO = m_activeSubCategorySO.arAchievements[m_pointerOverAwardDisplay.iIndex];

            LB_Utility.Unity.DebugHelper.Log(
                $"Collecting {achievementSO.RewardSO.name} of {achievementSO.name}.", LogPrefix.Collection);

            achievementSO.RewardSO.UnlockReward();

            // Add achievement guid to save data for lookup in case we only have the SO, not the guid.
            ProgressionSaveData.OnAchievementRewardCollected(achievementSO.strGuid);

            // Check if reward wants to close app when collected.
            if (achievementSO.RewardSO.bCloseAppOnCollect)
            {
                // Through the smartphone every app closes; without one, only this screen hides.
                if (m_openedBySmartphone != null)
                {
                    m_openedBySmartphone.CloseAll();
                }
                else
                {
                    Hide();
                }
            }
            else
            {
                // Otherwise the display and tooltip are redrawn so they show the collected state
                // and drop the collect hint.
                m_awardGrid.SetAwardDataInDisplay(m_pointerOverAwardDisplay, achievementSO);

                // Refresh Tooltip.
                ShowAchievementItemTooltip();
            }
        }
        private void StopHandleCollectRewardInput()
        {
            // Pointer changes call this every time, and the guard keeps them from stopping the
            // hold SFX or resetting the hint when no hold runs.
            if (!m_bHandleUnlockRewardInput)
            {
                return;
            }
            
            m_bHandleUnlockRewardInput = false;
                        
            SmartTooltipUI.Instance.SetInputHintHoldProgress(0.0f);
            
            UIManager.StopButtonHoldSFX();
        }

        private void OnCategoryToggleValueChanged(bool _bValue, int _iIndex)
        {
            // The group sends false for the toggle being switched off, and selecting the active
            // category again would reload it for nothing, so both cases are ignored.
            if (!_bValue || _iIndex == m_iActiveCategory)
            {
                return;
            }

            UIManager.PlayButtonPressSFX();

            SetActiveCategory(_iIndex);
        }

        private void NavigateCategory(int _iDirection)
        {
            UIManager.PlaySwitchPageSFX();

            int iOldCategory = m_iActiveCategory;
            int iNewCategory = m_iActiveCategory;

            // Shifts the index by the direction, bounded by the number of spawned toggles; what
            // happens past either end follows MathHelper's rule.
            MathHelper.ModifyZeroBasedIndex(ref iNewCategory, _iDirection, m_categoryToggleSpawner.arElements.Length);

            OpenCategoryFromNavigation(iOldCategory, iNewCategory);
        }

        private void OpenCategoryFromNavigation(int iOldCategory, int iNewCategory)
        {
            ColoredTextToggle newToggle = m_categoryToggleSpawner.arElements[iNewCategory];
            // Setting the toggle without notify keeps OnCategoryToggleValueChanged from running,
            // so SetActiveCategory is called only once, below.
            newToggle.Toggle.SetIsOnWithoutNotify(true);
            newToggle.InvokeToggleValueChanged();

            // We should not set the toggle of the old category to false, because that will undo the selection state.
            m_categoryToggleSpawner.arElements[iOldCategory].InvokeToggleValueChanged();

            SetActiveCategory(iNewCategory);
        }

        private void SetActiveCategory(int _iIndex)
        {
            m_iActiveCategory = _iIndex;
            // The index is stored even when the entry is null; in that case nothing else loads and
            // the previous grids stay as they were.
            m_activeCategorySO = m_arCollectionCategories[_iIndex];

            if (m_activeCategorySO == null)
            {
                return;
            }

            m_txtCollectionTitle.text = m_activeCategorySO.CategoryName.strGetLocalizedText();

            // This is a fresh array on each load. The category needs at least one sub-category,
            // because index 0 is selected at the end.
            m_arLoadedSubCategories = new AchievementSubCategory_SO[m_activeCategorySO.arSubCategories.Length];

            // Spawn and set accordingly. Make sure to have enough sub-category display.
            m_subCategoryGrid.OnStartedLoadingSubCategories(m_arLoadedSubCategories.Length);
            m_subCategoryGrid.EnableGrid(true);

            for (int i = 0; i < m_activeCategorySO.arSubCategories.Length; i++)
            {
                AchievementSubCategory_SO subCategorySO = m_activeCategorySO.arSubCategories[i];

                m_arLoadedSubCategories[i] = subCategorySO;
                // m_activeSubCategorySO still holds the previously active sub-category here, so a
                // display starts toggled on only if it shows that same asset.
                m_subCategoryGrid.LoadSubCategoryIntoDisplay(subCategorySO, i, m_activeSubCategorySO);
            }

            // Select first sub-category in that category.
            SetSubCategoryActive(0);
            // The first toggle is set on without notify, so OnSubCategoryToggleValueChanged does
            // not load index 0 a second time.
            m_subCategoryGrid.SetSubCategoryOfIndexActiveWithoutNotify(0);
        }

        private void UnselectActiveCategory()
        {
            // -1 marks no active category, so a second call does nothing.
            if (m_iActiveCategory < 0)
            {
                return;
            }

            ColoredTextToggle activeToggle = m_categoryToggleSpawner.arElements[m_iActiveCategory];

            activeToggle.SetIsOnWithoutNotify(false);
            activeToggle.InvokeToggleValueChanged();

            m_iActiveCategory = -1;
        }
        private void UnloadSubCategories()
        {
            // This must run before UnloadActiveSubCategory, which resets m_iActiveSubCategory to
            // -1 and would leave the selected toggle on.
            m_subCategoryGrid.UnloadSubCategories(m_iActiveSubCategory);

            UnloadActiveSubCategory();

            // The array is null until a category has loaded, for example when the screen is
            // destroyed before it is ever shown.
            if (m_arLoadedSubCategories != null)
            {
                for (int i = 0; i < m_arLoadedSubCategories.Length; i++)
                {
                    m_arLoadedSubCategories[i] = null;
                }
            }

            m_activeCategorySO = null;
            m_activeSubCategorySO = null;
        }
        private void UnloadActiveSubCategory()
        {
            UnloadAwardGrid();

            m_iActiveSubCategory = -1;
            m_activeSubCategorySO = null;
        }
        private void UnloadAwardGrid()
        {
            // Unspawn items.
            m_awardGrid.UnloadItems();
        }

        // When player interacts with toggle for sub category selection.
        private void OnSubCategoryToggleValueChanged(bool _bValue, int _iIndex)
        {
            // Group switch-offs send false for the previously selected toggle, so only the newly
            // selected toggle loads.
            if (!_bValue)
            {
                return;
            }

            // The old award grid is unloaded before the new one loads, so items from two
            // sub-categories never mix.
            UnloadActiveSubCategory();
            UIManager.PlayButtonPressSFX();

            SetSubCategoryActive(_iIndex);
        }
        private void SetSubCategoryActive(int _iIndex)
        {
            m_iActiveSubCategory = _iIndex;
            // _iIndex must be inside the loaded array; it comes from a display's iIndex or is 0.
            m_activeSubCategorySO = m_arLoadedSubCategories[m_iActiveSubCategory];

            m_awardGrid.LoadSubCategory(m_activeSubCategorySO);

            m_awardGrid.EnableGrid(true);
        }
        #endregion

        #region Collection Item Tool-Tip

        private void OnCollectionItemPointerChanged(
            AchievementAppAwardDisplay _collectionItemDisplay, bool _bPointerEntered)
        {
            // A pointer exit clears hover rather than leaving the display being left as the
            // target.
            SetPointerOverItemDisplay(_bPointerEntered ? _collectionItemDisplay : null);
        }

        private void SetPointerOverItemDisplay(AchievementAppAwardDisplay _pointerOverItemDisplay)
        {
            // Stop input as no input active.
            StopHandleCollectRewardInput();
                        
            // The shared tooltip, which sub-category hover also uses, is hidden only when an award
            // tooltip was showing.
            if (m_pointerOverAwardDisplay != null)
            {
                // Get rid of visual display of old display.
                m_pointerOverAwardDisplay = null;

                SmartTooltipUI.Instance.Hide();
            }

            m_pointerOverAwardDisplay = _pointerOverItemDisplay;

            if (m_pointerOverAwardDisplay != null)
            {
                // Visualize new record pointer over.
                ShowAchievementItemTooltip();
            }
        }

        private void ShowAchievementItemTooltip()
        {
            Achievement_SO awardData = m_activeSubCategorySO.arAchievements[m_pointerOverAwardDisplay.iIndex];
            bool bIsUnlocked = awardData.bIsUnlocked();
            // Platform achievements get the major title colour and the others get the minor one,
            // both taken from the active sub-category.
            ColorReference titleBgColor = awardData.bIsPlatformAchievement ? m_activeSubCategorySO.MajorAchievementTitleBackgroundColor : m_activeSubCategorySO.MinorAchievementTitleBackgroundColor;
            // Once the Act 3 milestone is reached, hidden achievements show their real name and
            // description even while locked.
            bool bIsAct3Completed = ProgressionSaveData.bIsProgressionMilestoneUnlocked(
                m_constantsSO.Act3CompletedMilestone);
            AchievementRewardBase_SO rewardSO = awardData.RewardSO;

            if (rewardSO != null)
            {
                ShowAchievementItemToolTipWithReward();
            }
            else
            {
                ShowAchievementItemToolTipWithoutReward();
            }


            void ShowAchievementItemToolTipWithReward()
            {
                bool bCanCollectReward = this.bCanCollectReward(m_pointerOverAwardDisplay);
                bool bRewardTaken = ProgressionSaveData.bHasCollectedRewardOfAchievement(awardData.strGuid);
                // A collected reward uses the constants' collected colour instead of the reward's
                // own tooltip colour.
                Color rewardColor = ProgressionSaveData.bHasCollectedRewardOfAchievement(awardData.strGuid)
                    ? m_constantsSO.CollectedRewardColor : rewardSO.TooltipColor;

                // Show tooltip with reward info.
                if (!bIsUnlocked && awardData.bIsHidden && !bIsAct3Completed)
                {
                    // A locked, hidden achievement before Act 3 shows the placeholder name and
                    // description, but the reward icon and name still show.
                    SmartTooltipUI.Instance.ShowAchievementTooltip(
                        m_constantsSO.LockedHiddenAwardName, awardData.DisplayDataSO.Type,
                        m_constantsSO.LockedHiddenAwardDescription, titleBgColor, rewardSO.Icon, rewardSO.strGetName(),
                        rewardColor, bIsUnlocked);
                }
                else
                {
                    // The collect input hint is passed only while the reward can be collected
                    // right now.
                    SmartTooltipUI.Instance.ShowAchievementTooltip(
                        awardData.DisplayDataSO.Name, awardData.DisplayDataSO.Type,
                        awardData.DisplayDataSO.Description, bIsUnlocked, bCanCollectReward, bRewardTaken,
                        rewardSO.Icon, rewardSO.strGetName(), titleBgColor, rewardColor,
                        bCanCollectReward ? m_collectRewardInputSO : null);
                }
            }

            void ShowAchievementItemToolTipWithoutReward()
            {
                // The same hiding rule applies as in the reward case, just without reward details.
                if (!bIsUnlocked && awardData.bIsHidden && !bIsAct3Completed)
                {
                    SmartTooltipUI.Instance.ShowAchievementTooltip(
                        m_constantsSO.LockedHiddenAwardName, awardData.DisplayDataSO.Type,
                        m_constantsSO.LockedHiddenAwardDescription, titleBgColor, bIsUnlocked);
                }
                else
                {
                    SmartTooltipUI.Instance.ShowAchievementTooltip(
                        awardData.DisplayDataSO.Name, awardData.DisplayDataSO.Type,
                        awardData.DisplayDataSO.Description, titleBgColor, bIsUnlocked);
                }
            }
        }
        #endregion

        #region Collection Sub-Category Tool-Tip

        private void OnCollectionSubCategoryPointerChanged(
            AchievementAppSubCategoryDisplay _collectionSubCategoryDisplay, bool _bPointerEntered)
        {
            SetPointerOverSubCategory(_bPointerEntered ? _collectionSubCategoryDisplay : null);
        }

        private void SetPointerOverSubCategory(AchievementAppSubCategoryDisplay _achievementAppSubCategoryDisplay)
        {
            if (m_pointerOverSubCategoryDisplay != null)
            {
                // Get rid of visual display of old display.
                m_pointerOverSubCategoryDisplay = null;

                SmartTooltipUI.Instance.Hide();
            }

            // Update references.
            m_pointerOverSubCategoryDisplay = _achievementAppSubCategoryDisplay;

            if (m_pointerOverSubCategoryDisplay != null)
            {
                ShowSubCategoryTooltip();
            }
        }

        private void ShowSubCategoryTooltip()
        {
            // The hovered display's iIndex selects the entry among the loaded sub-categories.
            AchievementSubCategory_SO loadedSubCategory = m_arLoadedSubCategories[m_pointerOverSubCategoryDisplay.iIndex];

            int iUnlockedAchievementAmount;
            loadedSubCategory.GetAwardProgressInfo(out iUnlockedAchievementAmount);
            int iTotalAchievementAmount = loadedSubCategory.arAchievements.Length;
            // For example, 3 of 5 unlocked gives no completion suffix, while 5 of 5 adds
            // CompletedSubCategoryNameAdditionText; 0 of 0 also counts as completed.
            bool bIsSubCategoryCompleted = iUnlockedAchievementAmount == iTotalAchievementAmount;

            string strCollectionState =
                m_constantsSO.strGetSubCategoryCollectionStateText(iTotalAchievementAmount, iUnlockedAchievementAmount);
            string strCompletedSubCategory =
                bIsSubCategoryCompleted ? m_constantsSO.CompletedSubCategoryNameAdditionText : null;

            SmartTooltipUI.Instance.ShowAwardSubCategoryTooltip(
                loadedSubCategory.Name, loadedSubCategory.MajorAchievementTitleBackgroundColor,
                strCollectionState, strCompletedSubCategory, m_constantsSO.CollectedItemTooltipColor);
        }
        #endregion

        #region Collection Item Event Handling

        public static bool bAllowRewardCollection()
        {
            // Rewards can be collected only while the game state is Paused.
            return GameStateManager.eGameState == GameStateManager.GameState.Paused;
        }

        private bool bCanCollectReward(AchievementAppAwardDisplay _awardDisplay)
        {
            if (!bAllowRewardCollection())
            {
                return false;
            }

            // Unloaded display.
            if (_awardDisplay == null || !_awardDisplay.gameObject.activeSelf)
            {
                // An inactive display holds no loaded award.
                return false;
            }

            // Not unlocked yet.
            Achievement_SO achievementSO = m_activeSubCategorySO.arAchievements[m_pointerOverAwardDisplay.iIndex];
            if (!achievementSO.bIsUnlocked())
            {
                return false;
            }

            // Has no reward.
            if (achievementSO.RewardSO == null)
            {
                return false;
            }

            // Check if achievement reward already collected.
            if (ProgressionSaveData.bHasCollectedRewardOfAchievement(achievementSO.strGuid))
            {
                return false;
            }

            // Reaching here means the game is paused, the display is active, and the achievement
            // is unlocked with a reward not yet collected.
            return true;
        }
        #endregion
    }
}
