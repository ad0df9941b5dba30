/*
 * Smartphone app screen listing pursuit entries. Awake binds each runtime pursuit record from
 * StatTrackingEventListener.Instance to the entry at the same index. Before each show, the entries
 * refresh their level progress, and the window and info button move to the side of the player who
 * opened the smartphone. While shown, the screen holds the UI menu controller rule set and hides
 * every ingame HUD canvas; hiding undoes both.
 */
using LB_Utility.Singletons;
using ELLEDEX.InputUtils;
using ELLEDEX.StatTrackingSystem.EventListener;
using ELLEDEX.UI.Ingame.Smartphone;
using UnityEngine;

namespace ELLEDEX.UI.Ingame.PursuitTracker
{
    public class PursuitTrackerUI : SmartphoneAppScreen
    {
        /// <summary>
        /// Anchored positions used when player 0 opened the smartphone; the P2 values are used for
        /// any other id.
        /// </summary>
        [SerializeField] private Vector2 m_v2WindowPositionP1 = new(-480.0f, 0.0f);
        [SerializeField] private Vector2 m_v2WindowPositionP2 = new(480.0f, 0.0f);
        [SerializeField] private Vector2 m_v2InfoButtonPositionP1 = new(-480.0f, 0.0f);
        [SerializeField] private Vector2 m_v2InfoButtonPositionP2 = new(480.0f, 0.0f);
        [SerializeField] private RectTransform m_rtAppWindow;
        [SerializeField] private RectTransform m_rtInfoButton;

        [SerializeField] private PursuitTrackerEntry[] m_arPursuitEntries;

        /// <summary>
        /// Fills the entry array from this object's children in hierarchy order, which decides
        /// which runtime pursuit record each entry gets.
        /// </summary>
        private void EditorCachePursuitEntries()
        {
            m_arPursuitEntries = GetComponentsInChildren<PursuitTrackerEntry>();
        }

        protected override void Awake()
        {
            base.Awake();

            InitializePursuitEntries();
        }

        private void InitializePursuitEntries()
        {
            // Loops over the runtime data, so m_arPursuitEntries needs at least as many entries;
            // any extra entries receive no data.
            for (int i = 0; i < StatTrackingEventListener.Instance.arRuntimePursuitData.Length; i++)
            {
                RuntimePursuitData runtimePursuitData = StatTrackingEventListener.Instance.arRuntimePursuitData[i];

                m_arPursuitEntries[i].InitializePursuitData(runtimePursuitData);
            }
        }

        protected override void OnBeforeShowInternal()
        {
            base.OnBeforeShowInternal();

            for (int i = 0; i < m_arPursuitEntries.Length; i++)
            {
                m_arPursuitEntries[i].UpdateLevelProgress();
            }

            UpdateWindowAndInfoButtonPosition();
        }

        private void UpdateWindowAndInfoButtonPosition()
        {
            Vector2 v2WindowPos = SmartphoneUI.iOpenSmartphonePlayerId == 0 ? m_v2WindowPositionP1 : m_v2WindowPositionP2;

            m_rtAppWindow.anchoredPosition = v2WindowPos;

            Vector2 v2InfoBtnPos = SmartphoneUI.iOpenSmartphonePlayerId == 0 ? m_v2InfoButtonPositionP1 : m_v2InfoButtonPositionP2;
            m_rtInfoButton.anchoredPosition = v2InfoBtnPos;
        }

        protected override void OnShowInternal()
        {
            // The rule set and HUD blocker are taken before the base show logic runs, and released
            // in reverse order before the base hide logic.
            RewiredControllerManager.Instance.PushControllerMapRuleSetAllPlayers(ControllerMapRuleSet.UIMenu, false);

            // This screen is the blocker key, so OnHideInternal passes the same object to remove
            // it.
            IngameHUD.Instance.AddCanvasVisibilityBlocker(IngameHUDCanvasFlags.All, this);

            base.OnShowInternal();
        }

        protected override void OnHideInternal()
        {
            IngameHUD.Instance.RemoveCanvasVisibilityBlocker(IngameHUDCanvasFlags.All, this);
            RewiredControllerManager.Instance.PopControllerMapRuleSetAllPlayers(ControllerMapRuleSet.UIMenu);

            // Clears the pointer-over entry tracked by PursuitTrackerEntry when the screen closes.
            PursuitTrackerEntry.ClearPointerOverEntry();

            base.OnHideInternal();
        }
    }
}
