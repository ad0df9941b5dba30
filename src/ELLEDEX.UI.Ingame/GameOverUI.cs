/*
 * Runs the end-of-dungeon screen, reached either when all players are defeated outside the hub or
 * when a DungeonFinishedEvent arrives. Both paths set the headline, play an end clip, read the
 * tracked run statistics, refund gold if the safety net milestone is unlocked, and load pursuit
 * progress. They then show the screen with UI input and open it on the medals page. Two canvas
 * groups switch between the medals page and the stats page, and coroutines on unscaled time
 * animate the medals and pursuit bars. Leaving goes through ReturnToHub: fade, player reset,
 * progression save, hub load, lighting load, the stored EnteredHubCallback, and finally
 * OnReturnToHubCompleted once the loading screen fade ends.
 */
using LB_Utility.Maths;
using LB_Utility.Unity.EventManager;
using LB_Utility.Unity.Extensions;
using LB_Utility.Unity.ScriptableObjectVariables;
using ELLEDEX.Artifacts;
using ELLEDEX.DungeonSystem;
using ELLEDEX.DungeonSystem.DungeonGeneration;
using ELLEDEX.Entities;
using ELLEDEX.Environment;
using ELLEDEX.Loca;
using ELLEDEX.LoadingScreenSystem;
using ELLEDEX.PlayerProgression;
using ELLEDEX.SceneManagement;
using ELLEDEX.SaveLoad;
using ELLEDEX.StatTrackingSystem;
using ELLEDEX.StatTrackingSystem.EventListener;
using ELLEDEX.UI.Core;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Audio;
using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.EntityAbilities;
using TMPro;
using UnityEngine.Serialization;
using System.Collections.Generic;
using UnityEngine.Localization;
using System;
using ELLEDEX.Entities.SubComponents;
using ELLEDEX.GameState;
using ELLEDEX.InputUtils;
using ELLEDEX.Audio;
using UnityEngine.UI;
using System.Collections;
using Rewired;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace ELLEDEX.UI.Ingame
{
    public class GameOverUI : UIScreenBase
    {
        [SerializeField]
        TextMeshProUGUI m_txtEndOfDungeon;

        [SerializeField]
        Animation m_headlineAnimation;

        [SerializeField]
        LocalizedString m_localizedGameOverText;
        [SerializeField]
        LocalizedString m_localizedRunAbandonedText;
        [SerializeField]
        LocalizedString m_localizedPhase2VictoryText;
        [SerializeField]
        LocalizedString m_localizedPhase3VictoryText;

        [SerializeField]
        TextMeshProUGUI m_txtClock;
        [SerializeField]
        TextMeshProUGUI m_txtFloorName;

        [SerializeField]
        GameObject m_goButtonSpacingLeft;
        [SerializeField]
        GameObject m_goButtonSpacingRight;
        [SerializeField]
        GameObject m_goBtnPreviousPage;
        [SerializeField]
        GameObject m_goBtnNextPage;
        [SerializeField]
        GameObject m_goBtnContinue;
        [SerializeField]
        GameObject m_goBtnReturnToHub;
        [SerializeField]
        GameObject m_goBtnHideScreen;

        [Header("Medal Display")]
        [SerializeField]
        CanvasGroup m_canvasGroupMedals;

        [SerializeField]
        Animation m_medalBorderAnimation;

        /// <summary>
        /// Seconds coroAnimateMedals waits before the border animation and the first medal; it is
        /// read through RuntimeValue each frame.
        /// </summary>
        [SerializeField]
        FloatVariable_SO m_fAnimateMedalsDelay;
        /// <summary>
        /// Seconds between successive medal animations; leftover time carries over, so the cadence
        /// does not drift with frame length.
        /// </summary>
        [SerializeField]
        FloatVariable_SO m_fAnimateMedalsInterval;

        [SerializeField]
        RectTransform m_rtMedalParent;

        [SerializeField]
        TextMeshProUGUI m_txtNoMedalsAwarded;
        [SerializeField]
        MedalDisplay p_medalDisplay;
        /// <summary>
        /// Fixed medal slots; their Length is the page size used for paging, the start index of
        /// each page and the animation count.
        /// </summary>
        [SerializeField]
        MedalDisplay[] m_arMedalDisplays;
        [SerializeField]
        ToggleGroup m_medalPageToggleGroup;
        /// <summary>
        /// Prefab cloned once per medal page by UpdateAppPageToggles; the clones are kept and
        /// reused on later runs.
        /// </summary>
        [SerializeField]
        Toggle p_medalPageToggle;

        [Header("Stat Display")]
        [SerializeField]
        CanvasGroup m_canvasGroupStats;

        [SerializeField]
        FloatVariable_SO m_fAnimatePursuitsInterval;
        /// <summary>
        /// Prebuilt pursuit display elements; their count caps how many progressed pursuits are
        /// shown.
        /// </summary>
        [SerializeField]
        ArrayUiElementSpawner<PursuitProgressionDisplay> m_pursuitProgressionDisplaySpawner;

        [SerializeField]
        GameplayStat_SO m_experienceGainedStatSO;
        [SerializeField]
        TextMeshProUGUI m_txtExperienceGained;

        [SerializeField]
        GameplayStat_SO m_pursuitPointsEarnedStatSO;
        [SerializeField]
        TextMeshProUGUI m_txtPursuitPointsEarned;
        
        /// <summary>
        /// Read both for the stats page and by ProcessMilestones, which pays this amount back when
        /// the safety net milestone is unlocked.
        /// </summary>
        [SerializeField]
        GameplayStat_SO m_goldLostStatSO;
        [SerializeField]
        TextMeshProUGUI m_txtTitleGoldLost;
        [SerializeField]
        Image m_imgGoldLost;
        [SerializeField]
        TextMeshProUGUI m_txtGoldLost;

        [SerializeField]
        GameplayStat_SO m_artifactsFoundStatSO;
        [SerializeField]
        TextMeshProUGUI m_txtArtifactsFound;

        [SerializeField]
        GameplayStat_SO m_secretsSolvedStatSO;
        [SerializeField]
        TextMeshProUGUI m_txtSecretsSolved;

        [SerializeField]
        GameplayStat_SO m_foesDefeatedStatSO;
        [SerializeField]
        TextMeshProUGUI m_txtFoesDefeated;

        [SerializeField]
        AudioSource m_audioSource;

        [SerializeField, FormerlySerializedAs("m_gameOverSnapshot")]
        AudioMixerSnapshot m_endOfDungeonSnapshot;

        [SerializeField]
        AssetReferenceT<AudioClip> m_victoryClipRef;
        [SerializeField]
        AssetReferenceT<AudioClip> m_gameOverClipRef;
        /// <summary>
        /// Handle of the currently loaded end clip; it is released before a new load and again in
        /// FinishReturnToHub, each time only if IsValid.
        /// </summary>
        AsyncOperationHandle<AudioClip> m_audioClipHandle;

        [SerializeField]
        CustomLocalizedString m_localizedSafenetGoldLostTitle;
        [SerializeField]
        Sprite m_imgCreditIcon;

        [SerializeField]
        ProgressionMilestoneBase_SO m_safetyNetMilestone;

        [SerializeField]
        ProgressionMilestoneBase_SO m_firstRunCompletedMilestone;

        /// <summary>
        /// Earned medals divided by slot count, rounded up; it is 0 when nothing was earned, and
        /// paging input only works at 2 or more.
        /// </summary>
        int m_iMedalPages;
        int m_iCurrentMedalPage;
        List<MedalTierData> m_liEarnedMedalTiers;
        /// <summary>
        /// Toggles are added when needed and never destroyed here; surplus toggles from an earlier
        /// run are hidden instead.
        /// </summary>
        List<Toggle> m_liMedalPageToggles = new List<Toggle>();

        /// <summary>
        /// Picks the phase 3 victory text; ShowVictoryScreen clears it right after reading, and
        /// OnDestroy clears it too.
        /// </summary>
        public static bool s_bVictoryPhase3;

        /// <summary>
        /// True from OnBeforeShowInternal until OnHideInternal or OnDestroy.
        /// </summary>
        public static bool s_bUIActive { get; private set; }

        /// <summary>
        /// Invoked once in OnLightingSceneLoaded and then nulled. On defeat it is the callback
        /// passed in by the spawner; on victory OnHubEnteredAfterSuccessfulRun is added to it.
        /// </summary>
        UnitySceneManager.SceneOperationFinishedEvent EnteredHubCallback;
        /// <summary>
        /// Set by HideScreen; while true, bHandleUiInput only waits for any button from any player
        /// to show the screen again.
        /// </summary>
        bool m_bHidingCanvas;
        /// <summary>
        /// Set on defeat and cleared in FinishReturnToHub; it picks the buttons, the continue
        /// behaviour and whether the companion is despawned.
        /// </summary>
        bool m_bUnsuccesfulRun;
        bool m_bIsOnStatsPage;

        IEnumerator m_coroAnimateMedals;

        /// <summary>
        /// Number of pursuit displays filled by LoadProgressedPursuits; it bounds both the reset
        /// loop and the animation coroutine.
        /// </summary>
        int m_iShownPursuits;
        IEnumerator m_coroAnimatePursuits;

        /// <summary>
        /// Static event cleared in OnDestroy, which drops every subscriber along with the screen.
        /// </summary>
        public static event Action OnReturnToHubCompleted;

        protected override void Awake()
        {
            base.Awake();

            PlayerEntitySpawner.s_OnAllPlayersDefeatedEvent += OnAllPlayersDefeated;

            GameStateManager.OnTutorialStateChanged += OnTutorialStateChanged;
        }

        private void Start()
        {
            UnityEventManager<DungeonEvent>.Instance.AddListener<DungeonFinishedEvent>(OnDungeonFinished);
        }

        /// <summary>
        /// Resets the statics so a later instance starts clean, and undoes every subscription made
        /// in Awake, Start and OnTutorialStateChanged.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            s_bVictoryPhase3 = false;
            s_bUIActive = false;

            GameStateManager.OnTutorialStateChanged -= OnTutorialStateChanged;
            // Removing a handler that was never added is a no-op for C# events, so this is fine
            // outside the tutorial.
            FinishTutorialDungeonGameEvent.OnFinishTutorialDungeon -= OnFinishTutorialDungeon;

            OnReturnToHubCompleted = null;

            PlayerEntitySpawner.s_OnAllPlayersDefeatedEvent -= OnAllPlayersDefeated;

            // The null-conditional lets destruction proceed when the event manager instance is
            // already null.
            UnityEventManager<DungeonEvent>.Instance?.RemoveListener<DungeonFinishedEvent>(OnDungeonFinished);
        }

        protected override void OnHideInternal()
        {
            s_bUIActive = false;

            PursuitTracker.PursuitTrackerEntry.ClearPointerOverEntry();
        }

        /// <summary>
        /// Returns true when the input was consumed. While hidden, the first player found pressing
        /// any button shows the screen again. Otherwise the switch inputs step the medal page by -1
        /// or +1, but only when there are at least two pages.
        /// </summary>
        public override bool bHandleUiInput(Player _reUiPlayer)
        {
            if (m_bHidingCanvas)
            {
                for (int i = 0; i < ReInput.players.playerCount; ++i)
                {
                    if (ReInput.players.GetPlayer(i).GetAnyButtonDown())
                    {
                        m_bHidingCanvas = false;
                        Show();
                        return true;
                    }
                }

                return false;
            }  

            if (m_iMedalPages < 2)
                return false;

            if (UIManager.Instance.bUiSwitchLeftPrimaryInputDown())
            {
                ChangeMedalsPage(-1);
                return true;
            }
            else if (UIManager.Instance.bUiSwitchRightPrimaryInputDown())
            {
                ChangeMedalsPage(1);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Defeat path, ignored in the hub. In the tutorial, agents are disabled and the flag and
        /// callback are stored, but no milestone, statistics or screen are handled here.
        /// </summary>
        private void OnAllPlayersDefeated(UnitySceneManager.SceneOperationFinishedEvent _respawnPlayerCallback)
        {
            if (GameStateManager.bInHub)
                return;

            EntityManager.Instance.DisableAgents();
            m_bUnsuccesfulRun = true;

            EnteredHubCallback = _respawnPlayerCallback;

            if (GameStateManager.bInTutorial)
                return;

            ProgressionSaveData.bUnlockProgressionMilestone(m_firstRunCompletedMilestone);

            // A run flagged as abandoned gets its own headline; both defeat headlines share the
            // looping game over clip.
            m_txtEndOfDungeon.text = DungeonGenerationManager.s_bRunAbandoned ? m_localizedRunAbandonedText.GetLocalizedString() : m_localizedGameOverText.GetLocalizedString();
            SetDungeonEndClipAndPlay(m_gameOverClipRef, true);

            ProcessRunStatistics();

            UpdateMenuButtons();
            ShowAndEnableInputs();
            // Forced because m_bIsOnStatsPage is false on a fresh screen, and the early return
            // would otherwise skip the title and medal animations.
            GoToMedalsPage(true);
        }

        /// <summary>
        /// Victory path; unlike the defeat path it has no hub or tutorial check.
        /// </summary>
        private void OnDungeonFinished(DungeonFinishedEvent _event)
        {
            ProgressionSaveData.bUnlockProgressionMilestone(m_firstRunCompletedMilestone);

            EntityManager.Instance.DisableAgents();
            ShowVictoryScreen();
        }

        /// <summary>
        /// UpdatePageMenuButtons reads the hide button's activeSelf, so this must run first; both
        /// end paths call it before GoToMedalsPage.
        /// </summary>
        private void UpdateMenuButtons()
        {
            UpdateLeaveMenuButtons();
            m_goBtnHideScreen.SetActive(m_bUnsuccesfulRun);       
        }

        /// <summary>
        /// The leave buttons only appear on the stats page: continue after a successful run, return
        /// to hub after a defeat.
        /// </summary>
        private void UpdateLeaveMenuButtons()
        {
            m_goBtnContinue.SetActive(!m_bUnsuccesfulRun && m_bIsOnStatsPage);
            m_goBtnReturnToHub.SetActive(m_bUnsuccesfulRun && m_bIsOnStatsPage);
        }

        /// <summary>
        /// The spacers balance the row. On the medals page after a defeat, previous is off and hide
        /// is on, so the left spacer shows. On the stats page after a victory, previous is on and
        /// hide is off, so the right spacer shows.
        /// </summary>
        private void UpdatePageMenuButtons()
        {
            m_goBtnPreviousPage.gameObject.SetActive(m_bIsOnStatsPage);
            m_goButtonSpacingLeft.SetActive(!m_goBtnPreviousPage.activeSelf && m_goBtnHideScreen.activeSelf);
            m_goButtonSpacingRight.SetActive(m_goBtnPreviousPage.activeSelf && !m_goBtnHideScreen.activeSelf);
            m_goBtnNextPage.SetActive(!m_bIsOnStatsPage);
        }

        protected override void OnBeforeShowInternal()
        {
            s_bUIActive = true;
        }

        /// <summary>
        /// Subtracting before adding keeps OnHubEnteredAfterSuccessfulRun subscribed once even if
        /// this runs twice. The victory clip does not loop, and artifacts are saved for both player
        /// slots.
        /// </summary>
        private void ShowVictoryScreen()
        {
            m_txtEndOfDungeon.text = s_bVictoryPhase3 ? m_localizedPhase3VictoryText.GetLocalizedString() : m_localizedPhase2VictoryText.GetLocalizedString();
            s_bVictoryPhase3 = false;

            EnteredHubCallback -= OnHubEnteredAfterSuccessfulRun;
            EnteredHubCallback += OnHubEnteredAfterSuccessfulRun;
            SetDungeonEndClipAndPlay(m_victoryClipRef, false);

            ProcessRunStatistics();

            AddArtifactsToCollection(0);
            AddArtifactsToCollection(1);

            UpdateMenuButtons();
            ShowAndEnableInputs();
            PlayerEntitySpawner.Instance.TryCachePlayerCompanions();
            GoToMedalsPage(true);
        }

        /// <summary>
        /// Stats and pursuits are read from the tracker before FinishTrackingProcess is called.
        /// </summary>
        private void ProcessRunStatistics()
        {
            LoadTrackedStats();
            ProcessMilestones();
            LoadProgressedPursuits();

            StatTracker.Instance.FinishTrackingProcess(false);
        }

        /// <summary>
        /// With the safety net unlocked, the gold lost this run is added back; for example, a
        /// lost-gold stat of 120 adds 120 gold.
        /// </summary>
        private void ProcessMilestones()
        {
            if (!ProgressionSaveData.bIsProgressionMilestoneUnlocked(m_safetyNetMilestone))
                return;

            PlayerEntityController.ModifyResource(PlayerResources.ResourceType.Gold, StatTracker.Instance.RuntimeStats.iGetStatValue(m_goldLostStatSO));
        }

        /// <summary>
        /// Saves the guid of every artifact in the player's ability lookup; a slot with no
        /// controller is skipped.
        /// </summary>
        private void AddArtifactsToCollection(int _iPlayerID)
        {
            PlayerEntityController playerController = EntityPossessionManager.Instance.GetPlayerController(_iPlayerID);

            if (playerController == null)
                return;

            foreach (KeyValuePair<IAbilityGetter, List<IAbilityArtifact>> abilityArtifact in playerController.PlayerArtifactData.m_dictAbilityArtifactLookup)
            {
                foreach (IAbilityArtifact artifact in abilityArtifact.Value)
                    ProgressionSaveData.SaveCollectedArtifact(artifact.strGuid);
            }
        }

        /// <summary>
        /// Everything pushed or added here is undone in FinishReturnToHub with the same flag set,
        /// so the two flag lists must stay identical.
        /// </summary>
        private void ShowAndEnableInputs()
        {
            Show();

            RewiredControllerManager.Instance.PushControllerMapRuleSetAllPlayers(ControllerMapRuleSet.UI, false);
            UIManager.Instance.AddActiveInputReceiver(this);
            IngameHUD.Instance.AddCanvasVisibilityBlocker(IngameHUDCanvasFlags.PlayerHUD1 | IngameHUDCanvasFlags.PlayerHUD2
                | IngameHUDCanvasFlags.MiniMap | IngameHUDCanvasFlags.Challenges | IngameHUDCanvasFlags.PlayerHealth | IngameHUDCanvasFlags.EntityHealth, this);
            PlayerResourceUI.s_bRunEndingScreenActive = true;
            PlayerResourceUI.Instance.SetResourcesActiveByFlag(true, false, false);
        }

        /// <summary>
        /// Any exception while reading stats is logged and swallowed, so the screen still shows.
        /// For example, 7 medals and 3 slots give CeilToInt(2.33) = 3 pages.
        /// </summary>
        private void LoadTrackedStats()
        {
            m_txtClock.text = DungeonGenerationManager.DungeonClock?.ToString();
            m_txtFloorName.text = DungeonGenerationManager.Instance?.FloorData?.strFloorName;

            try
            {
                if (StatTracker.Instance.RuntimeStats != null)
                {
                    m_liEarnedMedalTiers = StatTracker.Instance.RuntimeStats.liEarnedMedalTiers;
                    m_txtNoMedalsAwarded.gameObject.SetActive(m_liEarnedMedalTiers.Count == 0);

                    m_iMedalPages = Mathf.CeilToInt(m_liEarnedMedalTiers.Count / (float)m_arMedalDisplays.Length);
                    UpdateAppPageToggles();
                    // Forced so page 0 reloads even when the previous run also ended on page 0.
                    SetCurrentMedalsPage(0, true);

                    UpdateStatDisplay();
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Loads synchronously with WaitForCompletion, so the call blocks until the clip is ready,
        /// and it adds the end-of-dungeon mixer snapshot before playing.
        /// </summary>
        private void SetDungeonEndClipAndPlay(AssetReferenceT<AudioClip> _ref, bool _bLoop)
        {
            if (m_audioClipHandle.IsValid())
                Addressables.Release(m_audioClipHandle);

            m_audioClipHandle = Addressables.LoadAssetAsync<AudioClip>(_ref);
            AudioClip newClip = m_audioClipHandle.WaitForCompletion();

            AudioManager.Instance.AddActiveAudioSnapshot(m_endOfDungeonSnapshot);
            m_audioSource.loop = _bLoop;
            m_audioSource.clip = newClip;
            m_audioSource.Play();
        }

        /// <summary>
        /// Plays an already loaded clip with the same snapshot and loop handling; m_audioClipHandle
        /// is left untouched.
        /// </summary>
        private void SetDungeonEndClipAndPlay(AudioClip _clip, bool _bLoop)
        {
            AudioManager.Instance.AddActiveAudioSnapshot(m_endOfDungeonSnapshot);
            m_audioSource.loop = _bLoop;
            m_audioSource.clip = _clip;
            m_audioSource.Play();
        }

        /// <summary>
        /// Restores full health and non-persistent resources and moves the possessed entity to the
        /// world origin; a slot with no controller is skipped.
        /// </summary>
        private void ResetPositionHealthAndNonPersistentResources(int _iControllerIndex)
        {
            PlayerEntityController playerController = EntityPossessionManager.Instance.GetPlayerController(_iControllerIndex);

            if (playerController == null)
                return;

            playerController.CurrentPossessedEntity.ResetEntityHealth(EntityHealth.HealthType.All);
            playerController.ResetNonPersistentResources();
            playerController.CurrentPossessedEntity.transform.position = new Vector3(0, 0, 0);
        }

        #region Tutorial Dungeon
        /// <summary>
        /// OnFinishTutorialDungeon is only attached while in the tutorial and is detached again on
        /// leaving it.
        /// </summary>
        void OnTutorialStateChanged(bool _bInTutorial)
        {
            if (_bInTutorial)
                FinishTutorialDungeonGameEvent.OnFinishTutorialDungeon += OnFinishTutorialDungeon;
            else
                FinishTutorialDungeonGameEvent.OnFinishTutorialDungeon -= OnFinishTutorialDungeon;
        }

        /// <summary>
        /// Finishes tracking only if runtime stats exist, then returns to the hub with no loading
        /// screen and no end screen.
        /// </summary>
        void OnFinishTutorialDungeon()
        {
            if (StatTracker.Instance.RuntimeStats != null)
            {
                StatTracker.Instance.FinishTrackingProcess(false);
            }

            ReturnToHub(false);
        }
        #endregion

        #region Stats Page
        public void OnPreviousPageButtonClicked()
        {
            GoToMedalsPage();
        }

        /// <summary>
        /// Returns early if already on the medals page unless forced. It stops the pursuit
        /// coroutine and restarts the title and medal animations each time.
        /// </summary>
        private void GoToMedalsPage(bool _bForce = false)
        {
            if (!m_bIsOnStatsPage && !_bForce)
                return;

            m_bIsOnStatsPage = false;

            UpdateLeaveMenuButtons();
            UpdatePageMenuButtons();

            m_canvasGroupMedals.SetInteractable(true);
            m_canvasGroupMedals.alpha = 1;

            m_canvasGroupStats.SetInteractable(false);
            m_canvasGroupStats.alpha = 0;

            this.StopCoroutine(ref m_coroAnimatePursuits);

            AnimateTitle();
            AnimateMedals();
        }

        public void OnNextPageButtonClicked()
        {
            GoToStatsPage();
        }

        /// <summary>
        /// Stops the medal coroutine and rewinds the medal animations, so returning to the medals
        /// page replays them from the start.
        /// </summary>
        private void GoToStatsPage()
        {
            if (m_bIsOnStatsPage)
                return;

            m_bIsOnStatsPage = true;

            UpdateLeaveMenuButtons();
            UpdatePageMenuButtons();

            m_canvasGroupMedals.SetInteractable(false);
            m_canvasGroupMedals.alpha = 0;

            m_canvasGroupStats.SetInteractable(true);
            m_canvasGroupStats.alpha = 1;

            this.StopCoroutine(ref m_coroAnimateMedals);
            ResetMedalAnimation();

            AnimatePursuitProgression();
        }
        #endregion

        #region Buttons
        /// <summary>
        /// After a defeat, or when not all difficulty modifiers are active, this runs the full
        /// return to the hub. Otherwise it only hides the screen; the input map pop, the HUD
        /// unblocking and the audio stop are not run here.
        /// </summary>
        public void OnContinueButtonClicked()
        {
            if (m_bUnsuccesfulRun || !DungeonDifficultyHandler.Instance.bAllModifiersActive)
            {
                ReturnToHub();
                return;
            }

            Hide();
        }

        public void ReturnToHub()
        {
            ReturnToHub(true);
        }

        /// <summary>
        /// Swaps the UI map rule set for FlowInput, which OnLoadingScreenFadeFinished pops. With a
        /// loading screen, the rest waits for the black fade-in; the tutorial path continues at
        /// once.
        /// </summary>
        private void ReturnToHub(bool _bWithLoadingScreen)
        {
            ArtifactSpawner.ClearSpawnedArtifacts();

            GameStateManager.SetGameState(GameStateManager.GameState.ReturningToHub);
            RewiredControllerManager.Instance.PopControllerMapRuleSetAllPlayers(ControllerMapRuleSet.UI);
            RewiredControllerManager.Instance.PushControllerMapRuleSetAllPlayers(ControllerMapRuleSet.FlowInput, false);

            if (_bWithLoadingScreen)
                LoadingScreen.RequestFadeIn(TransitionType.Black, OnFadeInFinished, false, 0f);
            else
                OnFadeInFinished();
        }

        /// <summary>
        /// Afterwards bHandleUiInput treats any button press as a request to show the screen again.
        /// </summary>
        public void HideScreen()
        {
            MenuBack();
            m_bHidingCanvas = true;
        }
        #endregion

        #region Post-Run Logic
        /// <summary>
        /// Resets both player slots, despawns the companion only after a defeat, and continues in
        /// FinishReturnToHub once the progression save completes.
        /// </summary>
        void OnFadeInFinished()
        {
            ResetPositionHealthAndNonPersistentResources(0);
            ResetPositionHealthAndNonPersistentResources(1);

            if (m_bUnsuccesfulRun)
                PlayerEntitySpawner.Instance.DespawnPlayerCompanion();

            SaveLoadManager.Instance.SaveProgressionToStorage(FinishReturnToHub, false);
        }

        /// <summary>
        /// Clears the defeat flag and undoes ShowAndEnableInputs: agents, audio, clip handle, input
        /// receiver, HUD blockers and the run-ending flag. It then loads the hub.
        /// </summary>
        private void FinishReturnToHub()
        {
            m_bUnsuccesfulRun = false;
            EntityManager.Instance.EnableAgents();
            m_audioSource.Stop();
            m_audioSource.clip = null;

            if (m_audioClipHandle.IsValid())
                Addressables.Release(m_audioClipHandle);

            Hide();

            UIManager.Instance.RemoveActiveInputReceiver(this);
            IngameHUD.Instance.RemoveCanvasVisibilityBlocker(IngameHUDCanvasFlags.PlayerHUD1 | IngameHUDCanvasFlags.PlayerHUD2
                | IngameHUDCanvasFlags.MiniMap | IngameHUDCanvasFlags.Challenges | IngameHUDCanvasFlags.PlayerHealth | IngameHUDCanvasFlags.EntityHealth, this);
            PlayerResourceUI.s_bRunEndingScreenActive = false;

            UnitySceneManager.Instance.ReturnToHub(OnHubEntered);
        }

        void OnHubEntered()
        {
            DaytimeManager.LoadNextDaytime(2, OnLightingSceneLoaded, false);
        }

        /// <summary>
        /// Subscribes to the fade end before invoking the callback, because on victory that
        /// callback requests the fade-out whose end is awaited. The callback is nulled so it runs
        /// once.
        /// </summary>
        void OnLightingSceneLoaded()
        {
            AudioManager.Instance.RemoveActiveAudioSnapshot(m_endOfDungeonSnapshot);
            PlayerEntitySpawner.Instance.SpawnPlayerCompanion();

            LoadingScreen.OnFadeFinished += OnLoadingScreenFadeFinished;
            EnteredHubCallback?.Invoke();
            EnteredHubCallback = null;
        }

        /// <summary>
        /// One-shot handler: it unsubscribes itself, pops the FlowInput set pushed in ReturnToHub,
        /// then raises OnReturnToHubCompleted.
        /// </summary>
        void OnLoadingScreenFadeFinished(LoadingScreen.LoadingScreenState _eLoadingScreenState)
        {
            LoadingScreen.OnFadeFinished -= OnLoadingScreenFadeFinished;
            RewiredControllerManager.Instance.PopControllerMapRuleSetAllPlayers(ControllerMapRuleSet.FlowInput);

            OnReturnToHubCompleted?.Invoke();
        }

        /// <summary>
        /// The arrival effect receives the negation of the static all-modifiers flag.
        /// </summary>
        private void OnHubEnteredAfterSuccessfulRun()
        {
            LoadingScreen.RequestFadeOut(TransitionType.Black);
            EntityPossessionManager.Instance.PlayPlayerTeleportArrivalFx(
                !DungeonGenerationManager.s_bAllModifiersActive);
        }
        #endregion

        #region Animations
        private void AnimateTitle()
        {
            m_headlineAnimation.Play();
        }
        #endregion

        #region Tracked Stats
        /// <summary>
        /// With the safety net unlocked, the gold title and icon switch to the credit variants; the
        /// number shown is the same lost-gold stat.
        /// </summary>
        private void UpdateStatDisplay()
        {
            m_txtArtifactsFound.text = StatTracker.Instance.RuntimeStats.iGetStatValue(m_artifactsFoundStatSO).ToString();
            m_txtExperienceGained.text = StatTracker.Instance.RuntimeStats.iGetStatValue(m_experienceGainedStatSO).ToString();
            m_txtPursuitPointsEarned.text = StatTracker.Instance.RuntimeStats.iGetStatValue(m_pursuitPointsEarnedStatSO).ToString();

            if (ProgressionSaveData.bIsProgressionMilestoneUnlocked(m_safetyNetMilestone))
            {
                m_txtTitleGoldLost.text = m_localizedSafenetGoldLostTitle.strGetLocalizedText();
                m_imgGoldLost.sprite = m_imgCreditIcon;
            }

            m_txtGoldLost.text = StatTracker.Instance.RuntimeStats.iGetStatValue(m_goldLostStatSO).ToString();
            m_txtSecretsSolved.text = StatTracker.Instance.RuntimeStats.iGetStatValue(m_secretsSolvedStatSO).ToString();
            m_txtFoesDefeated.text = StatTracker.Instance.RuntimeStats.iGetStatValue(m_foesDefeatedStatSO).ToString();
        }
        #endregion

        #region Medal Display
        /// <summary>
        /// The new index comes from MathHelper.ModifyZeroBasedIndex, bounded by the page count.
        /// </summary>
        private void ChangeMedalsPage(int _iDirection)
        {
            int iMedalPage = m_iCurrentMedalPage;
            MathHelper.ModifyZeroBasedIndex(ref iMedalPage, _iDirection, m_iMedalPages);
            SetCurrentMedalsPage(iMedalPage);

            UIManager.PlaySwitchPageSFX();
        }

        /// <summary>
        /// The page's first medal index is slots times page; with 3 slots, page 2 starts at medal
        /// 6.
        /// </summary>
        private void SetCurrentMedalsPage(int _iPage, bool _bForceLoad = false)
        {
            if (m_iCurrentMedalPage == _iPage && !_bForceLoad)
                return;

            m_iCurrentMedalPage = _iPage;
            LoadMedals(m_arMedalDisplays.Length * m_iCurrentMedalPage);
            TryUpdateActivePageToggle();
        }

        /// <summary>
        /// Fills slots in order from the start index and hides slots past the end of the list. With
        /// 7 medals and 3 slots, page 2 shows medal 6 in slot 0 and hides slots 1 and 2.
        /// </summary>
        private void LoadMedals(int _iStartIndex)
        {
            int i = _iStartIndex;
            for (int iMedalDisplay = 0; iMedalDisplay < m_arMedalDisplays.Length; ++iMedalDisplay)
            {
                MedalDisplay medal = m_arMedalDisplays[iMedalDisplay];
                bool bShowMedal = m_liEarnedMedalTiers.Count > i;

                if (bShowMedal)
                {
                    medal.SetMedalData(m_liEarnedMedalTiers[i]);
                    i++;
                }

                medal.gameObject.SetActive(bShowMedal);
            }
        }

        /// <summary>
        /// Loops over the larger of the page count and the existing toggles, so missing toggles are
        /// created and surplus ones hidden. For example, 3 old toggles and 2 pages hide the third.
        /// Only the very first toggle starts on. The group is hidden at one page or none.
        /// </summary>
        void UpdateAppPageToggles()
        {
            int iCount = Mathf.Max(m_iMedalPages, m_liMedalPageToggles.Count);

            for (int i = 0; i < iCount; ++i)
            {
                Toggle toggle;

                if (i >= m_liMedalPageToggles.Count)
                {
                    // A per-iteration copy so each listener captures its own page index, not the
                    // loop variable.
                    int iIndex = i;
                    toggle = Instantiate(p_medalPageToggle, m_medalPageToggleGroup.transform);
                    toggle.group = m_medalPageToggleGroup;

                    if (m_liMedalPageToggles.Count == 0)
                        toggle.SetIsOnWithoutNotify(true);

                    toggle.onValueChanged.AddListener(
                            (bValue) =>
                            {
                                OnPageToggleValueChanged(iIndex, bValue);
                            });

                    m_liMedalPageToggles.Add(toggle);
                    m_medalPageToggleGroup.RegisterToggle(toggle);
                }
                else
                {
                    toggle = m_liMedalPageToggles[i];
                }

                bool bShowToggle = i < m_iMedalPages;
                toggle.gameObject.SetActive(bShowToggle);
            }

            m_medalPageToggleGroup.gameObject.SetActive(m_iMedalPages > 1);
        }

        /// <summary>
        /// Only the on transition reacts; the off event the toggle group sends to the previous
        /// toggle is ignored.
        /// </summary>
        void OnPageToggleValueChanged(int _iIndex, bool _bValue)
        {
            if (_bValue == true)
            {
                UIManager.PlaySwitchPageSFX();
                SetCurrentMedalsPage(_iIndex);
            }
        }

        /// <summary>
        /// Syncs the toggle after keyboard or controller paging; SetIsOnWithoutNotify avoids
        /// re-entering OnPageToggleValueChanged.
        /// </summary>
        void TryUpdateActivePageToggle()
        {
            if (m_iMedalPages > 1)
            {
                if (!m_liMedalPageToggles[m_iCurrentMedalPage].isOn)
                    m_liMedalPageToggles[m_iCurrentMedalPage].SetIsOnWithoutNotify(true);
            }
        }

        /// <summary>
        /// Resets only the first min(earned, slots) displays, the ones coroAnimateMedals can have
        /// animated.
        /// </summary>
        private void ResetMedalAnimation()
        {
            m_medalBorderAnimation.Rewind();
            m_medalBorderAnimation.Stop();

            int iCount = Mathf.Min(m_liEarnedMedalTiers.Count, m_arMedalDisplays.Length);
            for (int iEarnedMedals = 0; iEarnedMedals < iCount; ++iEarnedMedals)
                m_arMedalDisplays[iEarnedMedals].ResetAnimation();
        }

        private void AnimateMedals()
        {
            ResetMedalAnimation();
            this.StartCoroutine(ref m_coroAnimateMedals, coroAnimateMedals(), true);
        }

        /// <summary>
        /// Runs on unscaled time, so it is not slowed by Time.timeScale. At most one medal animates
        /// per frame, and leftover time carries over. For example, with a 0.2 interval and 0.25
        /// elapsed, a medal plays and 0.05 is kept.
        /// </summary>
        private IEnumerator coroAnimateMedals()
        {
            float fTime = 0;

            while (fTime < m_fAnimateMedalsDelay.RuntimeValue)
            {
                fTime += Time.unscaledDeltaTime;
                yield return null;
            }
            fTime -= m_fAnimateMedalsDelay.RuntimeValue;

            int iIndex = 0;
            int iCount = Mathf.Min(m_liEarnedMedalTiers.Count, m_arMedalDisplays.Length);

            m_medalBorderAnimation.Play();

            while (iIndex < iCount)
            {
                fTime += Time.unscaledDeltaTime;

                if (fTime >= m_fAnimateMedalsInterval.RuntimeValue)
                {
                    MedalDisplay medalDisplay = m_arMedalDisplays[iIndex];

                    UIAudio.PlayOneShot(IngameUIAudioConstants.SfxEndOfDungeonAnimateMedal);
                    medalDisplay.PlayAnimation();
                    fTime -= m_fAnimateMedalsInterval.RuntimeValue;
                    iIndex++;
                }

                yield return null;
            }
        }
        #endregion

        #region Pursuit Progression
        /// <summary>
        /// Shows at most as many pursuits as there are displays; with 5 progressed pursuits and 4
        /// displays, only 4 are shown.
        /// </summary>
        private void LoadProgressedPursuits()
        {
            List<PursuitProgressionData> liPursuitData = StatTrackingEventListener.liProgressedPursuits;

            int iPursuitDisplays = m_pursuitProgressionDisplaySpawner.arElements.Length;
            m_iShownPursuits = 0;
            for (int i = 0; i < iPursuitDisplays; i++)
            {
                bool bShow = i < liPursuitData.Count;
                PursuitProgressionDisplay pursuitDisplay = m_pursuitProgressionDisplaySpawner.arElements[i];

                if (bShow)
                {
                    ++m_iShownPursuits;
                    pursuitDisplay.InitializePursuitData(liPursuitData[i]);
                }
                pursuitDisplay.gameObject.SetActive(bShow);
            }
        }

        /// <summary>
        /// Resets the shown bars first so each visit to the stats page replays them from the start.
        /// </summary>
        private void AnimatePursuitProgression()
        {
            for (int i = 0; i < m_iShownPursuits; ++i)
                m_pursuitProgressionDisplaySpawner.arElements[i].ResetProgressionAnimation();

            this.StartCoroutine(ref m_coroAnimatePursuits, coroAnimatePursuitProgression(), true);
        }

        /// <summary>
        /// There is no initial delay; the first bar animates once one full interval has passed.
        /// </summary>
        IEnumerator coroAnimatePursuitProgression()
        {
            float fTime = 0.0f;

            int iIndex = 0;

            while (iIndex < m_iShownPursuits)
            {
                fTime += Time.unscaledDeltaTime;

                if (fTime >= m_fAnimatePursuitsInterval.RuntimeValue)
                {
                    m_pursuitProgressionDisplaySpawner.arElements[iIndex].AnimateProgressionBar();
                    fTime -= m_fAnimatePursuitsInterval.RuntimeValue;
                    iIndex++;
                }
                yield return null;
            }
        }
        #endregion
    }
}
