/*
 * Shows the active story objectives on the in-game HUD, one pooled display per objective, and
 * plays a highlight animation and sound when an objective starts. It listens to story, game state,
 * HUD and loading screen events registered in OnAwake, and objectives already active at that point
 * are replayed through the same start handler. The canvas counts itself as a visibility dependency
 * while any display is active, and adds a visibility blocker in edit mode once the tutorial is
 * done. A start highlight that arrives while the UI is hidden is remembered and played once a
 * later visibility event finds everything visible.
 */
using System.Collections.Generic;
using ELLEDEX.Audio;
using ELLEDEX.GameConstants;
using ELLEDEX.GameState;
using ELLEDEX.LoadingScreenSystem;
using ELLEDEX.PlayerProgression;
using ELLEDEX.World.Story;
using UnityEngine;
using UnityEngine.Pool;

namespace ELLEDEX.UI.Ingame.StoryObjectives
{
    public class StoryObjectiveUI : IngameHUDCanvas
    {
        [SerializeField] private StoryObjectiveDisplay p_objectiveDisplay = null;
        [SerializeField] private RectTransform m_rtObjectiveDisplayParent = null;
        [SerializeField] private Animation m_highlightAnim = null;
        
        /// <summary>
        /// Maps each active objective to its display. It is created on the first start and used to
        /// find the display to release when that objective finishes.
        /// </summary>
        private Dictionary<StoryObjective_SO, StoryObjectiveDisplay> m_dictActiveObjectiveDisplays = null;
        /// <summary>
        /// Pool of displays, created on the first spawn and disposed in OnDestroy. Its active count
        /// decides whether the canvas needs to be visible.
        /// </summary>
        private ObjectPool<StoryObjectiveDisplay> m_displayObjectPool = null;

        /// <summary>
        /// Set when a start highlight could not play because the UI was hidden; cleared once the
        /// deferred highlight plays.
        /// </summary>
        private bool m_bPlayHighlightOnVisible = false;

        /// <summary>
        /// True only when this canvas is visible, the in-game HUD's visual state is on, and no
        /// loading screen is showing.
        /// </summary>
        private bool bIsVisibleIncludingParentUi
        {
            get { return m_bIsVisible && IngameHUD.Instance.bVisualState && !LoadingScreen.bLoadingScreenVisible; }
        }

        private void OnDestroy()
        {
            StoryStateHandler.OnStoryObjectiveStarted -= OnStoryObjectiveStarted;
            StoryStateHandler.OnStoryObjectiveFinished -= OnStoryObjectiveFinished;

            GameStateManager.OnGameStateChanged -= OnGameStateChanged;
            LoadingScreen.OnFadeFinished -= OnLoadingScreenFadeFinished;
            
            if (m_displayObjectPool != null)
            {
                m_displayObjectPool.Dispose();
                m_displayObjectPool = null;
            }
        }

        /// <summary>
        /// Registers the handlers, then builds displays for objectives that were already active
        /// when this canvas woke.
        /// </summary>
        protected override void OnAwake()
        {
            IngameHUD.Instance.OnVisualStateChanged += OnIngameHudVisualStateChanged;
            LoadingScreen.OnFadeFinished += OnLoadingScreenFadeFinished;
            GameStateManager.OnGameStateChanged += OnGameStateChanged;

            StoryStateHandler.OnStoryObjectiveStarted += OnStoryObjectiveStarted;
            StoryStateHandler.OnStoryObjectiveFinished += OnStoryObjectiveFinished;

            InitializeActiveObjectivesOnAwake();
        }

        private void OnGameStateChanged(GameStateManager.GameState _eGameState)
        {
            // Entering edit mode hides the objectives only after the tutorial milestone is
            // unlocked; any other state removes the blocker.
            if (_eGameState == GameStateManager.GameState.Edit)
            {
                bool bHasFinishedTutorial = ProgressionSaveData.bIsProgressionMilestoneUnlocked(GameConstants.GameConstants.Instance.DungeonGenerationConstants.TutorialCompletedMilestone);
                if (bHasFinishedTutorial)
                {
                    AddVisibilityBlocker(this);
                }
            }
            else
            {
                RemoveVisibilityBlocker(this);
            }
        }
        
        private void InitializeActiveObjectivesOnAwake()
        {
            if (StoryStateHandler.ActiveStoryObjectives == null)
            {
                return;
            }
            
            foreach (StoryObjective_SO storyObjectiveSO in StoryStateHandler.ActiveStoryObjectives)
            {
                // Each objective is replayed through the start handler, so its start effects play
                // now or are deferred exactly as for a live start.
                OnStoryObjectiveStarted(storyObjectiveSO);
            }
        }

        private void OnStoryObjectiveStarted(StoryObjective_SO _storyObjectiveSO)
        {
            SpawnDisplayForObjective(_storyObjectiveSO);
            UpdateUiVisibleState();

            // Effects play at once only if the player can see them; otherwise the flag defers them
            // to the next visibility change.
            if (bIsVisibleIncludingParentUi)
            {
                PlayObjectiveStartFx();
            }
            else
            {
                m_bPlayHighlightOnVisible = true;
            }
        }

        private void OnStoryObjectiveFinished(StoryObjective_SO _storyObjectiveSO)
        {
            // An untracked objective, or the lack of any dictionary yet, returns early without the
            // finish sound.
            if (m_dictActiveObjectiveDisplays == null || !m_dictActiveObjectiveDisplays.Remove(_storyObjectiveSO, out StoryObjectiveDisplay display))
            {
                return;
            }
            
            PlayObjectiveFinishFx();

            // Release runs the pool's release callback, which deactivates the display so it can be
            // reused.
            m_displayObjectPool.Release(display);
            
            // The count is checked after the release, so finishing the last objective drops the
            // visibility dependency.
            UpdateUiVisibleState();
        }

        private StoryObjectiveDisplay SpawnDisplayForObjective(StoryObjective_SO _objectiveSO)
        {
            StoryObjectiveDisplay display = SpawnObjectiveDisplay();

            if (m_dictActiveObjectiveDisplays == null)
            {
                m_dictActiveObjectiveDisplays = new Dictionary<StoryObjective_SO, StoryObjectiveDisplay>();
            }
            
            // Indexer assignment replaces any existing entry for the same objective instead of
            // throwing.
            m_dictActiveObjectiveDisplays[_objectiveSO] = display;
            
            display.SetObjectiveText(_objectiveSO.strGetObjectiveText());
            // This activation pairs with the deactivation in the release callback; the pool's get
            // callback only reorders the display.
            display.gameObject.SetActive(true);

            return display;
        }

        private StoryObjectiveDisplay SpawnObjectiveDisplay()
        {
            if (m_displayObjectPool == null)
            {
                // Pool arguments: creation instantiates the prefab under the parent, there is no
                // destroy callback, collection check is off, the default capacity is 4 and the
                // maximum size is 10000.
                m_displayObjectPool = new ObjectPool<StoryObjectiveDisplay>(() => Instantiate(p_objectiveDisplay, m_rtObjectiveDisplayParent),
                                                                            OnGetObjectiveDisplay,
                                                                            OnReleaseObjectiveDisplay,
                                                                            null,
                                                                            false,
                                                                            4,
                                                                            10000);
            }
            
            void OnGetObjectiveDisplay(StoryObjectiveDisplay _display)
            {
                // Moving a reused display to the end keeps the newest objective last in the list.
                _display.transform.SetAsLastSibling();
            }
            
            void OnReleaseObjectiveDisplay(StoryObjectiveDisplay _display)
            {
                _display.gameObject.SetActive(false);
            }
            
            return m_displayObjectPool.Get();
        }

        private void UpdateUiVisibleState()
        {
            // CountActive counts displays taken and not yet released, so this is true while any
            // objective display is shown.
            bool bShouldBeVisible = m_displayObjectPool != null && m_displayObjectPool.CountActive > 0;

            // Returns early when already in the wanted state, so the dependency is added or
            // removed once per change rather than once per objective.
            if (bShouldBeVisible == bHasVisibilityDependencies)
            {
                return;
            }
            
            if (bShouldBeVisible)
            {
                AddVisibilityDependency(this);
            }
            else
            {
                RemoveVisibilityDependency(this);
            }
        }
        
        private void OnIngameHudVisualStateChanged(bool _bVisible)
        {
            // Only a change to visible with a pending highlight triggers it.
            if (!_bVisible || !bShouldPlayHighlightOnVisualStateChange())
            {
                return;
            }
            
            PlayHighlightOnVisible();
        }
        
        private void OnLoadingScreenFadeFinished(LoadingScreen.LoadingScreenState _eLoadingScreenState)
        {
            // Proceeds only for a fade that ends in the Visible state, and still requires the
            // pending flag and full visibility.
            if (_eLoadingScreenState != LoadingScreen.LoadingScreenState.Visible || !bShouldPlayHighlightOnVisualStateChange())
            {
                return;
            }
            
            PlayHighlightOnVisible();
            
        }

        /// <summary>
        /// Runs when the canvas's own visibility changes; it too plays a pending highlight.
        /// </summary>
        protected override void OnVisualStateChanged()
        {
            if (!m_bIsVisible || !bShouldPlayHighlightOnVisualStateChange())
            {
                return;
            }
            
            PlayHighlightOnVisible();
        }

        private bool bShouldPlayHighlightOnVisualStateChange()
        {
            return m_bPlayHighlightOnVisible && bIsVisibleIncludingParentUi;
        }
        
        /// <summary>
        /// The flag is cleared first so the three visibility handlers can't replay the same
        /// highlight.
        /// </summary>
        private void PlayHighlightOnVisible()
        {
            m_bPlayHighlightOnVisible = false;
            PlayObjectiveStartFx();
        }

        private void PlayObjectiveStartFx()
        {
            m_highlightAnim.Play();
            UIAudio.PlayOneShot(IngameUIAudioConstants.SfxStartObjective);
        }

        /// <summary>
        /// Finish feedback is only a sound; the highlight animation plays only on start.
        /// </summary>
        private void PlayObjectiveFinishFx()
        {
            UIAudio.PlayOneShot(IngameUIAudioConstants.SfxFinishObjective);
        }
    }
}
