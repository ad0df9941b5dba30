/*
 * Pages the player's extra spell list into a fixed-size grid of slots, with one page toggle per
 * page. LoadSpells stores the spell and artifact data, works out the page count, builds or hides
 * toggles and forces page 0 to load. List entry 0 is never placed in the grid: page p covers
 * entries from p times the slot count plus 1 onward. Page changes come from ChangeGridPage or from
 * a toggle turning on. Each change fills the slots, syncs the toggle and raises OnPageChanged.
 * Ignored spells get their own background and a reduced icon alpha.
 */
using System.Collections.Generic;
using System.Linq;
using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.EntityAbilities.Spells;
using LB_Utility.Maths;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame.SpellSelection
{
    public class ExtraSpellsListDisplay : MonoBehaviour
    {
        [SerializeField]
        private float m_fIgnoredExtraSpellIconAlpha = 0.5F;
        [SerializeField]
        private Sprite m_extraSpellIconDefault = null;
        [SerializeField]
        private Sprite m_extraSpellIconIgnored = null;
        [SerializeField]
        private GridLayoutGroup m_grid = null;
        [SerializeField]
        private SpellPresetEditorSlot p_slot = null;
        /// <summary>
        /// The slot count is both the page size and the stride between pages.
        /// </summary>
        [SerializeField]
        protected SpellPresetEditorSlot[] m_arGridSlots = null;

        [SerializeField]
        private ToggleGroup m_pageToggleGroup = null;
        /// <summary>
        /// Template cloned for each new page toggle.
        /// </summary>
        [SerializeField]
        private Toggle p_pageToggle = null;
        /// <summary>
        /// Toggles are only added, never destroyed; surplus ones are deactivated when the page
        /// count shrinks.
        /// </summary>
        private List<Toggle> m_liPageToggles = new List<Toggle>();

        private PlayerSpellData m_playerSpellData;
        private List<ExtraSpellData> m_liExtraSpells;
        private PlayerArtifactData m_artifactData;

        /// <summary>
        /// Total amount of extra spells that will be displayed.
        /// Excludes ChosenSpell (which defines the preset's artifact pool).
        /// </summary>
        private int m_iTotalExtraSpellsInDisplay;
        /// <summary>
        /// Amount of pages in grid. This value changes depending on how many extra spells the player has specced.
        /// As our grid size is fixed for visual balance, we might have empty slots on the last page of the grid.
        /// </summary>
        private int m_iGridPages;
        internal int iCurrentGridPage { get; private set; }
        internal int iSpellsPerPage => m_arGridSlots.Length;

        internal event System.Action OnPageChanged;

        //-------

        internal void LoadSpells(PlayerSpellData _playerSpellData, PlayerArtifactData _artifactData)
        {
            m_playerSpellData = _playerSpellData;
            m_liExtraSpells = m_playerSpellData.m_extraSpellList;
            m_artifactData = _artifactData;

            // Max guards an empty list, so a count of 0 gives 0 rather than -1.
            m_iTotalExtraSpellsInDisplay = Mathf.Max(0, m_liExtraSpells.Count - 1);
            // Example: 11 entries and 4 slots give 10 displayed spells and Ceil(10/4) = 3 pages; a
            // single entry gives 0 pages.
            m_iGridPages = Mathf.CeilToInt(m_iTotalExtraSpellsInDisplay / (float)m_arGridSlots.Length);

            // Toggles are updated before the page loads because SetCurrentGridPage indexes
            // m_liPageToggles by page.
            UpdatePageToggles();

            // Default to 1st page
            SetCurrentGridPage(0, true);
        }

        internal void ResetArtifactAmounts()
        {
            for (int i = 0; i < m_arGridSlots.Length; i++)
            {
                // Zeroes every slot, inactive ones included.
                m_arGridSlots[i].SetArtifactAmount(0);
            }
        }

        private void SetCurrentGridPage(int _iPage, bool _bForceLoad = false)
        {
            // Skips the reload when the page is unchanged unless forced; LoadSpells forces it
            // because iCurrentGridPage may already be 0.
            if (iCurrentGridPage == _iPage && !_bForceLoad) { return; }

            iCurrentGridPage = _iPage;

            // The +1 skips entry 0; with 4 slots, page 2 starts at index 9.
            LoadGrid(m_arGridSlots.Length * iCurrentGridPage + 1);

            // Synced only with more than one page, when the toggle row is visible. Setting isOn
            // fires OnPageToggleValueChanged, whose call back here finds the page unchanged and
            // returns.
            if (m_iGridPages > 1 && !m_liPageToggles[_iPage].isOn)
            {
                m_liPageToggles[_iPage].isOn = true;
            }

            OnPageChanged?.Invoke();
        }

        public void ChangeGridPage(int _iDirection)
        {
            int iPage = iCurrentGridPage;
            // Works on a copy so SetCurrentGridPage can still compare the new page with the
            // current one.
            MathHelper.ModifyZeroBasedIndex(ref iPage, _iDirection, m_iGridPages);

            SetCurrentGridPage(iPage);
        }

        private void LoadGrid(int _iSpellStartIndex)
        {
            // Increment this as we fill the grid page,
            // _iSpellStartIndex is our offset on the Extra Spells List, based on which page the grid is currently displaying. (0 Indexed)
            int iCurrentGridSpellIndex = _iSpellStartIndex;

            for (int i = 0; i < m_arGridSlots.Length; i++)
            {
                var slot = m_arGridSlots[i];

                // Slots past the end of the list are deactivated; filled slots come first, so the
                // index equals the start index plus the slot position.
                bool bCustomGridSlotHasSpell = m_liExtraSpells.Count > iCurrentGridSpellIndex;
                if (bCustomGridSlotHasSpell)
                {
                    var extraSpellData = m_liExtraSpells[iCurrentGridSpellIndex];
                    SetExtraSpellSlotData(slot, extraSpellData, iCurrentGridSpellIndex);
                    iCurrentGridSpellIndex++;
                }

                slot.gameObject.SetActive(bCustomGridSlotHasSpell);
            }
        }

        private Sprite GetSlotBackground(int _iSpellIndex)
        {
            // _iSpellIndex indexes the full list, including entry 0.
            if (m_liExtraSpells[_iSpellIndex].m_bIsIgnored)
            {
                return m_extraSpellIconIgnored;
            }

            return m_extraSpellIconDefault;
        }

        private void UpdatePageToggles()
        {
            // Runs to the larger of the page count and the toggle count, so toggles are created
            // when pages grow and the extra ones hidden when pages shrink.
            for (int i = 0, iEnd = Mathf.Max(m_iGridPages, m_liPageToggles.Count); i < iEnd; i++)
            {
                Toggle toggle;
                if (i >= m_liPageToggles.Count)
                {
                    toggle = Instantiate(p_pageToggle, m_pageToggleGroup.transform);
                    toggle.group = m_pageToggleGroup;
                    // Only the first toggle ever created starts on, set without notifying so that
                    // creating it does not trigger a page load.
                    if (m_liPageToggles.Count == 0)
                    {
                        toggle.SetIsOnWithoutNotify(true);
                    }
                    toggle.onValueChanged.AddListener(OnPageToggleValueChanged);
                    m_liPageToggles.Add(toggle);
                    m_pageToggleGroup.RegisterToggle(toggle);
                }
                else
                {
                    toggle = m_liPageToggles[i];
                }
                bool bHasIndexAnItem = i < m_iGridPages;
                toggle.gameObject.SetActive(bHasIndexAnItem);
            }

            // With zero or one page, the whole toggle row is hidden.
            m_pageToggleGroup.gameObject.SetActive(m_iGridPages > 1);
        }

        private void OnPageToggleValueChanged(bool _bValue)
        {
            // Only the toggle turning on acts; the one the group switches off also fires, with
            // false, and is ignored.
            if (_bValue)
            {
                // The group's active toggle is looked up because the callback does not receive the
                // sender.
                var chosenToggle = m_pageToggleGroup.ActiveToggles().FirstOrDefault();
                if (chosenToggle != null)
                {
                    SetCurrentGridPage(m_liPageToggles.IndexOf(chosenToggle));
                }
            }
        }

        internal void SetExtraSpellSlotData(SpellPresetEditorSlot _slot, ExtraSpellData _extraSpellData, int _iSpellIndex)
        {
            _slot.SetExtraSpellData(_extraSpellData, m_artifactData, fGetExtraSpellIconAlpha(_extraSpellData));
            _slot.SetBackground(GetSlotBackground(_iSpellIndex));
        }

        internal float fGetExtraSpellIconAlpha(ExtraSpellData _extraSpellData)
        {
            return fGetExtraSpellIconAlpha(_extraSpellData.m_bIsIgnored);
        }

        internal float fGetExtraSpellIconAlpha(bool _bIsIgnored)
        {
            if (!_bIsIgnored) return 1F;

            return m_fIgnoredExtraSpellIconAlpha;
        }

        /// <summary>
        /// Alpha follows _bIgnored, but the background is read from the list entry, so that entry's
        /// m_bIsIgnored must already hold the new state.
        /// </summary>
        internal void OnSlotIgnoredStateChanged(SpellPresetEditorSlot _slot, int _iSpellIndex, bool _bIgnored)
        {
            _slot.SetBackground(GetSlotBackground(_iSpellIndex));
            _slot.SetIconAlpha(fGetExtraSpellIconAlpha(_bIgnored));
        }
    }
}
