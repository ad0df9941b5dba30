/*
 * Shows a recap of story acts as a row of tabs, with one act's artwork, title and description at a
 * time. On Start it takes the act array from StoryStateHandler, spawns one toggle tab per act,
 * hides the tabs of acts whose completion conditions are not met, and loads act 0. The tabs share
 * a toggle group. Turning a tab on, by click or by NavigateAct, goes through
 * OnActToggleValueChanged to SetActiveAct, which reloads the display and records the act as seen.
 * Each show first reveals newly unlocked tabs, blocks several HUD canvases and pushes a menu
 * controller rule set, and hiding undoes both.
 */
using ELLEDEX.Audio;
using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.GenericGameEvents;
using ELLEDEX.InputUtils;
using ELLEDEX.PlayerProgression;
using ELLEDEX.UI.Core;
using ELLEDEX.UI.Core.CustomControls;
using ELLEDEX.World;
using ELLEDEX.World.Story;
using LB_Utility.Maths;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame.StoryRecap
{
    /// <summary>
    /// Displays a recap of the unlocked story acts
    /// </summary>
    public class StoryRecapUI : UIScreenBase
    {
        //======================================================================
        //  LIFECYCLE
        //======================================================================	
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // bUIActive is static, so it has to be cleared here as well as in OnHideInternal, or
            // it would stay true after a shown screen is destroyed.
            bUIActive = false;
            m_arStoryActs = null;
            // The event is reached through its type, so the Show handler added in Start has to be
            // removed here or the event would keep a reference to this destroyed screen.
            OpenStoryRecapGameEvent.OnInvoke -= Show;
        }

        protected override void Awake()
        {
            base.Awake();
        }

        private void Start()
        {
            // The order of this array defines the tab indices, and those same indices select acts
            // everywhere below.
            m_arStoryActs = StoryStateHandler.arStoryActs;
            SpawnActTabs();
            // m_iSelectedAct starts at 0, so this shows act 0, which matches tab 0 being turned on
            // during spawning.
            LoadActiveActData();
            // Subscribing after the tabs and data exist means the event cannot show the screen
            // before it is set up.
            OpenStoryRecapGameEvent.OnInvoke += Show;
        }

        /// <summary>
        /// Spawns one tab per act and labels each with the act's short title. Only the first tab is
        /// turned on, and each tab joins the shared group so that only one stays on. Tabs of locked
        /// acts are hidden, and m_iUnlockedActs counts the visible ones; UpdateActiveActTabs and
        /// NavigateAct treat that count as the number of leading tabs.
        /// </summary>
        private void SpawnActTabs()
        {
            int iActCount = m_arStoryActs.Length;

            m_actTabSpawner.SpawnElements(iActCount,
            (ColoredTextToggle _element, int _iIndex) =>
            {
                _element.SetToggleText(m_arStoryActs[_iIndex].ShortTitle.strGetLocalizedText());
                // Turning tab 0 on without notifying keeps OnActToggleValueChanged from loading
                // act 0 and marking it seen during spawning.
                _element.SetIsOnWithoutNotify(_iIndex == 0);
                _element.Toggle.group = m_actToggleGroup;
                // The lambda captures this tab's _iIndex, so each listener always reports its own
                // act.
                _element.Toggle.onValueChanged.AddListener(
                    (bool _bValue) => OnActToggleValueChanged(_bValue, _iIndex)
                );

                bool bStoryActUnlocked = bIsStoryActUnlocked(_iIndex);
                _element.gameObject.SetActive(bStoryActUnlocked);

                if (bStoryActUnlocked)
                {
                    m_iUnlockedActs++;
                }
            });
        }

        /// <summary>
        /// A group switch calls this with false for the old tab and with true for the new one. Only
        /// the true call selects an act, so data loads once per switch.
        /// </summary>
        private void OnActToggleValueChanged(bool _bValue, int _iIndex)
        {
            if (!_bValue)
            {
                return;
            }

            SetActiveAct(_iIndex);
        }

        /// <summary>
        /// Resumes at the first hidden index and reveals tabs in order until it meets a locked act.
        /// Example: with 4 acts and m_iUnlockedActs at 2, if act 2 is now unlocked but act 3 is
        /// not, tab 2 is shown and the count becomes 3. An act unlocked after a locked one stays
        /// hidden until every act before it is unlocked.
        /// </summary>
        private void UpdateActiveActTabs()
        {
            int iActCount = m_actTabSpawner.arElements.Length;

            for (int i = m_iUnlockedActs; i < iActCount; i++)
            {
                if (!bIsStoryActUnlocked(i))
                {
                    break;
                }

                m_actTabSpawner.arElements[i].gameObject.SetActive(true);
                m_iUnlockedActs++;
            }
        }

        /// <summary>
        /// Moves the selection by _iDirection (-1 or +1 from bHandleUiInput), bounded by
        /// m_iUnlockedActs, and turns on the target tab. The toggle listener, not this method,
        /// loads the act and marks it seen.
        /// </summary>
        private void NavigateAct(int _iDirection)
        {
            int iSelectedAct = m_iSelectedAct;
            iSelectedAct.ModifyZeroBasedIndex(_iDirection, m_iUnlockedActs);

            ColoredTextToggle element = m_actTabSpawner.arElements[iSelectedAct];
            // Setting isOn fires onValueChanged, which leads to SetActiveAct for this index.
            element.Toggle.isOn = true;
            UIManager.PlaySwitchPageSFX();
        }

        private void SetActiveAct(int _iIndex)
        {
            // The index must be stored first, because LoadActiveActData and MarkActiveActAsSeen
            // both read m_iSelectedAct.
            m_iSelectedAct = _iIndex;
            LoadActiveActData();
            MarkActiveActAsSeen();
        }

        private void LoadActiveActData()
        {
            StoryAct_SO currentAct = m_arStoryActs[m_iSelectedAct];

            m_imgArtwork.sprite = currentAct.Artwork;
            m_txtTitle.text = currentAct.ActTitle.strGetLocalizedText();
            m_txtActRecap.text = currentAct.Description.strGetLocalizedText(); 
        }

        private bool bIsStoryActUnlocked(int _iIndex)
        {
            // Unlock state is asked of the act on every call; nothing here caches it.
            return m_arStoryActs[_iIndex].bCompletionConditionsMet();
        }

        //======================================================================
        //  UI RELATED METHODS
        //======================================================================
        protected override void OnBeforeShowInternal()
        {
            bUIActive = true;
            // Refreshing before the screen shows lets acts completed since the last open appear.
            UpdateActiveActTabs();
            // The same flag mask is removed in OnHideInternal with this screen as owner, so the
            // two masks must stay identical.
            IngameHUD.Instance.AddCanvasVisibilityBlocker(
                IngameHUDCanvasFlags.PlayerHUD1 |
                IngameHUDCanvasFlags.PlayerHUD2 |
                IngameHUDCanvasFlags.MiniMap |
                IngameHUDCanvasFlags.Challenges |
                IngameHUDCanvasFlags.Interaction, this);

            // Paired with the pop in OnHideInternal.
            EntityPossessionManager.Instance.PushControllerMapRuleSetAllPlayers(ControllerMapRuleSet.INTERACTABLE_MENU);
            // The current act is recorded as seen on every open, not only when the tab changes.
            MarkActiveActAsSeen();
            InfoPopUpQueueHandler.Instance.SkipAllPopUps();
        }

        protected override void OnHideInternal()
        {
            bUIActive = false;
            IngameHUD.Instance.RemoveCanvasVisibilityBlocker(
                IngameHUDCanvasFlags.PlayerHUD1 |
                IngameHUDCanvasFlags.PlayerHUD2 |
                IngameHUDCanvasFlags.MiniMap |
                IngameHUDCanvasFlags.Challenges |
                IngameHUDCanvasFlags.Interaction, this);

            EntityPossessionManager.Instance.PopControllerMapRuleSetAllPlayers(ControllerMapRuleSet.INTERACTABLE_MENU);
        }

        public override bool bHandleUiInput(Player _reUiPlayer)
        {
            // With one act or none unlocked there is nothing to switch to, so the switch inputs
            // fall through to the base handler. Returning true marks the input as consumed.
            if (m_iUnlockedActs > 1)
            {
                if (UIManager.Instance.bUiSwitchLeftPrimaryInputDown())
                {
                    NavigateAct(-1);
                    return true;
                }
                else if (UIManager.Instance.bUiSwitchRightPrimaryInputDown())
                {
                    NavigateAct(1);
                    return true;
                }
            }

            return base.bHandleUiInput(_reUiPlayer);
        }

        private void MarkActiveActAsSeen()
        {
            // Seen state is stored under the act's guid rather than its tab index.
            ProgressionSaveData.AddSeenStoryActRecap(m_arStoryActs[m_iSelectedAct].strGuid);
        }

        //======================================================================
        //  SERIALIZED FIELDS
        //======================================================================
        [SerializeField] private TextMeshProUGUI m_txtTitle = default;
        [SerializeField] private TextMeshProUGUI m_txtActRecap = default;
        [SerializeField] private Image m_imgArtwork = default;
        [SerializeField] private ToggleGroup m_actToggleGroup = default;
        /// <summary>
        /// Its arElements runs parallel to m_arStoryActs: element i is the tab for act i.
        /// </summary>
        [SerializeField] private ArrayUiElementSpawner<ColoredTextToggle> m_actTabSpawner = default;

        //======================================================================
        //  PRIVATE FIELDS
        //======================================================================
        private StoryAct_SO[] m_arStoryActs = null;
        private int m_iSelectedAct = 0;
        /// <summary>
        /// The number of tabs revealed so far, read as the leading tabs 0 to m_iUnlockedActs - 1.
        /// </summary>
        private int m_iUnlockedActs = 0;
        /// <summary>
        /// Set true on show and false on hide and on destroy.
        /// </summary>
        public static bool bUIActive {get; private set;}
  }
}
