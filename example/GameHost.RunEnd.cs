/*
 * Builds the game over UI (which also serves as the victory screen), the credits with their tweens
 * and two music sources, the outro scene object with its lifetime stats, the outro handler that
 * links these, and the game-completed screen. The finishgame command subscribes OnFinaleStopped
 * and then starts the outro. On the stop event, OnFinaleStopped unsubscribes itself and shows the
 * game-completed screen only while its milestone is locked. The audio command only reads an audio
 * source's state.
 */
using System;
using System.Globalization;
using DG.Tweening;
using ELLEDEX.DungeonSystem;
using ELLEDEX.DungeonSystem.DungeonGeneration;
using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.GameState;
using ELLEDEX.GenericGameEvents;
using ELLEDEX.PlayerProgression;
using ELLEDEX.SceneManagement;
using ELLEDEX.UI.Ingame;
using ELLEDEX.UI.Ingame.Credits;
using ELLEDEX.UI.Ingame.GameCompleted;
using ELLEDEX.UI.Miscellaneous.LifetimeStats;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The screens of a run's end and of the game's end as the scene holds them: the game over (or victory) screen with
    /// the run's medals, pursuits and stats, the credits with their music, the outro and the lifetime stats scene it
    /// loads, the game-completed screen; and the commands that finish the game and tell what an audio source plays.
    /// </summary>
    public sealed partial class GameHost
    {
        /// <summary>
        /// The game-completed screen and OnFinaleStopped use this one name, so both check the same
        /// milestone.
        /// </summary>
        private const string c_strGameCompletedMilestone = "GameCompletedMilestone";

        /// <summary>
        /// The run's stats that the game over screen shows, by the names of its fields and of the stats.
        /// </summary>
        private static readonly string[] s_arRunStats = { "ExperienceGained", "PursuitPointsEarned", "GoldLost", "ArtifactsFound", "SecretsSolved", "FoesDefeated" };

        private void BuildRunEnd(SceneBuilder _builder)
        {
            // DungeonDifficultyHandler is added to the [Managers] object.
            _builder.Add(Find("[Managers]"), typeof(DungeonDifficultyHandler));

            // The end of a run shows its medals and how far the pursuits got (page one), its stats (page two).
            GameOverUI gameOverUI = _builder.Create<GameOverUI>("GameOverUI", null);
            // The GraphicRaycaster lets the page and continue buttons added below receive pointer
            // clicks.
            gameOverUI.gameObject.AddComponent<GraphicRaycaster>();
            SetText(SceneBuilder.Get(gameOverUI, "m_localizedGameOverText"), "Game over");
            SetText(SceneBuilder.Get(gameOverUI, "m_localizedPhase3VictoryText"), "The curse is lifted");
            foreach (string strStat in s_arRunStats)
            {
                // Each field name is derived from its stat, so "GoldLost" sets m_goldLostStatSO to
                // the stat named GoldLost.
                SceneBuilder.Set(gameOverUI, "m_" + char.ToLowerInvariant(strStat[0]) + strStat.Substring(1) + "StatSO", Item<GameplayStat_SO>(strStat));
            }
            // Each clip reference is given a named clip as its asset: one for game over and one
            // for victory.
            SceneBuilder.Set(SceneBuilder.Get(gameOverUI, "m_gameOverClipRef"), "m_Asset", new AudioClip { name = "GameOverMusic" });
            SceneBuilder.Set(SceneBuilder.Get(gameOverUI, "m_victoryClipRef"), "m_Asset", new AudioClip { name = "VictoryMusic" });
            ((TextMeshProUGUI)SceneBuilder.Get(gameOverUI, "m_txtTitleGoldLost")).text = "Gold lost";
            ((Image)SceneBuilder.Get(gameOverUI, "m_imgGoldLost")).gameObject.name = "GoldIcon";
            // Each button is wired straight to a GameOverUI method: the page buttons, continue,
            // and return to hub.
            AddButton(_builder, (GameObject)SceneBuilder.Get(gameOverUI, "m_goBtnNextPage"), "Next page", gameOverUI.OnNextPageButtonClicked);
            AddButton(_builder, (GameObject)SceneBuilder.Get(gameOverUI, "m_goBtnPreviousPage"), "Previous page", gameOverUI.OnPreviousPageButtonClicked);
            AddButton(_builder, (GameObject)SceneBuilder.Get(gameOverUI, "m_goBtnContinue"), "Continue", gameOverUI.OnContinueButtonClicked);
            AddButton(_builder, (GameObject)SceneBuilder.Get(gameOverUI, "m_goBtnReturnToHub"), "Return to hub", gameOverUI.ReturnToHub);

            // The credits roll their content up until its last line is at the top of their area; their music fades in
            // over the game's.
            CreditsUI creditsUI = _builder.Create<CreditsUI>("CreditsUI", null);
            // The credits start fully transparent. Their fade-in tween targets this group and ends
            // at 1, so nothing shows until it plays.
            CanvasGroup canvasGroup = creditsUI.gameObject.AddComponent<CanvasGroup>();
            canvasGroup.alpha = 0f;
            DOTweenAnimation fadeIn = (DOTweenAnimation)SceneBuilder.Get(creditsUI, "m_fadeInAnimation");
            fadeIn.target = canvasGroup;
            fadeIn.endValueFloat = 1f;
            // The skip hint gets its own group, which also starts at 0 and tweens to 1.
            DOTweenAnimation inputHint = (DOTweenAnimation)SceneBuilder.Get(creditsUI, "m_inputHintAnimation");
            inputHint.gameObject.name = "InputHint";
            inputHint.target = inputHint.gameObject.AddComponent<CanvasGroup>();
            ((CanvasGroup)inputHint.target).alpha = 0f;
            inputHint.endValueFloat = 1f;
            _builder.Create<TextMeshProUGUI>("Label", inputHint.transform).text = "Cancel: skip";
            // The scroll tween moves the Content object. Its end value is (0, 1200, 0) over 12
            // seconds. The lines sit at y 0 and -400, and the last at -1000.
            DOTweenAnimation scroll = (DOTweenAnimation)SceneBuilder.Get(creditsUI, "m_animation");
            RectTransform rtCreditsArea = (RectTransform)_builder.Create("CreditsArea", creditsUI.transform).transform;
            SceneBuilder.Set(creditsUI, "m_rtCreditsArea", rtCreditsArea);
            scroll.gameObject.name = "Content";
            scroll.transform.SetParent(rtCreditsArea, false);
            scroll.target = scroll.transform;
            scroll.endValueV3 = new Vector3(0f, 1200f, 0f);
            scroll.duration = 12f;
            string[] arLines = { "A game by the ELLEDEX team", "Music by the ELLEDEX orchestra" };
            for (int i = 0; i < arLines.Length; i++)
            {
                TextMeshProUGUI txtLine = _builder.Create<TextMeshProUGUI>("Line" + (i + 1), scroll.transform);
                txtLine.text = arLines[i];
                txtLine.rectTransform.anchoredPosition = new Vector2(0f, -400f * i);
            }
            TextMeshProUGUI txtLastElement = _builder.Create<TextMeshProUGUI>("LastElement", scroll.transform);
            txtLastElement.text = "Thank you for playing";
            txtLastElement.rectTransform.anchoredPosition = new Vector2(0f, -1000f);
            // m_rtLastElement points at the last line, placed below the others at y -1000.
            SceneBuilder.Set(creditsUI, "m_rtLastElement", txtLastElement.rectTransform);
            CreditsAudioCrossFader crossFader = (CreditsAudioCrossFader)_builder.Add(creditsUI.gameObject, typeof(CreditsAudioCrossFader));
            // The credits source plays "CreditsMusic" at volume 0.8, and the other source plays
            // "GameMusic" at 0.6. Each clip is set through the source's m_audioClip field.
            foreach ((string strSource, string strClip, float fVolume) in new[] { ("m_creditsAudioSource", "CreditsMusic", 0.8f), ("m_otherAudioSource", "GameMusic", 0.6f) })
            {
                AudioSource audioSource = (AudioSource)SceneBuilder.Get(crossFader, strSource);
                SceneBuilder.Set(audioSource, "m_audioClip", new AudioClip { name = strClip });
                audioSource.volume = fVolume;
            }

            // The outro: the credits, a white screen, the victory screen, then the lifetime stats in a scene of their own.
            GameObject goOutroScene = _builder.Create("GameOutroScene", Find("[Prefabs]").transform);
            // The size is set to zero before the helper is added, and the array is then replaced
            // with the two entries below.
            _builder.SetCollectionSize(typeof(LifetimeStatsUI), "m_arStatEntries", 0);
            GameOutroScreenHelper outroScreenHelper = (GameOutroScreenHelper)_builder.Add(goOutroScene, typeof(GameOutroScreenHelper));
            LifetimeStatsUI lifetimeStatsUI = (LifetimeStatsUI)SceneBuilder.Get(outroScreenHelper, "m_lifetimeStatsUI");
            // There is one entry per stat. Each pairs the stat with a text object named after it
            // under the lifetime stats UI.
            SceneBuilder.Set(lifetimeStatsUI, "m_arStatEntries", Array.ConvertAll(new[] { "FoesDefeated", "SecretsSolved" }, _strStat => new LifetimeStatsUI.StatEntry
            {
                m_statSO = Item<GameplayStat_SO>(_strStat),
                m_txtValue = _builder.Create<TextMeshProUGUI>(_strStat, lifetimeStatsUI.transform)
            }));
            SceneBuilder.Set(outroScreenHelper, "m_tCharacterAnchorSinglePlayerP1", _builder.Create("CharacterAnchorSinglePlayerP1", goOutroScene.transform).transform);
            SceneBuilder.Set(outroScreenHelper, "m_tCharacterAnchorCoopP1", _builder.Create("CharacterAnchorCoopP1", goOutroScene.transform).transform);
            // The reference's asset is the outro object, so the handler's scene reference resolves
            // to it.
            AssetReferenceSceneAsset outroSceneRef = new AssetReferenceSceneAsset();
            SceneBuilder.Set(outroSceneRef, "m_Asset", goOutroScene);

            GameObject goOutro = _builder.Create("GameOutroUI", null);
            GameOutroUiHandler outroUiHandler = goOutro.AddComponent<GameOutroUiHandler>();
            SceneBuilder.Set(outroUiHandler, "m_creditsUI", creditsUI);
            // The victory screen is the same GameOverUI built above.
            SceneBuilder.Set(outroUiHandler, "m_victoryScreen", gameOverUI);
            SceneBuilder.Set(outroUiHandler, "m_gameOutroScreenSceneRef", outroSceneRef);
            _builder.Add(goOutro, typeof(GameOutroUiHandler));

            GameCompletedScreen gameCompletedScreen = _builder.Create<GameCompletedScreen>("GameCompletedScreen", null);
            SceneBuilder.Set(gameCompletedScreen, "m_gameCompletedScreenMilestoneSO", Item<ProgressionMilestoneBase_SO>(c_strGameCompletedMilestone));
            _builder.Create<TextMeshProUGUI>("Title", gameCompletedScreen.transform).text = "You have completed the game";
        }

        private void RegisterRunEndCommands()
        {
            m_dictCommands["finishgame"] = _ar => World(() =>
            {
                // Finishing requires a generated dungeon and an entity possessed by player 1.
                if (DungeonGenerationManager.Instance == null || EntityPossessionManager.Instance.GetPlayerController(0).CurrentPossessedEntity == null)
                {
                    throw new CommandException("the game is finished in a run, by player 1's character: start one with seed, possess one");
                }
                // The handler subscribes before the outro starts, so the stop is not missed.
                // OnFinaleStopped removes itself, so each finishgame handles one stop.
                StopCutsceneGameEvent.OnStopCutscene += OnFinaleStopped;
                StartGameOutroGameEvent.Invoke(StartCutsceneGameEvent.Invoke);
            });
            // This command is not run through World, because it only reads the source.
            m_dictCommands["audio"] = _ar =>
            {
                AudioSource audioSource = Find(strArg(_ar, 1)).GetComponent<AudioSource>();
                if (audioSource == null)
                {
                    throw new CommandException("no audio source at " + _ar[1]);
                }
                // The output reads like "Music [audio CreditsMusic playing, volume 0.8]". The
                // format "0.##" drops trailing zeros, so 0.6 prints "0.6" and 0.333 prints "0.33".
                m_writer.WriteLine(_ar[1] + " [audio " + (audioSource.clip == null ? "no clip" : audioSource.clip.name) + (audioSource.isPlaying ? " playing" : " stopped")
                    + ", volume " + audioSource.volume.ToString("0.##", CultureInfo.InvariantCulture) + "]");
            };
        }

        /// <summary>
        /// The story's finale plays until the outro stops its cutscene; back in the hub, the game-completed screen shows
        /// the first time the game is finished (until its milestone is unlocked).
        /// </summary>
        private void OnFinaleStopped()
        {
            // The handler unsubscribes first, so a later stop event does not run it again.
            StopCutsceneGameEvent.OnStopCutscene -= OnFinaleStopped;
            // The screen shows only while the milestone is locked, which makes it appear on the
            // first finish and not after.
            if (!ProgressionSaveData.bIsProgressionMilestoneUnlocked(Item<ProgressionMilestoneBase_SO>(c_strGameCompletedMilestone)))
            {
                ShowGameCompletedScreenGameEvent.Invoke();
            }
        }
    }
}
