/*
 * Runs the in-game pause menu as a single instance set up through the ordered initializer. A
 * toggle-pause press from any player, or cancel while paused, flips the game pause, canvas,
 * raycaster, controller map rules, mouse dependency and HUD blocker together, and broadcasts a
 * pause event. While a sub-menu is open it takes over input. A one-time How To Play screen can
 * open once the core scene is initialized. Returning to the main menu runs behind a loading fade.
 * The abandon-run, abort-duel and leave-coop buttons follow game state, arena combat and coop
 * mode.
 */
using LB_Utility.Unity;
using LB_Utility.Unity.EventManager;
using ELLEDEX.CameraSystem.Ingame;
using ELLEDEX.DungeonSystem.DungeonGeneration;
using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.Environment;
using ELLEDEX.GameConstants;
using ELLEDEX.GameState;
using ELLEDEX.Hub;
using ELLEDEX.InputUtils;
using ELLEDEX.LoadingScreenSystem;
using ELLEDEX.PlayerProgression;
using ELLEDEX.SaveLoad;
using ELLEDEX.SceneManagement;
using ELLEDEX.StatTrackingSystem;
using ELLEDEX.UI.Core;
using ELLEDEX.World.Story;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame.PauseMenu
{
    public class PauseUI : MonoBehaviour, IOrderedInitializable, IUiInputReceiver
    {
        /// <summary>
        /// Set in OrderedAwake and cleared in OnDestroy only if it still points at this instance.
        /// </summary>
        public static PauseUI Instance
        {
            get;
            private set;
        }

        #region Member

        [SerializeField]
        private Canvas m_canvas = null;

        [SerializeField]
        private GraphicRaycaster m_graphicRayster = null;

        [SerializeField]
        private CursorCounterDirectionalMovement[] m_arCursorCounterMovements = null;

        [SerializeField]
        private CanvasGroup m_canvasGroupBugReport = null;

        /// <summary>
        /// This is a Rewired action id, and bHandleUiInput checks it on every player, not just
        /// player 0.
        /// </summary>
        [SerializeField, ActionIdPropertyAttribute(typeof(RewiredConsts.Actions))]
        private int m_iTogglePauseAction = 0;

        [SerializeField]
        private GameObject m_goAbandonRunButton = null;
        [SerializeField]
        private GameObject m_goAbortDuelButton = null;
        [SerializeField]
        private GameObject m_goLeaveCoopModeButton = null;
        /// <summary>
        /// This spacer is shown whenever at least one of the three context buttons above is
        /// visible.
        /// </summary>
        [SerializeField]
        private GameObject m_goButtonSpacingLeft = null;

        [SerializeField]
        private CanvasGroup m_canvasGroupPauseButtons = null;

        [SerializeField]
        private HowToPlayScreen m_howToPlayScreen = null;

        private Rewired.Player m_rePlayer = null;

        /// <summary>
        /// EnableMenu flips the game pause rather than setting it, so this flag stays in step with
        /// the game only while every open and close goes through TogglePause.
        /// </summary>
        private bool m_bPaused = false;
        /// <summary>
        /// While this is non-null, bHandleUiInput ignores pause and cancel input.
        /// </summary>
        private UIScreenBase m_activeSubMenu = null;

        /// <summary>
        /// A single event object is reused for every toggle, and its m_bPaused is overwritten just
        /// before each trigger.
        /// </summary>
        private PlayerTogglePauseMenuEvent m_togglePauseMenuEvent = null;
        #endregion

        #region IOrderedInitializable

        public void OrderedAwake(OrderedInitializer.InitializationCallback _finishedCallback)
        {
            Instance = this;

            m_rePlayer = ReInput.players.GetPlayer(0);
            m_togglePauseMenuEvent = new PlayerTogglePauseMenuEvent(m_rePlayer.id);

            // The menu starts hidden and does not receive clicks until the first pause.
            m_canvas.enabled = false;
            m_graphicRayster.enabled = false;

            UIManager.Instance.AddActiveInputReceiver(this);

            TryShowHowToPlayScreenOnStart();

            ArenaManager.s_arenaCombatActiveEvent += OnArenaCombatStateChanged;
            // The abort-duel button stays hidden until the arena reports that combat is active.
            m_goAbortDuelButton.SetActive(false);

            // Applies the current game state once before subscribing, so the buttons are correct
            // now. Later changes arrive through the event.
            OnGameStateChanged(GameStateManager.eGameState);
            GameStateManager.OnGameStateChanged += OnGameStateChanged;

            GameStateManager.OnCoopModeChanged += OnCoopModeChanged;

            _finishedCallback?.Invoke();
        }

        public void OrderedStart(OrderedInitializer.InitializationCallback _finishedCallback)
        {
            _finishedCallback?.Invoke();
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }

            ArenaManager.s_arenaCombatActiveEvent -= OnArenaCombatStateChanged;

            GameStateManager.OnGameStateChanged -= OnGameStateChanged;
            GameStateManager.OnCoopModeChanged -= OnCoopModeChanged;
        }

        private void TryShowHowToPlayScreenOnStart()
        {
            // Shown only when story mode is off, the game started from the menu, and the saved
            // flag is absent or false (the load defaults to false).
            bool bShowHowToPlayScreen = !GameStateManager.bStoryEnabled &&
                                        GameStateManager.bGameStartedInMenu &&
                                        !SaveLoadManager.Instance.LoadProgressionDataWithKey<bool>("HowToPlayScreenSeen", false);
            if (!bShowHowToPlayScreen)
            {
                return;
            }

            // Showing is deferred to ShowHowToPlayScreenOnCoreSceneInitialized, which runs once
            // the core scene initializer reports that it is done.
            OrderedInitializer<CoreSceneInitializer>.AddInitializedListener(ShowHowToPlayScreenOnCoreSceneInitialized);
        }

        #endregion

        #region IUiInputReceiver

        public bool bHandleUiInput(Rewired.Player _reUiPlayer)
        {
            // While a sub-menu is open, pause and cancel presses are not handled here.
            if (m_activeSubMenu != null)
            {
                return false;
            }

            // The first player found pressing the pause action triggers one toggle, and the method
            // returns at once, so simultaneous presses toggle only once.
            for (int i = 0; i < ReInput.players.playerCount; ++i)
            {
                if (ReInput.players.GetPlayer(i).GetButtonDown(m_iTogglePauseAction))
                {
                    TogglePause();
                    return true;
                }
            }

            // Cancel can only close the menu, never open it.
            if (m_bPaused && UIManager.Instance.bCancelInputDown())
            {
                TogglePause();
                return true;
            }

            return false;
        }

        #endregion

        public void TogglePauseExternal()
        {
            TogglePause();
        }

        private void TogglePause()
        {
            // On pause the event fires before the menu opens. On unpause the menu closes first and
            // the event fires after, so listeners always see the event with the menu in its paused
            // state.
            m_bPaused = !m_bPaused;
            if (m_bPaused)
            {
                m_togglePauseMenuEvent.m_bPaused = m_bPaused;
                UnityEventManager<PlayerEvent>.Instance.TriggerEvent(m_togglePauseMenuEvent);
                EnableMenu(m_bPaused);
                return;
            }

            EnableMenu(m_bPaused);

            m_togglePauseMenuEvent.m_bPaused = m_bPaused;
            UnityEventManager<PlayerEvent>.Instance.TriggerEvent(m_togglePauseMenuEvent);
        }

        private void EnableMenu(bool _bEnable)
        {
            // This is a flip, not a set, so calls to EnableMenu must alternate between true and
            // false.
            GameStateManager.ToggleGamePause();

            m_canvas.enabled = _bEnable;

            if (_bEnable)
            {
                // The Menu rule set pushed here is popped in the close branch. Every open needs a
                // matching close to keep the controller rule stack balanced.
                EntityPossessionManager.Instance.PushControllerMapRuleSetAllPlayers(ControllerMapRuleSet.Menu);
                UIManager.Instance.AddPlayerMouseDependency(this);

                EnableCounterMovements(true);
            }
            else
            {
                // The close branch undoes the open steps in reverse order: movements, then mouse
                // dependency, then controller rules.
                EnableCounterMovements(false);

                UIManager.Instance.RemovePlayerMouseDependency(this);
                EntityPossessionManager.Instance.PopControllerMapRuleSetAllPlayers(ControllerMapRuleSet.Menu);
            }

            m_graphicRayster.enabled = _bEnable;

            if (_bEnable)
            {
                // One blocker is added per open and removed per close, keeping the HUD's blocker
                // count balanced.
                IngameHUD.Instance.AddVisibilityBlocker();
            }
            else
            {
                IngameHUD.Instance.RemoveVisibilityBlocker();
            }
        }

        private void EnableCounterMovements(bool _bEnable)
        {
            for (int i = 0; i < m_arCursorCounterMovements.Length; i++)
            {
                if (_bEnable)
                {
                    m_arCursorCounterMovements[i].StartMovement();
                }
                else
                {
                    m_arCursorCounterMovements[i].StopMovement();
                }
            }
        }

        public void OnContinue()
        {
            TogglePause();
        }

        public void OnBackToMainMenu()
        {
            // Pushes the Empty controller rule set and removes this receiver, so no further pause
            // presses are handled during the transition.
            DaytimeManager.RemoveCurrentLightingSceneFromPersistentScenes();

            RewiredControllerManager.Instance.PushControllerMapRuleSetAllPlayers(ControllerMapRuleSet.Empty);

            UIManager.Instance.RemoveActiveInputReceiver(this);
            UIManager.Instance.RemovePlayerMouseDependency(this);

            // Inside a dungeon, the run's stat tracking is stopped and finished first. The
            // null-conditional skips this when no tracker exists.
            if (GameStateManager.bInDungeon)
            {
                StatTracker.Instance?.StopTracking();
                StatTracker.Instance?.FinishTrackingProcess(true);
            }

            LoadingScreen.RequestFadeIn(TransitionType.Loading);
            // The handler unsubscribes itself, so it runs for one fade only.
            LoadingScreen.OnFadeFinished += OnBackToMenuLoadingScreenFadeFinished;
        }

        private void OnBackToMenuLoadingScreenFadeFinished(LoadingScreen.LoadingScreenState _eLoadingScreenState)
        {
            LoadingScreen.OnFadeFinished -= OnBackToMenuLoadingScreenFadeFinished;
            CameraShake.bDisabled = false;

            // Outside a dungeon with no story sequence running, progression is saved first and
            // BackToMenu runs as the save callback. Otherwise it runs straight away.
            if (!GameStateManager.bInDungeon && StoryStateHandler.ActiveStorySequence == null)
            {
                SaveLoadManager.Instance.SaveProgressionToStorage(BackToMenu, false);
                return;
            }

            BackToMenu();
        }

        private void BackToMenu()
        {
            // Cleanup runs before the state change and scene load: hook, lifetime stats, cached
            // progression, quit autosave, spawned artifacts, boss rush flag, then the event.
            GameStateManager.OnBeforeBackToMenu?.Invoke();
            StatTracker.Instance.DisposeLifetimeStats();
            SaveLoadManager.RemoveProgressionFromCache();
            SaveLoadManager.Instance.DisableOnApplicationQuitAutoSave();

            Artifacts.ArtifactSpawner.ClearSpawnedArtifacts();

            DungeonGenerationManager.s_bEnableBossRush = false;

            UnityEventManager<PlayerEvent>.Instance.TriggerEvent(new BackToMainMenuEvent());
            GameStateManager.SetGameState(GameStateManager.GameState.MainMenu);
            UnitySceneManager.Instance.BackToMainMenu(GameStateManager.OnBackToMenu);
        }

        public void AbandonRun()
        {
            DebugHelper.Log("Dungeon Run abandoned.");
            // The menu is closed first, undoing the pause, controller rules and HUD blocker, and
            // then the run is abandoned.
            TogglePause();

            DungeonGenerationManager.AbandonRun();
        }

        public void ShowSubMenu(UIScreenBase _subMenu)
        {
            // The bug report overlay is hidden while a sub-menu is open and restored in
            // OnHideSubMenu.
            m_canvasGroupBugReport.alpha = 0;

            m_activeSubMenu = _subMenu;
            m_activeSubMenu.Show();
            // OnHideSubMenu unsubscribes itself and clears the active sub-menu, so each
            // ShowSubMenu adds exactly one subscription.
            m_activeSubMenu.OnHide += OnHideSubMenu;

            EnablePauseMenuButtons(false);
        }

        private void OnHideSubMenu()
        {
            m_canvasGroupBugReport.alpha = 1;

            m_activeSubMenu.OnHide -= OnHideSubMenu;
            m_activeSubMenu = null;

            EnablePauseMenuButtons(true);
        }

        private void ShowHowToPlayScreenOnCoreSceneInitialized()
        {
            SaveLoadManager.Instance.SaveProgressionData("HowToPlayScreenSeen", true);
            // TogglePause opens the menu, which pauses the game and applies the menu controller
            // rules. The next lines then force time and audio back on, so the screen runs unpaused
            // while menu input stays active.
            TogglePause();

            // Ensure that we aren't paused while we show the "How To Play" screen
            Time.timeScale = 1;
            AudioListener.pause = false;

            EnablePauseMenuButtons(false);

            // Registering the screen as the active sub-menu blocks pause toggles until it hides.
            m_activeSubMenu = m_howToPlayScreen;
            m_howToPlayScreen.Show();
            m_howToPlayScreen.OnHide += OnHideHowToPlayScreenFirstTime;
        }

        private void OnHideHowToPlayScreenFirstTime()
        {
            m_activeSubMenu = null;
            m_howToPlayScreen.OnHide -= OnHideHowToPlayScreenFirstTime;

            EnablePauseMenuButtons(true);
            // Closes the menu that was opened for the first-time screen, through the same toggle
            // path.
            TogglePause();
        }

        private void EnablePauseMenuButtons(bool _bEnable)
        {
            // Hidden buttons also stop being interactable and stop blocking raycasts, so they
            // cannot be clicked while invisible.
            m_canvasGroupPauseButtons.alpha = _bEnable ? 1 : 0;
            m_canvasGroupPauseButtons.interactable = _bEnable;
            m_canvasGroupPauseButtons.blocksRaycasts = _bEnable;
        }

        public void AbortArenaDuel()
        {
            DebugHelper.Log("Arena Duel aborted.");
            TogglePause();

            // Same order as AbandonRun: the menu closes first, then the encounter is aborted.
            ArenaManager.Instance.AbortEncounter();
        }

        private void OnArenaCombatStateChanged(bool _bArenaCombatActive)
        {
            m_goAbortDuelButton.SetActive(_bArenaCombatActive);

            // The leave-coop button depends on whether the abort-duel button is visible, so it is
            // re-evaluated after that button changes.
            UpdateLeaveCoopModeButtonEnabledState(GameStateManager.eGameState);
            OnActiveMenuButtonsChanged();
        }

        public void LeaveCoopMode()
        {
            TogglePause();
            EntityPossessionManager.Instance.LeaveCoopMode();
        }

        private void OnGameStateChanged(GameStateManager.GameState _eGameState)
        {
            // Abandon run shows only in the DungeonGeneration state. With story mode on, it also
            // requires the tutorial-completed milestone.
            bool bShowAbandonRunButton = _eGameState == GameStateManager.GameState.DungeonGeneration;
            bool bTutorialCompleted = ProgressionSaveData.bIsProgressionMilestoneUnlocked(GameConstants.GameConstants.Instance.DungeonGenerationConstants.TutorialCompletedMilestone);
            m_goAbandonRunButton.SetActive(bShowAbandonRunButton && (bTutorialCompleted || !GameStateManager.bStoryEnabled));

            UpdateLeaveCoopModeButtonEnabledState(_eGameState);
            OnActiveMenuButtonsChanged();
        }

        private void OnActiveMenuButtonsChanged()
        {
            m_goButtonSpacingLeft.SetActive(bShouldEnableButtonSpacingLeft());
        }

        private void OnCoopModeChanged(bool _bCoopModeEnabled)
        {
            UpdateLeaveCoopModeButtonEnabledState(GameStateManager.eGameState);
        }

        private void UpdateLeaveCoopModeButtonEnabledState(GameStateManager.GameState _eGameState)
        {
            // Leave coop shows only in coop, only in the Dungeon state, and only while no duel can
            // be aborted.
            m_goLeaveCoopModeButton.SetActive(GameStateManager.bPlayingCoop && _eGameState == GameStateManager.GameState.Dungeon && !m_goAbortDuelButton.activeSelf);

            OnActiveMenuButtonsChanged();
        }

        private bool bShouldEnableButtonSpacingLeft()
        {
            return m_goLeaveCoopModeButton.activeSelf || m_goAbandonRunButton.activeSelf || m_goAbortDuelButton.activeSelf;
        }
    }
}
