/*
 * Lays out the toggle displays for a category's sub-categories, spawning more through a list
 * spawner and hiding extras. All displays share one toggle group taken from the spawner's parent,
 * and each gets its list position as iIndex when spawned. A load calls
 * OnStartedLoadingSubCategories with the count, then LoadSubCategoryIntoDisplay for each index,
 * then SetSubCategoryOfIndexActiveWithoutNotify. Unloading clears the selected toggle and hides
 * the grid.
 */
using System.Collections.Generic;
using LB_Utility.Unity;
using ELLEDEX.Achievements;
using ELLEDEX.UI.Core;
using ELLEDEX.UI.Core.CustomControls;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame.AchievementApp
{
    public class AchievementAppSubCategoryGrid : MonoBehaviour
    {
        [SerializeField]
        private CanvasGroup m_gridCanvasGroup = null;

        [SerializeField]
        private CustomGridLayoutGroup m_gridLayout = null;

        [SerializeField]
        private ListUiElementSpawner<AchievementAppSubCategoryDisplay> m_subCategoryDisplaySpawner = null;

        private List<AchievementAppSubCategoryDisplay> liSubCategoryDisplays
        {
            get { return m_subCategoryDisplaySpawner.liElements; }
        }

        private ToggleGroup m_subCategoryToggleGroup = null;

        /// <summary>
        /// The number of displays in use for the current category; displays from this index on are
        /// hidden.
        /// </summary>
        private int m_iActiveSubCategories = 0;


        private void Awake()
        {
            InitializeDisplayToggles();
        }

        private void InitializeDisplayToggles()
        {
            m_subCategoryToggleGroup = m_subCategoryDisplaySpawner.rtParent.GetComponent<ToggleGroup>();
            // Switch-off is allowed so that ClearSelectionState can leave every toggle off.
            m_subCategoryToggleGroup.allowSwitchOff = true;

            // The sub-category toggles are each initialized seperately. That's because some sub-category
            // displays might already exist and we want to prevent replacing all current ones.
            for (int i = 0; i < liSubCategoryDisplays.Count; i++)
            {
                // Displays already in the list get their index and group here, and later ones get
                // them through OnNewElementSpawned.
                OnNewSubCategoryDisplaySpawned(liSubCategoryDisplays[i], i);
            }

            // We want to catch new spawned sub-category displays and set them accordingly, too.
            m_subCategoryDisplaySpawner.OnNewElementSpawned += OnNewSubCategoryDisplaySpawned;
        }

        // To set the first toggle in the group active.
        internal void SetSubCategoryOfIndexActiveWithoutNotify(int _iIndex)
        {
            // Set without notify, so the selection listener does not load the sub-category again.
            liSubCategoryDisplays[_iIndex].Toggle.SetIsOnWithoutNotify(true);
        }

        internal void UnloadSubCategories(int _iSelectedSubCategory)
        {
            ClearSelectionState(_iSelectedSubCategory);
            EnableGrid(false);
        }

        internal void EnableGrid(bool _bEnable)
        {
            // Hiding works through alpha and raycast blocking rather than deactivation, so the
            // display objects stay alive.
            m_gridCanvasGroup.alpha = _bEnable ? 1.0f : 0.0f;
            m_gridCanvasGroup.blocksRaycasts = _bEnable;
        }

        internal void OnStartedLoadingSubCategories(int _iAmount)
        {
            m_iActiveSubCategories = _iAmount;
            SetUpLoadingDisplays();
        }
        private void SetUpLoadingDisplays()
        {
            // Hide all sub-category displays not loaded with sub-categories.
            for (int i = m_iActiveSubCategories; i < liSubCategoryDisplays.Count; i++)
            {
                // For example, 6 displays and 4 sub-categories deactivates indices 4 and 5;
                // LoadSubCategoryIntoDisplay reactivates every display it fills.
                liSubCategoryDisplays[i].gameObject.SetActive(false);
            }
        }

        internal void LoadSubCategoryIntoDisplay(
            AchievementSubCategory_SO _subCategorySO, int _iIndex, AchievementSubCategory_SO _activeSubCategorySO = null)
        {
            // The element at _iIndex is also the display whose iIndex is _iIndex, since spawn
            // order sets both.
            AchievementAppSubCategoryDisplay subCategoryDisplay = m_subCategoryDisplaySpawner.GetElementAt(
                _iIndex, true);

            LoadSubCategoryIntoDisplay(_subCategorySO, subCategoryDisplay, _activeSubCategorySO);
        }
        /// <summary>
        /// The toggle starts on only when _subCategorySO equals _activeSubCategorySO, and it is set
        /// without notify so no selection event fires; passing null leaves it off.
        /// </summary>
        private void LoadSubCategoryIntoDisplay(
            AchievementSubCategory_SO _subCategorySO, AchievementAppSubCategoryDisplay _subCategoryDisplay,
            AchievementSubCategory_SO _activeSubCategorySO = null)
        {
            // Get info.
            float fDiscoveryProgress = _subCategorySO.fGetAwardProgress();
            // The progress value becomes the fill's right-anchor fraction in SetProgress.
            string strTitle = _subCategorySO.Name.strGetLocalizedText();

            // Set data using immutable info.
            _subCategoryDisplay.SetSubCategoryData(
                strTitle, 1.0f, fDiscoveryProgress,
                _subCategorySO.MajorAchievementTitleBackgroundColor);

            // Stop called toggle.
            _subCategoryDisplay.Toggle.SetIsOnWithoutNotify(_subCategorySO == _activeSubCategorySO);

            // Reactivates displays that SetUpLoadingDisplays may have hidden.
            _subCategoryDisplay.gameObject.SetActive(true);
        }

        private void OnNewSubCategoryDisplaySpawned(AchievementAppSubCategoryDisplay _element, int _iIndex)
        {
            // The list index is stored so the display's events can report which sub-category it
            // shows.
            _element.iIndex = _iIndex;
            _element.Toggle.group = m_subCategoryToggleGroup;
        }

        internal void ClearSelectionState(int _iSelectedSubCategory)
        {
            // Skips -1, which means no selection, and any index past the spawned displays.
            if (_iSelectedSubCategory >= 0 && liSubCategoryDisplays.Count > _iSelectedSubCategory)
            {
                liSubCategoryDisplays[_iSelectedSubCategory].Toggle.isOn = false;
            }
        }
    }
}
