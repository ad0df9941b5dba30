/*
 * Shows the game-completed screen when ShowGameCompletedScreenGameEvent fires, subscribing in
 * Awake and unsubscribing in OnDestroy. Showing unlocks a progression milestone, toggles the game
 * pause and pushes a buttons-only controller rule set. Hiding pops that rule set and toggles pause
 * again, so each show must be paired with a hide.
 */
using ELLEDEX.GameState;
using ELLEDEX.GenericGameEvents;
using ELLEDEX.Hub;
using ELLEDEX.InputUtils;
using ELLEDEX.PlayerProgression;
using ELLEDEX.UI.Core;
using NullSave;
using UnityEngine;

namespace ELLEDEX.UI.Ingame.GameCompleted
{
    public class GameCompletedScreen : UIScreenBase
    {
        [SerializeField]
        private ProgressionMilestoneBase_SO m_gameCompletedScreenMilestoneSO;

        protected override void OnDestroy()
        {
            base.OnDestroy();

            ShowGameCompletedScreenGameEvent.OnShowScreen -= Show;
        }
        protected override void Awake()
        {
            base.Awake();

            ShowGameCompletedScreenGameEvent.OnShowScreen += Show;
        }
        protected override void OnShowInternal()
        {
            ProgressionSaveData.bUnlockProgressionMilestone(m_gameCompletedScreenMilestoneSO);

            GameStateManager.ToggleGamePause();
            RewiredControllerManager.Instance.PushControllerMapRuleSetAllPlayers(ControllerMapRuleSet.GameplayRule_ButtonsOnly, false);
        }
        protected override void OnHideInternal()
        {
            // Undoes the show steps in reverse order: the rule set is popped first, then the pause
            // is toggled back.
            RewiredControllerManager.Instance.PopControllerMapRuleSetAllPlayers(ControllerMapRuleSet.GameplayRule_ButtonsOnly);
            GameStateManager.ToggleGamePause();
        }
    }
}
