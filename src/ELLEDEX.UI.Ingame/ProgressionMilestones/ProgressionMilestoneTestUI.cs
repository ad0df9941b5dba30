/*
 * Provides a test screen for unlocking and removing progression milestones, grouped into
 * categories that each load their milestone assets by an Addressables label. Other code opens it
 * through the static OnShow action. Showing spawns one toggle per category on first use, loads the
 * active category and pushes the UI menu controller rule set; hiding releases the load and pops
 * that rule set. A finished load sets the page count and fills a fixed set of reused grid elements
 * for the current page. Those elements call back through the static Instance, with indexes into
 * the loaded list, to change ProgressionSaveData.
 */
using System;
using System.Collections.Generic;
using LB_Utility.Maths;
using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.InputUtils;
using ELLEDEX.PlayerProgression;
using ELLEDEX.UI.Core;
using ELLEDEX.UI.Core.CustomControls;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame.ProgressionMilestones
{
    /// <summary>
    /// One category of the test screen, identified by an Addressables label whose assets are the
    /// milestones shown for it.
    /// </summary>
    [Serializable]
    public class MilestoneCheatCategoryData
    {
        [SerializeField] private AssetLabelReference m_assetLabel;

        public AsyncOperationHandle<IList<ProgressionMilestoneBase_SO>> LoadMilestones()
        {
            // An invalid label gives a default handle, which callers detect with IsValid instead
            // of starting a load.
            if (!m_assetLabel.RuntimeKeyIsValid())
            {
                return default;
            }

            return Addressables.LoadAssetsAsync<ProgressionMilestoneBase_SO>(m_assetLabel, null);
        }

        public string strGetName()
        {
            if (!m_assetLabel.RuntimeKeyIsValid())
            {
                return "INVALID LABEL";
            }
            
            // Removes every "Milestones_" occurrence for the toggle text, so "Milestones_Combat"
            // becomes "Combat".
            return m_assetLabel.labelString.Replace("Milestones_", "");
        }
    }

    public class ProgressionMilestoneTestUI : UIScreenBase
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy; grid elements reach this screen through it.
        /// </summary>
        public static ProgressionMilestoneTestUI Instance { get; private set; }
        
        [SerializeField] private GridLayoutGroup m_grid;
        /// <summary>
        /// Number of grid elements, spawned once and reused on each page. Min(1) keeps the
        /// page-count division from dividing by zero.
        /// </summary>
        [SerializeField, Min(1)] private int m_iGridElementsPerPage;
        [SerializeField] private GameObject m_goBtnPreviousGridPage;
        [SerializeField] private GameObject m_goBtnNextGridPage;
        [SerializeField] private TextMeshProUGUI m_txtPages;
        [SerializeField] private ArrayUiElementSpawner<ColoredTextToggle> m_categoryToggleSpawner;
        [SerializeField] private MilestoneCheatCategoryData[] m_arCategories;
        [SerializeField] private ArrayUiElementSpawner<ProgressionMilestoneSelectable> m_gridElementSpawner;

        /// <summary>
        /// Null until the first show, which marks that the category toggles still need spawning.
        /// </summary>
        private ToggleGroup m_categoryToggleGroup;
        private int m_iActiveCategory;
        /// <summary>
        /// Handle of the current category's load. Paging and the unlock and remove calls read its
        /// Result, so they need a load that has succeeded.
        /// </summary>
        private AsyncOperationHandle<IList<ProgressionMilestoneBase_SO>> m_loadMilestonesHandle;
        
        private int m_iActiveGridPage;
        private int m_iTotalGridPages;

        /// <summary>
        /// Invoked by other code to open the screen; Awake adds ShowCanvas and OnDestroy clears
        /// every subscriber.
        /// </summary>
        public static Action OnShow;

        protected override void Awake()
        {
            base.Awake();

            Instance = this;
            OnShow += ShowCanvas;
        }
        

        protected override void OnDestroy()
        {
            base.OnDestroy();
            
            Instance = null;
            OnShow = null;
            DisposeLoadingOperation();
        }
        
        private void ShowCanvas()
        {
            if (m_categoryToggleGroup == null)
            {
                SpawnCategoryToggles();
            }

            // Reloads the active category on each show, since hiding releases the previous load.
            SetActiveCategory(m_iActiveCategory);
            
            Show();
            // Pushed here and popped in HideCanvas, so each show is meant to be paired with one
            // hide.
            EntityPossessionManager.Instance.PushControllerMapRuleSetAllPlayers(ControllerMapRuleSet.UIMenu, false, true);
        }

        public void HideCanvas()
        {
            DisposeLoadingOperation();
            Hide();
            EntityPossessionManager.Instance.PopControllerMapRuleSetAllPlayers(ControllerMapRuleSet.UIMenu);
        }

        private void SpawnCategoryToggles()
        {
            m_categoryToggleGroup = m_categoryToggleSpawner.rtParent.GetComponent<ToggleGroup>();
            m_categoryToggleSpawner.SpawnElements(m_arCategories.Length, (_element, _iIndex) =>
            {
                // Set without notify so the initial state does not fire
                // OnCategoryToggleValueChanged and start a load.
                _element.SetIsOnWithoutNotify(_iIndex == m_iActiveCategory);
                _element.SetToggleText(m_arCategories[_iIndex].strGetName());
                _element.Toggle.group = m_categoryToggleGroup;
                // The lambda captures this toggle's own index.
                _element.Toggle.onValueChanged.AddListener(_bValue => { OnCategoryToggleValueChanged(_bValue, _iIndex); });
            }, null);
        }

        private void OnCategoryToggleValueChanged(bool _bValue, int _iIndex)
        {
            // Within the toggle group, switching fires false on the old toggle and true on the new
            // one; only the true call loads a category.
            if (!_bValue)
            {
                return;
            }
            
            SetActiveCategory(_iIndex);
        }

        private void SetActiveCategory(int _iCategory)
        {
            m_iActiveCategory = _iCategory;
            DisposeLoadingOperation();
            // Paging controls stay hidden until the new load finishes and the page count is known.
            SetGridPageInfoEnabledState(false);
            
            m_loadMilestonesHandle = m_arCategories[m_iActiveCategory].LoadMilestones();
            // With an invalid label the grid is hidden and no completion handler is added.
            m_grid.gameObject.SetActive(m_loadMilestonesHandle.IsValid());
            if (!m_loadMilestonesHandle.IsValid())
            {
                return;
            }

            m_loadMilestonesHandle.Completed += _asyncOperationHandle =>
                                                {
                                                    if (_asyncOperationHandle.Status != AsyncOperationStatus.Succeeded)
                                                    {
                                                        // On failure the paging controls stay hidden and the
                                                        // grid elements are not refilled.
                                                        Debug.LogError($"Failed to load Milestone Category!");
                                                        return;
                                                    }

                                                    // Rounds up, so 23 milestones at 10 per page gives 3
                                                    // pages; an empty list gives 0.
                                                    m_iTotalGridPages = Mathf.CeilToInt(_asyncOperationHandle.Result.Count / (float)m_iGridElementsPerPage);
                                                    UpdateGridPageInfoEnabledStates();
                                                    SetActiveGridPage(0);
                                                };
        }

        private void DisposeLoadingOperation()
        {
            if (m_loadMilestonesHandle.IsValid())
            {
                Addressables.Release(m_loadMilestonesHandle);
            }            
        }

        public void NavigateGridPage(int _iDirection)
        {
            // With zero or one page, the current page stays as it is.
            if (m_iTotalGridPages <= 1)
            {
                return;
            }
            
            int iNewPage = m_iActiveGridPage;
            MathHelper.ModifyZeroBasedIndex(ref iNewPage, _iDirection, m_iTotalGridPages);

            SetActiveGridPage(iNewPage);
        }

        private void SetActiveGridPage(int _iPage)
        {
            m_iActiveGridPage = _iPage;
            UpdateGridPageText();

            // Elements are spawned once, on the first page shown, and reused for later pages and
            // categories.
            if (m_gridElementSpawner.arElements == null || m_gridElementSpawner.arElements.Length == 0)
            {
                m_gridElementSpawner.SpawnElements(m_iGridElementsPerPage);
            }

            for (int i = 0; i < m_gridElementSpawner.arElements.Length; i++)
            {
                ProgressionMilestoneSelectable element = m_gridElementSpawner.arElements[i];
                // Maps a slot to the loaded list: page 2 with 10 per page and slot 3 gives 23.
                // Slots past the end of the list are hidden, so with 23 milestones the last page
                // shows only slots 0 to 2.
                int iMilestoneIndex = m_iActiveGridPage * m_iGridElementsPerPage + i;
                bool bIsActive = m_loadMilestonesHandle.Result.Count > iMilestoneIndex;
                
                if (bIsActive)
                {
                    ProgressionMilestoneBase_SO progressionMilestone = m_loadMilestonesHandle.Result[iMilestoneIndex];
                    bool bIsUnlocked = ProgressionSaveData.bIsProgressionMilestoneUnlocked(progressionMilestone);
                    element.SetData(progressionMilestone, iMilestoneIndex, bIsUnlocked);
                }
                element.gameObject.SetActive(bIsActive);
            }
        }

        private void UpdateGridPageInfoEnabledStates()
        {
            bool bEnable = m_iTotalGridPages > 1;

            SetGridPageInfoEnabledState(bEnable);
        }

        private void SetGridPageInfoEnabledState(bool bEnable)
        {
            m_goBtnNextGridPage.SetActive(bEnable);
            m_goBtnPreviousGridPage.SetActive(bEnable);
            m_txtPages.gameObject.SetActive(bEnable);
        }

        private void UpdateGridPageText()
        {
            // Shows the page one-based, so the second of three pages reads "2/3".
            m_txtPages.text = $"{m_iActiveGridPage + 1}/{m_iTotalGridPages}";
        }

        public bool bTryUnlockMilestone(int _iMilestoneIndex)
        {
            // The index comes from the element's SetData, so it points into the whole loaded list;
            // the result is whatever ProgressionSaveData reports.
            return ProgressionSaveData.bUnlockProgressionMilestone(m_loadMilestonesHandle.Result[_iMilestoneIndex]);
        }

        public bool bTryRemoveMilestone(int _iMilestoneIndex)
        {
            return ProgressionSaveData.bRemoveProgressionMilestone(m_loadMilestonesHandle.Result[_iMilestoneIndex]);
        }
    }
}
