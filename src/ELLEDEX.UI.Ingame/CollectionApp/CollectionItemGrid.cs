/*
 * Pages an array of collection items through a fixed pool of cell displays and a row of page
 * toggles. SetItems sizes the grid from a column-by-row layout, works out the page count and opens
 * page 0. LoadPage then copies that page's slice of the array into the cells. Page changes come
 * from bTryNavigatePage or from a toggle, and both end in LoadPage; toggles are kept in step
 * through SetIsOnWithoutNotify, so neither path triggers the other.
 */
using System.Collections.Generic;
using LB_Utility.Maths;
using ELLEDEX.UI.Core;
using ELLEDEX.UI.Core.CustomControls;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame.CollectionApp {
    public class CollectionItemGrid : MonoBehaviour
    {
        [SerializeField] private CollectionConstants_SO m_collectionConstantsSO = null;
        [SerializeField] private CanvasGroup m_gridCanvasGroup = null;
        [SerializeField] private CustomGridLayoutGroup m_gridLayout = null;
        [SerializeField] private ArrayUiElementSpawner<CollectionItemDisplay> m_elementSpawner = null;
        [SerializeField] private ListUiElementSpawner<Toggle> m_pageToggleSpawner = null;

        private List<Toggle> liPageToggles => m_pageToggleSpawner.liElements;
        private CollectionItemDisplay[] arItemDisplays => m_elementSpawner.arElements;

        private ToggleGroup m_pageToggleGroup = null;
        private int m_iCurrentPage = 0;
        private int m_iGridItemsPerPage = 0;
        private int m_iTotalPages = 0;
        private CollectionItem_SO[] m_arCollectionItems = null;

        internal int iGridItemsPerPage => m_iGridItemsPerPage;
        internal int iCurrentPage => m_iCurrentPage;


        private void OnDestroy()
        {
            m_pageToggleSpawner.OnNewElementSpawned -= InitializeNewPageToggle;
        }

        private void Awake()
        {
            InitializeCollectionItemDisplays();
            // The group is looked up before subscribing, because InitializeNewPageToggle assigns
            // it to every newly spawned toggle.
            m_pageToggleGroup = m_pageToggleSpawner.rtParent.GetComponent<ToggleGroup>();
            m_pageToggleSpawner.OnNewElementSpawned += InitializeNewPageToggle;
        }

        private void InitializeCollectionItemDisplays()
        {
            for(int iCollectionItemDisplayIndex = 0; iCollectionItemDisplayIndex < arItemDisplays.Length; iCollectionItemDisplayIndex++)
            {
                arItemDisplays[iCollectionItemDisplayIndex].iIndex = iCollectionItemDisplayIndex;
            }
        }

        internal void UnloadItems()
        {
            EnableGrid(false);
            ClearGrid();
        }

        internal void EnableGrid(bool _bEnable)
        {
            m_gridCanvasGroup.alpha = _bEnable ? 1f : 0f;
            m_gridCanvasGroup.blocksRaycasts = _bEnable;
        }

        internal void ClearGrid()
        {
            // Null items give zero pages, and the zero layout is skipped by UpdateGridLayout, so
            // the previous cells-per-page value stays in place.
            SetItems(null, Vector2Int.zero);
        }

        internal void SetItems(CollectionItem_SO[] _arCollectionItems, Vector2Int _v2GridCellLayout)
        {
            UpdateGridLayout(_v2GridCellLayout);
            m_arCollectionItems = _arCollectionItems;
            // Rounds up so a partial last page counts: 23 items in a 4 by 3 layout gives ceil(23 /
            // 12) = 2 pages.
            m_iTotalPages = (m_arCollectionItems != null) ? Mathf.CeilToInt((float)m_arCollectionItems.Length / (float)m_iGridItemsPerPage) : 0;
            
            UpdatePageToggleActiveStates();
            // Marks the first toggle on without firing onValueChanged, so no button sound plays
            // and LoadPage does not run twice.
            m_pageToggleSpawner.GetElementAt(0, true).SetIsOnWithoutNotify(true);
            LoadPage(0);
        }

        private void UpdateGridLayout(Vector2Int _v2GridCellLayout)
        {
            // A zero column or row count would divide the cell size by zero, so such a layout
            // changes nothing.
            if (_v2GridCellLayout.x == 0 || _v2GridCellLayout.y == 0)
                return;

            m_iGridItemsPerPage = _v2GridCellLayout.x * _v2GridCellLayout.y;

            m_gridLayout.constraintCount = _v2GridCellLayout.x;
            RectTransform rtGridRect = m_gridLayout.transform as RectTransform;
            // Cells split the grid's sizeDelta evenly: a 600 by 400 grid with 4 columns and 2 rows
            // gets 150 by 200 cells.
            m_gridLayout.cellSize = new Vector2(rtGridRect.sizeDelta.x / _v2GridCellLayout.x, rtGridRect.sizeDelta.y / _v2GridCellLayout.y);
        }

        internal bool bTryNavigatePage(int _iDirection)
        {
            // With zero or one page there is nothing to switch to, so no sound plays and false is
            // returned.
            if(m_iTotalPages < 2)
            {
                return false;
            }

            UIManager.PlaySwitchPageSFX();
            int iNewPage = m_iCurrentPage;
            MathHelper.ModifyZeroBasedIndex(ref iNewPage, _iDirection, m_iTotalPages);
            m_pageToggleSpawner.GetElementAt(iNewPage, true).SetIsOnWithoutNotify(true);
            LoadPage(iNewPage);
            return true;
        }
        
        private void LoadPage(int _iPage)
        {
            m_iCurrentPage = _iPage;
            LoadItemsIntoDisplays(m_iCurrentPage * m_iGridItemsPerPage);
        }

        private void LoadItemsIntoDisplays(int _iStartItemIndex)
        {
            int   iItemIndex = _iStartItemIndex;
            for (int iUiElementIndex = 0; iUiElementIndex < arItemDisplays.Length; iUiElementIndex++)
            {
                CollectionItemDisplay   itemDisplay = arItemDisplays[iUiElementIndex];
                // A cell shows an entry only if it lies within the page size and the item index is
                // still inside the array; every other cell is hidden. For 23 items at 12 per page,
                // page 1 starts at 12, cells 0 to 10 show items 12 to 22, and cell 11 is hidden.
                bool                    bHasEntry = iUiElementIndex < m_iGridItemsPerPage && m_arCollectionItems != null && iItemIndex < m_arCollectionItems.Length;

                if (bHasEntry)
                {
                    CollectionItem_SO item = m_arCollectionItems[iItemIndex];
                    bool bCollected = item.bIsCollected();
                    // Collected items are shown untinted; otherwise the tint comes from the
                    // constants, depending on whether the item is discovered.
                    Color color = bCollected ? Color.white :
                        (item.bIsDiscovered()) ? m_collectionConstantsSO.DiscoveredItemColor : m_collectionConstantsSO.UndiscoveredItemColor;

                    itemDisplay.SetItemData(item.Icon, color, bCollected);
                }
                itemDisplay.gameObject.SetActive(bHasEntry);

                iItemIndex++;
            }
        }

        private void UpdatePageToggleActiveStates()
        {
            m_pageToggleGroup.gameObject.SetActive(m_iTotalPages > 1);

            // Runs up to the larger of the page count and the existing toggle count, so surplus
            // toggles left over from a longer list get hidden.
            int iMaxPageCount = Mathf.Max(m_iTotalPages, liPageToggles.Count);
            for (int iPageToggleIndex = 0; iPageToggleIndex < iMaxPageCount; iPageToggleIndex++)
            {
                Toggle      toggle = m_pageToggleSpawner.GetElementAt(iPageToggleIndex, true);
                bool        bShow = iPageToggleIndex < m_iTotalPages;
                toggle.gameObject.SetActive(bShow);
            }
        }

        private void InitializeNewPageToggle(Toggle _toggle, int _iIndex)
        {
            _toggle.SetIsOnWithoutNotify(false);
            _toggle.group = m_pageToggleGroup;
            // The lambda captures this toggle's index, so turning the toggle on loads that page.
            _toggle.onValueChanged.AddListener((_bValue) => OnPageToggleValueChanged(_bValue, _iIndex));
        }

        private void OnPageToggleValueChanged(bool _bValue, int _iIndex)
        {
            // A toggle group also reports the toggle being switched off; only the toggle switched
            // on loads its page.
            if (!_bValue)
                return;

            UIManager.PlayButtonPressSFX();
            LoadPage(_iIndex);
        }
    }
}
