/*
 * Browsing screen for the smartphone's collection app. It spawns one toggle per category asset. A
 * category is selected by a toggle click, by the primary switch inputs, or by a pending auto-open
 * request applied before the screen shows. Selecting one unloads the previous category and starts
 * asynchronous Addressables loads of its subcategories; once every load for the current category
 * has succeeded, subcategory 0 is selected and its items fill the item grid. Static pointer events
 * from subcategory and item displays drive tooltips built from the loaded data and the constants
 * asset. Handlers are added in Awake and removed in OnDestroy, which also releases the loaded
 * subcategory assets.
 */
using System;
using LB_Utility.Extensions;
using LB_Utility.Maths;
using ELLEDEX.GameState;
using ELLEDEX.InputUtils;
using ELLEDEX.UI.Core;
using ELLEDEX.UI.Core.CustomControls;
using ELLEDEX.UI.Ingame.CollectionApp;
using ELLEDEX.UI.Ingame.Smartphone;
using ELLEDEX.UI.Ingame.SmartTooltips;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame
{
    public class CollectionAppScreen : SmartphoneAppScreen
    {
        /// <summary>
        /// Shared tooltip texts and colors used by both tooltip builders below.
        /// </summary>
        [SerializeField] private CollectionConstants_SO m_constantsSO = null;

        [SerializeField] private TextMeshProUGUI m_txtCollectionTitle = null;
        [SerializeField] private TextMeshProUGUI m_txtCategoryWIP = null;

        [SerializeField] private CollectionSubCategoryGrid m_subCategoryGrid = null;
        [SerializeField] private CollectionItemGrid m_itemGrid = null;

        /// <summary>
        /// Spawned elements line up with m_arCollectionCategories, so toggle i stands for category
        /// i; NavigateCategory, OpenCategoryExternal and HideWorkInProgressCategories all index by
        /// that rule.
        /// </summary>
        [SerializeField] private ArrayUiElementSpawner<ColoredTextToggle> m_categoryToggleSpawner = null;

        [SerializeField] private CollectionCategory_SO[] m_arCollectionCategories = null;


        /// <summary>
        /// Taken from the spawner's parent so the category toggles behave as one exclusive group.
        /// </summary>
        private ToggleGroup m_categoryToggleGroup = null;

        /// <summary>
        /// Kept across hides, so the next OnBeforeShowInternal reloads the same category unless an
        /// auto-open request is pending.
        /// </summary>
        private int m_iActiveCategory = 0;
        private CollectionCategory_SO m_activeCategorySO = null;

        /// <summary>
        /// -1 means no subcategory is selected; it is the value passed to UnloadSubCategories after
        /// a fresh load that never finished.
        /// </summary>
        private int m_iActiveSubCategory = -1;
        /// <summary>
        /// Slot i is filled by the load callback of subcategory i. The array instance also acts as
        /// a token: each category load creates a new one, and a callback holding an older instance
        /// is discarded.
        /// </summary>
        private CollectionSubCategory_SO[] m_arLoadedSubCategories = null;
        private CollectionSubCategory_SO m_activeSubCategorySO = null;

        /// <summary>
        /// Set by OnOpenFromFactionApp and cleared on hide; while true, cancel returns to the
        /// faction app instead of the smartphone.
        /// </summary>
        private bool m_bOpenedFromFactionApp = false;

        #region Smart Tooltips
        private CollectionItemDisplay m_pointerOverItemDisplay = null;
        private CollectionSubCategoryDisplay m_pointerOverSubCategoryDisplay = null;
        #endregion

        #region Auto-open Category
        /// <summary>
        /// Consumed once by OnBeforeShowInternal and then cleared.
        /// </summary>
        private CollectionCategory_SO m_autoOpenCategorySO = null;
        #endregion

        #region Unity
        /// <summary>
        /// The display events are static, so without these removals the destroyed screen would stay
        /// subscribed and keep being called.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            CollectionSubCategoryDisplay.OnSubCategoryToggleValueChanged -= OnSubCategoryToggleValueChanged;
            CollectionSubCategoryDisplay.OnCollectionSubCategoryPointerChanged -= OnCollectionSubCategoryPointerChanged;
            CollectionItemDisplay.OnCollectionItemPointerChanged -= OnCollectionItemPointerChanged;

            // Releases the Addressables references still held for the current category.
            UnloadActiveCategory();
        }

        protected override void Awake()
        {
            base.Awake();

            InitializeCategoryToggles();

            // Both grids stay hidden until SetActiveCategory enables the subcategory grid and
            // SetActiveSubCategory enables the item grid.
            m_itemGrid.EnableGrid(false);
            m_subCategoryGrid.EnableGrid(false);

            CollectionSubCategoryDisplay.OnSubCategoryToggleValueChanged += OnSubCategoryToggleValueChanged;
            CollectionSubCategoryDisplay.OnCollectionSubCategoryPointerChanged += OnCollectionSubCategoryPointerChanged;
            CollectionItemDisplay.OnCollectionItemPointerChanged += OnCollectionItemPointerChanged;
        }
        #endregion

        #region Show/Hide
        /// <summary>
        /// The first toggle is switched on through SetIsOnWithoutNotify, and the click listener is
        /// added only afterwards, so spawning never runs SetActiveCategory; the first load happens
        /// in OnBeforeShowInternal. Each listener captures its own _iIndex.
        /// </summary>
        private void InitializeCategoryToggles()
        {
            m_categoryToggleGroup = m_categoryToggleSpawner.rtParent.GetComponent<ToggleGroup>();

            m_categoryToggleSpawner.SpawnElements(m_arCollectionCategories.Length, (ColoredTextToggle _toggle, int _iIndex) =>
            {
                _toggle.Toggle.group = m_categoryToggleGroup;
                _toggle.Toggle.SetIsOnWithoutNotify(_iIndex == 0);
                _toggle.InvokeToggleValueChanged();
                _toggle.SetToggleText(m_arCollectionCategories[_iIndex].ShortCategoryName);
                _toggle.Toggle.onValueChanged.AddListener((bool _bValue) => OnCategoryToggleValueChanged(_bValue, _iIndex));
            });

            HideWorkInProgressCategories();
        }

        /// <summary>
        /// With cheats off, work-in-progress categories lose their toggle; NavigateCategory skips
        /// toggles that are inactive, so these categories can't be reached by the switch inputs
        /// either.
        /// </summary>
        private void HideWorkInProgressCategories()
        {
            bool bCheatsEnabled = GameStateManager.s_bCheatsEnabled;

            for (int iIndex = 0; iIndex < m_arCollectionCategories.Length; iIndex++)
            {
                if (m_arCollectionCategories[iIndex].m_bWorkInProgress == true && bCheatsEnabled == false)
                {
                    m_categoryToggleSpawner.arElements[iIndex].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Goes through OpenCategoryExternal for an auto-open request so the toggles match the new
        /// category; otherwise reloads the remembered category, which SetActiveCategory first
        /// unloads.
        /// </summary>
        protected override void OnBeforeShowInternal()
        {
            if (m_autoOpenCategorySO != null)
            {
                int iOldIndex = m_iActiveCategory;
                int iNewIndex = Array.IndexOf(m_arCollectionCategories, m_autoOpenCategorySO);
                // Cleared before opening, so a request affects only one show.
                m_autoOpenCategorySO = null;

                OpenCategoryExternal(iOldIndex, iNewIndex);
            }
            else
            {
                SetActiveCategory(m_iActiveCategory);
            }
        }

        /// <summary>
        /// Pushes the UI controller rule set and blocks all HUD canvases; OnHideInternal pops and
        /// removes them with the same arguments, so the two must stay paired.
        /// </summary>
        protected override void OnShowInternal()
        {
            base.OnShowInternal();

            RewiredControllerManager.Instance.PushControllerMapRuleSetAllPlayers(ControllerMapRuleSet.Ingame_UI_Element);
            IngameHUD.Instance.AddCanvasVisibilityBlocker(IngameHUDCanvasFlags.All, this);
        }

        /// <summary>
        /// OnCancelInput dereferences m_openedBySmartphone, hence the early return.
        /// </summary>
        public void OnBackButtonClicked()
        {
            if (m_openedBySmartphone == null)
            {
                return; //pointer event handling...
            }

            OnCancelInput();
        }

        /// <summary>
        /// When opened from the faction app, cancel reopens that app and passes on the smartphone's
        /// shortcut flag.
        /// </summary>
        private void OnCancelInput()
        {
            if (m_bOpenedFromFactionApp)
            {
                m_openedBySmartphone.OpenApp(SmartphoneApp.Faction, m_openedBySmartphone.bOpenedAppFromShortcut);
            }
            else
            {
                m_openedBySmartphone.OnCancelInput();
            }
        }

        /// <summary>
        /// Clearing both pointer targets hides any tooltip still open.
        /// </summary>
        protected override void OnHideInternal()
        {
            base.OnHideInternal();

            RewiredControllerManager.Instance.PopControllerMapRuleSetAllPlayers(ControllerMapRuleSet.Ingame_UI_Element);

            SetPointerOverItemDisplay(null);
            SetPointerOverSubCategory(null);

            IngameHUD.Instance.RemoveCanvasVisibilityBlocker(IngameHUDCanvasFlags.All, this);

            // Reset so a later open that doesn't come from the faction app gets the normal back
            // behavior.
            m_bOpenedFromFactionApp = false;
        }
        #endregion

        #region Input
        /// <summary>
        /// Checked in priority order: cancel, then primary switch for categories, then secondary
        /// switch for item pages. The first three report the input as consumed.
        /// </summary>
        public override bool bHandleUiInput(Player _reUiPlayer)
        {
            if (UIManager.Instance.bCancelInputDown())
            {
                OnCancelInput();

                return true;
            }
            else if (UIManager.Instance.bUiSwitchLeftPrimaryInputDown())
            {
                NavigateCategory(-1);

                return true;
            }
            else if (UIManager.Instance.bUiSwitchRightPrimaryInputDown())
            {
                NavigateCategory(1);

                return true;
            }
            else if (UIManager.Instance.bUiSwitchLeftSecondaryInputDown())
            {
                // Page moves return the grid's own result and never fall through to the base
                // handler.
                return m_itemGrid.bTryNavigatePage(-1);
            }
            else if (UIManager.Instance.bUiSwitchRightSecondaryInputDown())
            {
                return m_itemGrid.bTryNavigatePage(1);
            }

            return base.bHandleUiInput(_reUiPlayer);
        }

        /// <summary>
        /// The deselected toggle also reports a change with false, and reselecting the active
        /// category would reload it for nothing; both are ignored.
        /// </summary>
        private void OnCategoryToggleValueChanged(bool _bValue, int _iIndex)
        {
            if (_bValue == false || _iIndex == m_iActiveCategory)
            {
                return;
            }

            UIManager.PlayButtonPressSFX();

            SetActiveCategory(_iIndex);
        }

        /// <summary>
        /// Steps one toggle at a time in the given direction, as computed by ModifyZeroBasedIndex,
        /// until it reaches a toggle whose GameObject is active, so hidden categories are skipped.
        /// </summary>
        private void NavigateCategory(int _iDirection)
        {
            UIManager.PlaySwitchPageSFX();

            int iOldIndex = m_iActiveCategory;
            int iNewIndex = m_iActiveCategory;

            do
            {
                MathHelper.ModifyZeroBasedIndex(ref iNewIndex, _iDirection, m_categoryToggleSpawner.arElements.Length);
            } while (m_categoryToggleSpawner.arElements[iNewIndex].gameObject.activeSelf == false);

            OpenCategoryExternal(iOldIndex, iNewIndex);
        }

        /// <summary>
        /// Used when the change doesn't come from a click. The new toggle is switched on without
        /// notify so OnCategoryToggleValueChanged doesn't start a second load, and the category is
        /// then loaded directly.
        /// </summary>
        private void OpenCategoryExternal(int iOldCategory, int iNewCategory)
        {
            ColoredTextToggle newToggle = m_categoryToggleSpawner.arElements[iNewCategory];
            newToggle.Toggle.SetIsOnWithoutNotify(true);
            newToggle.InvokeToggleValueChanged();

            m_categoryToggleSpawner.arElements[iOldCategory].InvokeToggleValueChanged(); //invoke on old as well for detail view update/reset
            SetActiveCategory(iNewCategory);
        }
        #endregion

        #region Opening Logic
        /// <summary>
        /// Sets a flag only; call it for each opening from the faction app, since OnHideInternal
        /// clears it.
        /// </summary>
        public void OnOpenFromFactionApp()
        {
            m_bOpenedFromFactionApp = true;
        }

        /// <summary>
        /// Stored until the next OnBeforeShowInternal, which looks the asset up in
        /// m_arCollectionCategories.
        /// </summary>
        public void SetAutoOpenCategory(CollectionCategory_SO _categorySO)
        {
            m_autoOpenCategorySO = _categorySO;
        }
        #endregion

        #region Category
        /// <summary>
        /// Unloads the previous category, then starts one asynchronous load per subcategory
        /// reference. The callbacks share the local counter iLoadedSubCategories. Example: 3
        /// subcategories start the counter at 3; callbacks arrive in any order and fill slots by
        /// their captured index; the third success brings it to 0 and selects subcategory 0. A
        /// failed load logs and returns without decrementing, so that category gets no automatic
        /// selection. With zero subcategories, no load starts.
        /// </summary>
        private void SetActiveCategory(int _iIndex)
        {
            UnloadActiveCategory();

            m_iActiveCategory = _iIndex;
            m_activeCategorySO = m_arCollectionCategories[_iIndex];

            // A null entry leaves the screen with nothing loaded after the unload above.
            if (m_activeCategorySO != null)
            {
                m_txtCategoryWIP.gameObject.SetActive(m_activeCategorySO.m_bWorkInProgress);

                m_txtCollectionTitle.text = m_activeCategorySO.CategoryName.strGetLocalizedText();

                // A new array each time, which is what makes the token check in the callbacks
                // work.
                m_arLoadedSubCategories = new CollectionSubCategory_SO[m_activeCategorySO.arSubCategories.Length];

                m_subCategoryGrid.OnStartedLoadingSubCategories(m_arLoadedSubCategories.Length);
                m_subCategoryGrid.EnableGrid(true);

                int iLoadedSubCategories = m_activeCategorySO.arSubCategories.Length;
                // Local copy captured by every callback; compared against the field when the load
                // completes.
                CollectionSubCategory_SO[] arLoadedSubCategories = m_arLoadedSubCategories;

                for (int iLoopIndex = 0; iLoopIndex < m_activeCategorySO.arSubCategories.Length; iLoopIndex++)
                {
                    // A for-loop variable is shared by all iterations, so each callback needs its
                    // own copy.
                    int iIndex = iLoopIndex;

                    m_activeCategorySO.arSubCategories[iIndex].LoadAssetAsync<CollectionSubCategory_SO>().Completed += (_loadingOperation) =>
                    {
                        if (_loadingOperation.Status == UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationStatus.Failed)
                        {
                            Debug.LogError($"Failed to load SubCategory of Index {iIndex}!");

                            return;
                        }

                        if (arLoadedSubCategories != m_arLoadedSubCategories)
                        {
                            return; // loaded for a category that is no longer active
                        }

                        m_arLoadedSubCategories[iIndex] = _loadingOperation.Result;
                        m_subCategoryGrid.LoadSubCategoryIntoDisplay(_loadingOperation.Result, iIndex);

                        // Counted only after the result is stored and displayed, so reaching 0
                        // means every slot is filled.
                        iLoadedSubCategories--;
                        if (iLoadedSubCategories == 0)
                        {
                            // The display is marked active without notify, so
                            // OnSubCategoryToggleValueChanged doesn't run again or play its sound.
                            SetActiveSubCategory(0);
                            m_subCategoryGrid.SetSubCategoryOfIndexActiveWithoutNotify(0);
                        }
                    };
                }
            }
        }

        /// <summary>
        /// Runs before every category load and on destroy. It must run while m_activeCategorySO
        /// still names the old category, because each slot is released through that category's
        /// reference at the same index.
        /// </summary>
        private void UnloadActiveCategory()
        {
            m_itemGrid.UnloadItems();
            // Receives the old subcategory index, so the reset to -1 must come after this call.
            m_subCategoryGrid.UnloadSubCategories(m_iActiveSubCategory);

            m_iActiveSubCategory = -1;

            m_txtCategoryWIP.gameObject.SetActive(false);

            // Slots still waiting on a load are released as well, because the loop covers the
            // whole array.
            if (m_arLoadedSubCategories != null)
            {
                for (int iIndex = 0; iIndex < m_arLoadedSubCategories.Length; iIndex++)
                {
                    m_activeCategorySO.arSubCategories[iIndex].ReleaseAsset();
                    m_arLoadedSubCategories[iIndex] = null;
                }
            }

            m_activeCategorySO = null;

            m_activeSubCategorySO = null;
        }
        #endregion

        #region SubCategory
        /// <summary>
        /// Only the newly selected display reports true; the deselected one's false event is
        /// ignored.
        /// </summary>
        private void OnSubCategoryToggleValueChanged(bool _bValue, int _iIndex)
        {
            if (_bValue == false)
            {
                return;
            }

            UIManager.PlayButtonPressSFX();

            SetActiveSubCategory(_iIndex);
        }

        /// <summary>
        /// Reads the loaded slot for _iIndex and gives the item grid the category's cell layout
        /// along with the items.
        /// </summary>
        private void SetActiveSubCategory(int _iIndex)
        {
            m_iActiveSubCategory = _iIndex;
            m_activeSubCategorySO = m_arLoadedSubCategories[m_iActiveSubCategory];

            m_itemGrid.SetItems(m_activeSubCategorySO.ArItems, m_activeCategorySO.v2IGridCellLayout);

            m_itemGrid.EnableGrid(true);
        }
        #endregion

        #region Smart Tooltips
        private void OnCollectionItemPointerChanged(CollectionItemDisplay _collectionItemDisplay, bool _bPointerEntered)
        {
            SetPointerOverItemDisplay(_bPointerEntered ? _collectionItemDisplay : null);
        }

        /// <summary>
        /// Passing null only hides the tooltip. A new display replaces the old one, hiding first
        /// and then showing.
        /// </summary>
        private void SetPointerOverItemDisplay(CollectionItemDisplay _pointerOverItemDisplay)
        {
            //need nullcheck since zeroing out the display may also cause an exit event for said pointer
            if (m_pointerOverItemDisplay != null)
            {
                m_pointerOverItemDisplay = null;

                SmartTooltipUI.Instance.Hide();
            }

            m_pointerOverItemDisplay = _pointerOverItemDisplay;

            if (m_pointerOverItemDisplay != null)
            {
                ShowCollectionItemTooltip();
            }
        }

        /// <summary>
        /// Builds an item tooltip from its discovery and collection state and shows it.
        /// </summary>
        private void ShowCollectionItemTooltip()
        {
            // The display's index is relative to the visible page. Example: page 2 with 16 items
            // per page and slot 3 gives item 2 * 16 + 3 = 35.
            int iArrayIndex = m_itemGrid.iCurrentPage * m_itemGrid.iGridItemsPerPage + m_pointerOverItemDisplay.iIndex;

            CollectionItem_SO itemSO = m_activeSubCategorySO.ArItems[iArrayIndex];

            bool bIsCollected = itemSO.bIsCollected();
            // A collected item counts as discovered even if its discovery milestone isn't
            // unlocked.
            bool bIsDiscovered = bIsCollected || itemSO.bIsDiscovered();

            // Undiscovered items show placeholder texts from the category and the constants asset
            // instead of their own.
            string strName = bIsDiscovered ? itemSO.Name : m_activeCategorySO.UndiscoveredItemName;
            string strType = bIsDiscovered ? itemSO.Type : m_constantsSO.UndiscoveredText;
            string strDescription = bIsDiscovered ? itemSO.Description : m_activeCategorySO.UndiscoveredItemDescription;

            // Collected items show the collected text. Discovered items show their own override or
            // the category's collection condition. Undiscovered items show the category's
            // discovery condition.
            string strDiscoveryConditionText;
            if (bIsCollected)
            {
                strDiscoveryConditionText = m_constantsSO.ItemCollectedText;
            }
            else if (bIsDiscovered)
            {
                if (itemSO.bHasCollectionConditionDescriptionOverride)
                {
                    strDiscoveryConditionText = itemSO.CollectionConditionDescriptionOverride;
                }
                else
                {
                    strDiscoveryConditionText = m_activeCategorySO.ItemCollectionConditionDescription;
                }
            }
            else
            {
                strDiscoveryConditionText = m_activeCategorySO.ItemDiscoveryConditionDescription;
            }

            // The condition line uses the collected color only once the item is collected.
            Color discoveryConditionColor = bIsCollected ? m_constantsSO.CollectedItemTooltipColor : m_constantsSO.UncollectedItemTooltipColor;

            // Items implementing IOptionalCollectionItemInfo add an info text with a background
            // color, but only when bShowOptionalInfo returns true.
            if (itemSO is IOptionalCollectionItemInfo optionalInfoItemSO && optionalInfoItemSO.bShowOptionalInfo())
            {
                SmartTooltipUI.Instance.ShowCollectionItemTooltip(strName, strType, m_constantsSO.GetTypeColor(itemSO.eType), strDescription
                    , strDiscoveryConditionText, discoveryConditionColor
                    , optionalInfoItemSO.strInfoText(), optionalInfoItemSO.BackgroundColor);
            }
            else
            {
                SmartTooltipUI.Instance.ShowCollectionItemTooltip(strName, strType, m_constantsSO.GetTypeColor(itemSO.eType), strDescription
                    , strDiscoveryConditionText, discoveryConditionColor);
            }
        }

        private void OnCollectionSubCategoryPointerChanged(CollectionSubCategoryDisplay _collectionSubCategoryDisplay, bool _bPointerEntered)
        {
            SetPointerOverSubCategory(_bPointerEntered ? _collectionSubCategoryDisplay : null);
        }

        private void SetPointerOverSubCategory(CollectionSubCategoryDisplay _collectionSubCategoryDisplay)
        {
            //need nullcheck since zeroing out the display may also cause an exit event for said pointer
            if (m_pointerOverSubCategoryDisplay != null)
            {
                m_pointerOverSubCategoryDisplay = null;

                SmartTooltipUI.Instance.Hide();
            }

            m_pointerOverSubCategoryDisplay = _collectionSubCategoryDisplay;

            if (m_pointerOverSubCategoryDisplay != null)
            {
                ShowSubCategoryTooltip();
            }
        }

        /// <summary>
        /// Looks up the hovered subcategory by its display index in the loaded slots and builds its
        /// progress tooltip.
        /// </summary>
        private void ShowSubCategoryTooltip()
        {
            CollectionSubCategory_SO subCategorySO = m_arLoadedSubCategories[m_pointerOverSubCategoryDisplay.iIndex];
            subCategorySO.GetCollectionProgressInfo(out int iDiscoveredItems, out int iCollectedItems);

            int iItemCount = subCategorySO.ArItems.Length;

            // A subcategory with no items has 0 collected of 0, so it counts as completed and
            // shows the footer.
            bool bHasCollectedAll = iCollectedItems == iItemCount;

            // The name stays hidden until at least one item is discovered.
            string strTitle = iDiscoveredItems > 0 ? subCategorySO.Name : m_constantsSO.UndiscoveredText;
            string strSubTitle = m_constantsSO.strGetSubCategoryCollectionStateText(iDiscoveredItems, iItemCount, iCollectedItems);
            string strFooter = bHasCollectedAll ? m_constantsSO.CompletedSubCategoryTooltipText : null;

            // Reputation info appears only when the category has it and the subcategory doesn't
            // opt out.
            string strReputationInfo = m_activeCategorySO.bHasReputationInfo && subCategorySO.bNeverDisplayReputationInfo == false ? m_activeCategorySO.ReputationInfo : null;

            SmartTooltipUI.Instance.ShowCollectionSubCategoryTooltip(strTitle, m_constantsSO.SubCategoryTitleColor, strSubTitle, strFooter, m_constantsSO.CollectedItemTooltipColor,
                strReputationInfo, m_activeCategorySO.ReputationInfoColor);
        }
        #endregion
    }
}
