/*
 * Lists ScriptableObjects loaded by Addressables label, one category per label, in a paged grid of
 * unlock rows with bulk unlock and remove actions. Callers set the categories with SetAssetLabel
 * and then invoke the static OnShow. OnShow spawns a toggle per category, starts loading the
 * active category and shows the screen. The load callback sorts the results by name, computes the
 * page count and sets m_bUnlockablesLoaded; the next Update consumes that flag and lays out page
 * 0. Switching category or hiding releases the previous load handle.
 */
using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.GameState;
using ELLEDEX.InputUtils;
using ELLEDEX.PlayerProgression;
using ELLEDEX.UI.Core;
using ELLEDEX.UI.Core.CustomControls;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Events;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame.GenericUnlockUI
{
    /// <summary>
    /// Wraps one Addressables label as a category: it loads every asset carrying the label and
    /// derives a display name from it.
    /// </summary>
    [Serializable]
    public class GenericUnlockCategoryData<T> where T : ScriptableObject
    {

        private AssetLabelReference m_assetLabel;

        public GenericUnlockCategoryData(AssetLabelReference assetLabel)
        {
            m_assetLabel = assetLabel;
        }

        public AsyncOperationHandle<IList<T>> LoadUnlockables()
        {
            // An invalid label yields a default handle instead of starting a load.
            if (!m_assetLabel.RuntimeKeyIsValid())
                return default(AsyncOperationHandle<IList<T>>);

            return Addressables.LoadAssetsAsync<T>(m_assetLabel, null);
        }

        public string strGetName()
        {
            if (!m_assetLabel.RuntimeKeyIsValid())
                return "INVALID LABEL";

            // The name is the text after the first underscore: "Group_Weapons" gives index 5 and
            // "Weapons". Without an underscore IndexOf returns -1, so Substring(0) returns the
            // whole label.
            int iIndexAfterSeperator = m_assetLabel.labelString.IndexOf("_");
            return m_assetLabel.labelString.Substring(iIndexAfterSeperator + 1);
        }
    }

    public class GenericUnlockUI : UIScreenBase
    {
        #region Properties && Members

        [SerializeField]
        private UnityEngine.UI.GridLayoutGroup m_grid;

        /// <summary>
        /// The amount of elements in its inventory grid shown per page
        /// </summary>
        [SerializeField, Min(1)]
        private int m_iGridElementsPerPage;

        [SerializeField]
        private GameObject m_goBtnPreviousGridPage;

        [SerializeField]
        private GameObject m_goBtnNextGridPage;

        [SerializeField]
        private TextMeshProUGUI m_txtPages;

        [SerializeField]
        private ArrayUiElementSpawner<ColoredTextToggle> m_categoryToggleSpawner;
        [SerializeField]
        GenericUnlockCategoryData<ScriptableObject>[] m_arCategories;

        /// <summary>
        /// The unlockable elements that will be spawned into the grid
        /// </summary>
        [SerializeField]
        private ArrayUiElementSpawner<GenericUnlockSelectable> m_gridElementSpawner;

        private ToggleGroup m_categoryToggleGroup;
        /// <summary>
        /// The listener added to each category toggle, by its index, so that the same one is removed again
        /// </summary>
        private Dictionary<int, UnityAction<bool>> m_dictCategoryToggleListeners = new Dictionary<int, UnityAction<bool>>();

        /// <summary>
        /// Index of the selected category. It is kept across showings, so reopening reselects it,
        /// and it is clamped to the category count when a load starts.
        /// </summary>
        private int m_iActiveCategory;
        /// <summary>
        /// Load of the active category; it is released before a new load starts and when the screen
        /// hides.
        /// </summary>
        private AsyncOperationHandle<IList<ScriptableObject>> m_loadHandles;
        /// <summary>
        /// The page that is shown. Starts from 0!
        /// </summary>
        private int m_iActiveGridPage;

        /// <summary>
        /// How many pages of unlockable elements are available.
        /// Will be initialized after we loaded the addressable assets.
        /// </summary>
        private int m_iTotalGridPages;

        /// <summary>
        /// Set by the load callback and cleared by Update once page 0 has been laid out, which
        /// hands the finished load over to the frame update.
        /// </summary>
        private bool m_bUnlockablesLoaded;

        /// <summary>
        /// Static entry point that opens the screen; Awake attaches ShowCanvas to it.
        /// </summary>
        public static Action OnShow;

        /// <summary>
        /// Loaded assets of the active category, sorted by name. It is null after a release or when
        /// the load result is not a List.
        /// </summary>
        private List<ScriptableObject> m_liResults;
        #endregion

        #region Unity Methods

        public static GenericUnlockUI Instance { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            Instance = this;
            OnShow += ShowCanvas;
        }

        /// <summary>
        /// This OnDestroy implementation is a fallback to remove the listeners in case the game gets closed with this screen still open
        /// and so the listeners will still be active
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            Instance = null;
            // Clears every OnShow subscriber, not only this screen's handler.
            OnShow = null;
        }

        protected override void Update()
        {
            // Runs once per completed load: page 0 is shown and the flag is reset, so each
            // category switch starts on the first page.
            if (m_bUnlockablesLoaded)
            {
                SetActiveGridPage(0);
                m_bUnlockablesLoaded = false;
            }
        }

        #endregion Unity Methods

        protected override void OnBeforeShowInternal()
        {
            // Cursor movement stays disabled while the screen is open and is re-enabled in
            // OnHideInternal. The buttons-only rule set pushed here is popped there.
            CursorCounterDirectionalMovement.s_bMovementDisabled = true;
            EntityPossessionManager.Instance.PushControllerMapRuleSetAllPlayers(ControllerMapRuleSet.GameplayRule_ButtonsOnly, false, true);
        }
        protected override void OnHideInternal()
        {
            CursorCounterDirectionalMovement.s_bMovementDisabled = false;
            RewiredControllerManager.Instance.PopControllerMapRuleSetAllPlayers(ControllerMapRuleSet.GameplayRule_ButtonsOnly);
        }

        #region Event Methods

        public void SetAssetLabel(AssetLabelReference[] _addressablesLabel)
        {
            // Builds one category per label in the given order, which is also the order of the
            // toggles.
            m_arCategories = new GenericUnlockCategoryData<ScriptableObject>[_addressablesLabel.Length];
            for (int i = 0; i < _addressablesLabel.Length; i++)
            {
                m_arCategories[i] = new GenericUnlockCategoryData<ScriptableObject>(_addressablesLabel[i]);
            }
        }

        public void SetAssetLabel(AssetLabelReference _addressablesLabel)
        {
            m_arCategories = new GenericUnlockCategoryData<ScriptableObject>[1];
            m_arCategories[0] = new GenericUnlockCategoryData<ScriptableObject>(_addressablesLabel);
        }

        private void ShowCanvas()
        {
            // Order: toggles first, then the load for the remembered category, then the screen
            // itself.
            SpawnCategoryToggles();
            SetActiveCategory(m_iActiveCategory);
            Show();
        }
        public void HideCanvas()
        {
            // Releases the pending or finished load before hiding, so its assets are not held
            // while the screen is closed.
            DisposeLoadingOperation();
            Hide();
        }

        #region Private Methods

        private void SpawnCategoryToggles()
        {
            // The toggle group is taken once from the spawner's parent and shared by all category
            // toggles, so only one toggle is on at a time.
            if (m_categoryToggleGroup is null)
                m_categoryToggleGroup = m_categoryToggleSpawner.rtParent.GetComponent<ToggleGroup>();

            m_categoryToggleSpawner.SpawnElements(m_arCategories.Length,
                delegate (ColoredTextToggle _element, int _iIndex)
                {
                    // SetIsOnWithoutNotify marks the active category without firing the listener,
                    // which would otherwise start another load.
                    _element.SetIsOnWithoutNotify(_iIndex == m_iActiveCategory);
                    _element.SetToggleText(m_arCategories[_iIndex].strGetName());
                    _element.Toggle.group = m_categoryToggleGroup;
                    if (!m_dictCategoryToggleListeners.ContainsKey(_iIndex))
                        m_dictCategoryToggleListeners[_iIndex] = delegate (bool bValue) { OnCategoryToggleValueChanged(bValue, _iIndex); };
                    // Removing before adding keeps exactly one listener per toggle when the same
                    // element is spawned again.
                    _element.Toggle.onValueChanged.RemoveListener(m_dictCategoryToggleListeners[_iIndex]);
                    _element.Toggle.onValueChanged.AddListener(m_dictCategoryToggleListeners[_iIndex]);
                },
                delegate (ColoredTextToggle _element, int _iIndex)
                {
                    // The second callback detaches the stored listener and clears the group, so a
                    // reused element carries neither.
                    if (m_dictCategoryToggleListeners.TryGetValue(_iIndex, out UnityAction<bool> listener))
                        _element.Toggle.onValueChanged.RemoveListener(listener);
                    _element.Toggle.group = null;
                });
        }

        private void OnCategoryToggleValueChanged(bool _bValue, int _iIndex)
        {
            // The group also reports false for the toggle being switched off; only the newly
            // checked toggle starts a load.
            if (!_bValue)
                return;

            SetActiveCategory(_iIndex);
        }

        private void SetActiveCategory(int _iCategory)
        {
            // Clamps only from above: with 3 categories, a remembered index of 5 becomes 2.
            m_iActiveCategory = Mathf.Min(m_arCategories.Length - 1, _iCategory);
            // The previous handle is released before m_loadHandles is overwritten, while it is
            // still referenced.
            DisposeLoadingOperation();
            // Page buttons and the page text stay hidden until the load completes and the page
            // count is known.
            SetGridPageInfoEnabledState(false);
            m_loadHandles = m_arCategories[m_iActiveCategory].LoadUnlockables();
            m_loadHandles.Completed += delegate (AsyncOperationHandle<IList<ScriptableObject>> _asyncOperationHandle)
            {
                // On failure the flag stays unset, so the grid keeps its previous rows.
                if (_asyncOperationHandle.Status != AsyncOperationStatus.Succeeded)
                {
                    Debug.LogError($"Failed to load unlockables!");
                    return;
                }

                m_liResults = m_loadHandles.Result as List<ScriptableObject>;
                if (m_liResults != null)
                {
                    // Sorting by asset name gives a fixed display order.
                    m_liResults.Sort(delegate (ScriptableObject a, ScriptableObject b)
                    {
                        return a.name.CompareTo(b.name);
                    });
                }
                else
                    Debug.LogError($"Load Result returned null!\n{m_loadHandles.DebugName}");

                // Example: 23 assets with 10 per page gives ceil(2.3) = 3 pages; 0 assets gives 0
                // pages.
                m_iTotalGridPages = Mathf.CeilToInt(_asyncOperationHandle.Result.Count / (float)m_iGridElementsPerPage);

                UpdateGridPageInfoEnabledStates();
                m_bUnlockablesLoaded = true;
            };
        }
        /// <summary>
        /// Is meant to make the "SetActiveCategory()" method have zero side-effects
        /// by cleaning up possible invalidated data
        /// </summary>
        private void DisposeLoadingOperation()
        {
            // IsValid skips the default handle held before any load or returned for an invalid
            // label.
            if (m_loadHandles.IsValid())
            {
                Addressables.Release(m_loadHandles);
                m_liResults = null;
            }
        }

        /// <summary>
        /// Moves the active page by the given direction,
        /// wrapping around from the first page to the last and from the last to the first.
        /// </summary>
        /// <param name="_iDirection"></param>
        public void NavigateGridPage(int _iDirection)
        {
            // With a single page or none, there is nothing to navigate to.
            if (m_iTotalGridPages <= 1)
                return;
            int iNewPage = m_iActiveGridPage;
            LB_Utility.Maths.MathHelper.ModifyZeroBasedIndex(ref iNewPage, _iDirection, m_iTotalGridPages);
            SetActiveGridPage(iNewPage);
        }
        private void SetActiveGridPage(int _iPage)
        {
            m_iActiveGridPage = _iPage;
            UpdateGridPageText();

            // Rows are spawned once, m_iGridElementsPerPage of them, and reused for every page and
            // category.
            if (m_gridElementSpawner.arElements == null || m_gridElementSpawner.arElements.Length == 0)
                m_gridElementSpawner.SpawnElements(m_iGridElementsPerPage);

            for (int i = 0; i < m_gridElementSpawner.arElements.Length; i++)
            {
                GenericUnlockSelectable element = m_gridElementSpawner.arElements[i];
                // Maps the row to its list index: page 2, 10 per page, row 3 gives 23.
                int iElement = m_iActiveGridPage * m_iGridElementsPerPage + i;
                bool bEnableState = m_liResults.Count > iElement;
                bool bValid = false;

                if (bEnableState)
                {
                    IProgressionUnlockable unlockable = m_liResults[iElement] as IProgressionUnlockable;
                    bValid = unlockable != null;
                    if (bValid)
                    {
                        bool bUnlocked = unlockable.bIsUnlocked();
                        element.SetData(unlockable, iElement, bUnlocked);
                    }
                }

                // Rows past the end of the list, or rows holding an asset that is not an
                // IProgressionUnlockable, are hidden. For example, the last 7 rows are hidden on a
                // page with 3 assets and 10 rows.
                element.gameObject.SetActive(bEnableState && bValid);
            }
        }
        private void UpdateGridPageInfoEnabledStates()
        {
            // Navigation appears only when there is more than one page.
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
            // Shows the zero-based page as 1-based: page 0 of 3 reads "1/3".
            m_txtPages.text = string.Format("{0}/{1}", m_iActiveGridPage + 1, m_iTotalGridPages);
        }

        public void UnlockPage()
        {
            for (int i = 0; i < m_gridElementSpawner.arElements.Length; i++)
            {
                GenericUnlockSelectable element = m_gridElementSpawner.arElements[i];
                // Active rows are the entries visible on the current page, so only those are
                // changed.
                if (element.gameObject.activeInHierarchy)
                {
                    element.OnUnlockButtonClicked();
                }
            }
        }

        public void RemovePage()
        {
            for (int i = 0; i < m_gridElementSpawner.arElements.Length; i++)
            {
                GenericUnlockSelectable element = m_gridElementSpawner.arElements[i];
                if (element.gameObject.activeInHierarchy)
                {
                    element.OnRemoveButtonClicked();
                }
            }
        }

        public void UnlockAll()
        {
            // Covers every loaded asset in the category, not just the current page, and skips
            // those already unlocked.
            for (int i = 0, iMax = m_liResults.Count; i < iMax; i++)
            {
                var result = m_liResults[i];
                IProgressionUnlockable unlockable = result as IProgressionUnlockable;

                if (unlockable != null)
                {
                    if (!unlockable.bIsUnlocked())
                    {
                        unlockable.bAddUnlockable();
                    }
                }
            }

            // The rows are then re-read from their unlockables so their colours match the new
            // state.
            UpdateUnlockStateSelectables();
        }

        public void RemoveAll()
        {
            // Mirror of UnlockAll: removes only the entries that are currently unlocked.
            for (int i = 0, iMax = m_liResults.Count; i < iMax; i++)
            {
                var result = m_liResults[i];
                IProgressionUnlockable unlockable = result as IProgressionUnlockable;

                if (unlockable != null)
                {
                    if (unlockable.bIsUnlocked())
                    {
                        unlockable.bRemoveUnlockable();
                    }
                }
            }

            UpdateUnlockStateSelectables();
        }

        private void UpdateUnlockStateSelectables()
        {
            for (int i = 0; i < m_gridElementSpawner.arElements.Length; i++)
            {
                // Asks each visible unlockable for its state instead of relying on what the bulk
                // calls returned.
                if (m_gridElementSpawner.arElements[i].gameObject.activeInHierarchy)
                    m_gridElementSpawner.arElements[i].UpdateUnlockedState(m_gridElementSpawner.arElements[i].Unlockable.bIsUnlocked());
            }
        }
        #endregion

        #endregion Event Methods
    }
}
