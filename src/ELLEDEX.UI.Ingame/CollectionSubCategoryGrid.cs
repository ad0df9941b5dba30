/*
 * Drives a grid of subcategory toggles whose displays come from a ListUiElementSpawner, all
 * sharing one ToggleGroup that may have no toggle selected. Loading runs in two steps:
 * OnStartedLoadingSubCategories(n) puts the first n displays into their loading visuals and hides
 * the rest, then LoadSubCategoryIntoDisplay fills each index with name, colors and progress from a
 * CollectionSubCategory_SO. The whole grid is shown or hidden through a CanvasGroup, and
 * UnloadSubCategories clears the selected toggle before hiding it.
 */
using ELLEDEX.UI.Core;
using ELLEDEX.UI.Core.CustomControls;
using ELLEDEX.UI.Ingame.CollectionApp;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame
{
    public class CollectionSubCategoryGrid : MonoBehaviour
    {
        [SerializeField]
        private CollectionConstants_SO m_constantsSO                                                            = null;

        [SerializeField]
        private CanvasGroup m_gridCanvasGroup                                                                   = null;

        [SerializeField]
        private CustomGridLayoutGroup m_gridLayout                                                              = null;
        /// <summary>
        /// Owns the display instances; liSubCategoryDisplays reads its live element list, so counts
        /// include displays that are currently inactive.
        /// </summary>
        [SerializeField]
        private ListUiElementSpawner<CollectionSubCategoryDisplay> m_subCategoryDisplaySpawner                 = null;

        private List<CollectionSubCategoryDisplay> liSubCategoryDisplays                                        => m_subCategoryDisplaySpawner.liElements;
        /// <summary>
        /// Taken from the spawner's parent in Awake; every display toggle joins it so only one
        /// subcategory can be on at a time.
        /// </summary>
        private ToggleGroup m_subCategoryToggleGroup                                                            = null;

        /// <summary>
        /// Number of displays the current load uses; it splits the list into active displays and
        /// hidden ones.
        /// </summary>
        private int m_iActiveSubCategories                                                                      = 0;

        private void Awake()
        {
            InitializeDisplayToggles();
        }

        private void InitializeDisplayToggles()
        {
            m_subCategoryToggleGroup = m_subCategoryDisplaySpawner.rtParent.GetComponent<ToggleGroup>();
            // allowSwitchOff lets ClearSelectionState turn the selected toggle off and leave none
            // selected; without it the group keeps one toggle on.
            m_subCategoryToggleGroup.allowSwitchOff = true;

            // Displays that already exist are wired here and later spawns through the event, so
            // both get their index and group.
            for (int i = 0; i < liSubCategoryDisplays.Count; ++i)
            {
                OnNewSubCategoryDisplaySpawned(liSubCategoryDisplays[i], i);
            }

            m_subCategoryDisplaySpawner.OnNewElementSpawned += OnNewSubCategoryDisplaySpawned;
        }

        /// <summary>
        /// Does not fire toggle event
        /// </summary>
        /// <param name="_iIndex"></param>
        internal void SetSubCategoryOfIndexActiveWithoutNotify(int _iIndex)
        {
            // No bounds check: the index must lie within the spawned displays.
            liSubCategoryDisplays[_iIndex].Toggle.SetIsOnWithoutNotify(true);
        }

        internal void UnloadSubCategories(int _iSelectedSubCategory)
        {
            ClearSelectionState(_iSelectedSubCategory);
            EnableGrid(false);
        }

        internal void EnableGrid(bool _bEnable)
        {
            // Hides by alpha and raycast blocking instead of deactivating, so display objects and
            // their toggle states stay intact.
            m_gridCanvasGroup.alpha = (_bEnable ? 1 : 0);
            m_gridCanvasGroup.blocksRaycasts = _bEnable;
        }

        internal void OnStartedLoadingSubCategories(int _iAmount)
        {
            m_iActiveSubCategories = _iAmount;

            SetUpLoadingDisplays();
        }

        private void SetUpLoadingDisplays()
        {
            for (int i = 0; i < m_iActiveSubCategories; ++i)
            {
                CollectionSubCategoryDisplay subCategoryDisplay = m_subCategoryDisplaySpawner.GetElementAt(i);

                // On loading, clear the subcategory's collected/discovered states.
                subCategoryDisplay.EnableLoadingVisuals();

                subCategoryDisplay.gameObject.SetActive(true);
            }

            // Displays beyond the loaded amount are hidden; e.g. 5 spawned and 3 loading leaves
            // indices 3 and 4 inactive.
            for (int i = m_iActiveSubCategories; i < liSubCategoryDisplays.Count; ++i)
            {
                liSubCategoryDisplays[i].gameObject.SetActive(false);
            }
        }

        internal void LoadSubCategoryIntoDisplay(CollectionSubCategory_SO _subCategorySO, int _iIndex)
        {
            CollectionSubCategoryDisplay subCategoryDisplay = m_subCategoryDisplaySpawner.GetElementAt(_iIndex);
            LoadSubCategoryIntoDisplay(_subCategorySO, subCategoryDisplay);
        }

        private void LoadSubCategoryIntoDisplay(CollectionSubCategory_SO _subCategorySO, CollectionSubCategoryDisplay subCategoryDisplay)
        {
            float fProgress = _subCategorySO.fGetCollectionProgress();
            // A fully collected subcategory always counts as fully discovered. Example: 4 items
            // with 1 collected and 2 discovered give progress 0.25 and discovery 0.5, so the
            // localized name shows at alpha 1; with none discovered the undiscovered text shows at
            // alpha 0.15.
            float fDiscoveryProgress = (fProgress >= 1.0f) ? 1.0f : _subCategorySO.fGetDiscoveryProgress();

            bool bDiscovered = fDiscoveryProgress > 0f;
            string strCategoryName = (fDiscoveryProgress > 0.0f) ? _subCategorySO.Name.strGetLocalizedText() : m_constantsSO.UndiscoveredText;
            float fNameAlpha = (bDiscovered) ? 1.0f : 0.15f;
            subCategoryDisplay.SetSubCategoryData(strCategoryName, fNameAlpha, fDiscoveryProgress, fProgress, _subCategorySO.DiscoveryColor, _subCategorySO.CollectionColor);

            subCategoryDisplay.gameObject.SetActive(true);
        }

        private void OnNewSubCategoryDisplaySpawned(CollectionSubCategoryDisplay _element, int _iIndex)
        {
            _element.iIndex = _iIndex;
            _element.Toggle.group = m_subCategoryToggleGroup;
        }

        internal void ClearSelectionState(int _iSelectedSubCategory)
        {
            // Negative or out-of-range indices, such as -1 for no selection, are ignored; setting
            // isOn rather than SetIsOnWithoutNotify raises the toggle's value-changed event.
            if (_iSelectedSubCategory >= 0 && liSubCategoryDisplays.Count > _iSelectedSubCategory)
            {
                liSubCategoryDisplays[_iSelectedSubCategory].Toggle.isOn = false;
            }
        }
    }
}
