/*
 * Smartphone app screen that lists faction reputations, pairing each configured faction data asset
 * with a display by index. Awake initializes the displays and subscribes to the static
 * active-faction event. Each show places the window on the opening player's side and refreshes the
 * reputations. While the screen is shown, it holds the quest controller rule set and a HUD blocker
 * for all canvases, and releases both on hide. Submitting while a faction is active, or pressing
 * the button, switches the smartphone to the collection app.
 */
using ELLEDEX.Factions;
using ELLEDEX.InputUtils;
using ELLEDEX.UI.Core;
using ELLEDEX.UI.Ingame.Smartphone;
using Rewired;
using UnityEngine;

namespace ELLEDEX.UI.Ingame.FactionApp
{
    public class FactionTrackerApp : SmartphoneAppScreen
    {
        [SerializeField] private RectTransform m_rtAppWindow = default;
        /// <summary>
        /// Matched to m_arFactionDisplays by index, so the displays array needs at least as many
        /// entries as this one.
        /// </summary>
        [SerializeField] private FactionData_SO[] m_arFactionDatas = default;

        [SerializeField] private FactionDisplay[] m_arFactionDisplays = default;
        /// <summary>
        /// Player id 0 uses this offset; any other id uses the P2 offset.
        /// </summary>
        [SerializeField] private Vector2 m_v2WindowPositionP1 = new Vector2(-480f, 0f);
        [SerializeField] private Vector2 m_v2WindowPositionP2 = new Vector2(480f, 0f);

        private FactionDisplay m_activeFactionInfo;

        
        private void FetchFactionDisplays()
        {
            m_arFactionDisplays = GetComponentsInChildren<FactionDisplay>();
        }


        protected override void OnDestroy()
        {
            base.OnDestroy();

            FactionDisplay.ClearStatics();
        }


        protected override void Awake()
        {
            base.Awake();

            InitializeFactionDisplays();
            FactionDisplay.OnActiveFactionInfoChanged += OnActiveFactionInfoChanged;
        }

        private void InitializeFactionDisplays()
        {
            // The loop is bounded by the data array, so extra displays beyond it are never
            // initialized.
            for (var i = 0; i < m_arFactionDatas.Length; i++)
            {
                m_arFactionDisplays[i].InitializeFaction(m_arFactionDatas[i]);
            }
        }

        private void UpdateWindowPosition()
        {
            Vector2 v2WindowPosition = SmartphoneUI.iOpenSmartphonePlayerId == 0 ? m_v2WindowPositionP1 : m_v2WindowPositionP2;
            m_rtAppWindow.anchoredPosition = v2WindowPosition;
        }

        protected override void OnBeforeShowInternal()
        {  
            UpdateWindowPosition();

            // Uses the same bound as initialization, so only displays that received a faction are
            // refreshed.
            for (int i = 0; i < m_arFactionDatas.Length; i++)
            {
                m_arFactionDisplays[i].UpdateFactionReputation();
            }
        }

        protected override void OnShowInternal()
        {
            // Pushed here and popped in OnHideInternal with the same rule set, so the two calls
            // must stay paired. The blocker, keyed by this screen, hides all in-game HUD canvases
            // while the app is open.
            RewiredControllerManager.Instance.PushControllerMapRuleSetAllPlayers(ControllerMapRuleSet.Quest, bBlockFunctionalityCategory: false);
            IngameHUD.Instance.AddCanvasVisibilityBlocker(IngameHUDCanvasFlags.All, this);
        }

        protected override void OnHideInternal()
        {
            RewiredControllerManager.Instance.PopControllerMapRuleSetAllPlayers(ControllerMapRuleSet.Quest);
            IngameHUD.Instance.RemoveCanvasVisibilityBlocker(IngameHUDCanvasFlags.All, this);
        }


        private void OnActiveFactionInfoChanged(FactionDisplay _factionDisplay)
        {
            // Holds whichever display the static event last reported, including null, until the
            // next report.
            m_activeFactionInfo = _factionDisplay;
        }


        public override bool bHandleUiInput(Player _reUiPlayer)
        {
            // Submitting with an active faction opens the collection filtered to that faction's
            // category and keeps whether the app was reached through a shortcut. It then notifies
            // the collection screen, and returning true marks the input as consumed.
            if (m_activeFactionInfo != null && UIManager.Instance.bSubmitInputDown())
            {
                m_openedBySmartphone.OpenCollectionWithCategory(m_openedBySmartphone.bOpenedAppFromShortcut, m_activeFactionInfo.AssociatedCollectionCategorySO);
                m_openedBySmartphone.GetSmartphoneScreen<CollectionAppScreen>(SmartphoneApp.Collection).OnOpenFromFactionApp();

                return true;
            }
            
            // With no active faction or no submit input, the base screen's handling applies.
            return base.bHandleUiInput(_reUiPlayer);
        }
        
        // EVENTS -------------------------------
        public void OnOpenCollectionButtonClicked()
        {
            // The button path opens the collection screen without a category filter, unlike the
            // submit path above.
            var collectionAppScreen = m_openedBySmartphone.GetSmartphoneScreen<CollectionAppScreen>(SmartphoneApp.Collection);
            m_openedBySmartphone.OpenApp(collectionAppScreen, m_openedBySmartphone.bOpenedAppFromShortcut);
            collectionAppScreen.OnOpenFromFactionApp();
        }
    }
}
