/*
 * Controls in-game HUD visibility on two levels. The first is a reference count of whole-HUD
 * blockers that toggles the root canvas. The second is per-canvas blockers and dependencies,
 * passed to every child IngameHUDCanvas whose flag matches a bitmask. OrderedAwake and
 * OrderedStart set up the singleton, the flag lookup, the child canvases and the subscriptions to
 * tutorial, game-state, dialogue, story-sequence and event-manager notifications. Those handlers
 * turn game events into blocker or dependency calls, each keyed by an owner object, so different
 * sources blocking the same canvas are tracked apart. A static debug flag can also force the root
 * canvas off.
 */
using ELLEDEX.DialogueSystem;
using ELLEDEX.GameState;
using ELLEDEX.World.Story;
using ELLEDEX.UI.Ingame.PlayerHealth;
using System.Collections.Generic;
using UnityEngine;
using LB_Utility.Unity.EventManager;
using LB_Utility.Unity;
using LB_Utility.Singletons;
using LB_Utility.Extensions;

namespace ELLEDEX.UI.Ingame
{
    public class IngameHUD : MonoBehaviourSingleton<IngameHUD>, IOrderedInitializable
    {
        [SerializeField]
        private Canvas m_canvas = null;

        [SerializeField]
        private IngameUIAudioConstants m_audioConstants = null;

        [SerializeField]
        private IngameHUDCanvas[] m_arCanvases = null;

        /// <summary>
        /// Built in CreateDictionary and used only to look up a single canvas by its flag.
        /// </summary>
        private Dictionary<IngameHUDCanvasFlags, IngameHUDCanvas> m_dictCanvases = null;

        /// <summary>
        /// Visibility requested by the blocker count alone; the root canvas shows it combined with
        /// the debug flag.
        /// </summary>
        private bool m_bVisualState = true;
        public bool bVisualState
        {
            // Reads the canvas itself, so it reports the combined result of the blocker count and
            // the debug flag, not m_bVisualState alone.
            get { return m_canvas.enabled; }
        }

        /// <summary>
        /// Number of outstanding whole-HUD blockers; the root canvas stays hidden while this is
        /// above zero.
        /// </summary>
        private int m_iVisibilityBlockers = 0;

        /// <summary>
        /// Static, so the value outlives any one HUD instance and can be set while no instance
        /// exists.
        /// </summary>
        private static bool s_bDebugVisualState = true;

        public event VisualStateChangedEvent OnVisualStateChanged;
        public delegate void VisualStateChangedEvent(bool _bVisible);

        private void EditorCacheChildCanvases()
        {
            // Collects every IngameHUDCanvas below this object, inactive ones included, into the
            // serialized array.
            m_arCanvases = GetComponentsInChildren<IngameHUDCanvas>(true);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            OnVisualStateChanged = null;

            IngameUIAudioConstants.Instance = null;

            DialogueHandler.OnIsInDialogueChanged -= OnIsInDialogueChanged;
            TutorialHandler.OnTutorialStateChangedEvent -= OnTutorialStateChanged;
            TutorialHandler.OnFirstSpellAcquiredEvent -= OnFirstSpellAcquired;
            TutorialHandler.OnEnteredTutorialExitRoomEvent -= OnEnteredTutorialExitRoom;
            GameStateManager.OnGameStateChanged -= OnGameStateChanged;
            StoryStateHandler.OnActiveStorySequenceChanged -= OnStorySequenceChanged;
        }

        /// <summary>
        /// Order matters here. The dictionary must exist before any handler uses it. Each child
        /// canvas's OrderedAwake sets its first visibility from its still-empty sets, so canvases
        /// start hidden unless something was added earlier.
        /// </summary>
        public void OrderedAwake(OrderedInitializer.InitializationCallback _finishedCallback)
        {
            CreateInstance();

            IngameUIAudioConstants.Instance = m_audioConstants;

            CreateDictionary();

            for(int i = 0; i < m_arCanvases.Length; i++)
            {
                m_arCanvases[i].OrderedAwake();
            }

            TutorialHandler.OnTutorialStateChangedEvent += OnTutorialStateChanged;
            TutorialHandler.OnFirstSpellAcquiredEvent += OnFirstSpellAcquired;
            TutorialHandler.OnEnteredTutorialExitRoomEvent += OnEnteredTutorialExitRoom;

            GameStateManager.OnGameStateChanged += OnGameStateChanged;

            DialogueHandler.OnIsInDialogueChanged += OnIsInDialogueChanged;

            // The call returns the sequence that is already active, if any. It is applied at once,
            // so the HUD starts in the right state instead of waiting for the next change.
            StorySequence_SO activeStorySequenceSO = StoryStateHandler.AddActiveStorySequenceChangedListener(OnStorySequenceChanged);
            if(activeStorySequenceSO != null)
            {
                OnStorySequenceChanged(activeStorySequenceSO);
            }

            // Gives the minimap and player health canvases their first dependency; without one
            // they could not show even when unblocked. The following VisualStateChanged syncs the
            // root canvas with the static debug flag.
            AddCanvasVisibilityDependency(IngameHUDCanvasFlags.MiniMap | IngameHUDCanvasFlags.PlayerHealth, this);
            VisualStateChanged();

            _finishedCallback?.Invoke();
        }

        public void OrderedStart(OrderedInitializer.InitializationCallback _finishedCallback)
        {
            for (int i = 0; i < m_arCanvases.Length; i++)
            {
                m_arCanvases[i].OrderedStart();
            }

            // Blocker events from the general event manager feed the same reference count as
            // dialogue.
            UnityEventManager<GeneralGameEvent>.Instance.AddListener<IngameHudVisibilityBlockerEvent>(OnVisibilityBlockerEvent);

            _finishedCallback?.Invoke();
        }

        private void CreateDictionary()
        {
            m_dictCanvases = new Dictionary<IngameHUDCanvasFlags, IngameHUDCanvas>();
            // If two canvases share a flag, only the later one stays in the dictionary, though the
            // bitmask loops below still reach both.
            foreach (IngameHUDCanvas canvas in m_arCanvases)
            {
                m_dictCanvases[canvas.eCanvasFlag] = canvas;
            }
        }
        
        private void OnTutorialStateChanged(TutorialHandler.TutorialStateData _stateData)
        {
            // The HUD itself is the key here, apart from StoryStateHandler.Instance used for story
            // sequences. So ending the tutorial does not lift a sequence's block on the same
            // canvases.
            if (_stateData.m_bInTutorial)
            {
                AddCanvasVisibilityBlocker(IngameHUDCanvasFlags.StorySequence, this);
            }
            else
            {
                RemoveCanvasVisibilityBlocker(IngameHUDCanvasFlags.StorySequence, this);
            }
        }

        private void OnFirstSpellAcquired()
        {
            RemoveCanvasVisibilityBlocker(IngameHUDCanvasFlags.PlayerHUDs, this);
        }

        /// <summary>
        /// Throws if no canvas is registered under PlayerHealth, and the highlight call needs that
        /// canvas to be a PlayerHealthUI.
        /// </summary>
        private void OnEnteredTutorialExitRoom(TutorialHandler.TutorialStateData _stateData)
        {
            RemoveCanvasVisibilityBlocker(IngameHUDCanvasFlags.PlayerHealth, this);
            (m_dictCanvases[IngameHUDCanvasFlags.PlayerHealth] as PlayerHealthUI).PlayHighlightAnimation();
        }

        private void OnGameStateChanged(GameStateManager.GameState _eGameState)
        {
            // Challenges depend on the HUD only during PreRaidBoon. Any other state removes the
            // dependency, which does nothing if it was never added.
            if(_eGameState == GameStateManager.GameState.PreRaidBoon)
            {
                AddCanvasVisibilityDependency(IngameHUDCanvasFlags.Challenges, this);
            }
            else
            {
                RemoveCanvasVisibilityDependency(IngameHUDCanvasFlags.Challenges, this);
            }
        }

        private void OnStorySequenceChanged(StorySequence_SO _activeStorySequenceSO)
        {
            if(_activeStorySequenceSO != null)
            {
                IngameHUDCanvasFlags eCanvasFlags = IngameHUDCanvasFlags.StorySequence;
                if(_activeStorySequenceSO.bShowPlayerResources)
                {
                    // Clearing the override bits leaves those canvases unblocked while the
                    // sequence shows player resources. The full StorySequence mask is still used
                    // on removal, and canvases that were never blocked just ignore the call.
                    eCanvasFlags = eCanvasFlags & ~IngameHUDCanvasFlags.StorySequenceResourceOverride;
                }
                AddCanvasVisibilityBlocker(eCanvasFlags, StoryStateHandler.Instance);
            }
            else
            {
                RemoveCanvasVisibilityBlocker(IngameHUDCanvasFlags.StorySequence, StoryStateHandler.Instance);
            }
        }

        private void OnIsInDialogueChanged(bool _bIsInDialogue)
        {
            if(_bIsInDialogue)
            {
                AddVisibilityBlocker();
            }
            else
            {
                RemoveVisibilityBlocker();
            }
        }

        public void AddVisibilityBlocker()
        {
            m_iVisibilityBlockers++;

            // Only the step from 0 to 1 hides the HUD. Example: dialogue starts (1, hidden), an
            // event blocker arrives (2), dialogue ends (1, still hidden), the event blocker is
            // removed (0, shown).
            if(m_iVisibilityBlockers == 1)
            {
                SetVisualState(false);
            }
        }

        public void RemoveVisibilityBlocker()
        {
            // A removal at zero is ignored, so the count never goes negative.
            if(m_iVisibilityBlockers == 0)
            {
                return;
            }

            m_iVisibilityBlockers--;

            if (m_iVisibilityBlockers == 0)
            {
                SetVisualState(true);
            }
        }

        private void OnVisibilityBlockerEvent(IngameHudVisibilityBlockerEvent _event)
        {
            if(_event.m_bAddBlocker)
            {
                AddVisibilityBlocker();
            }
            else
            {
                RemoveVisibilityBlocker();
            }
        }

        public static void SetDebugVisualState(bool _bDebugVisible)
        {
            s_bDebugVisualState = _bDebugVisible;
            // Works with no HUD present; the stored value is applied on the next
            // VisualStateChanged.
            Instance?.VisualStateChanged();
        }

        private void SetVisualState(bool _bVisible)
        {
            m_bVisualState = _bVisible;

            VisualStateChanged();
        }

        private void VisualStateChanged()
        {
            bool visualState = m_bVisualState && s_bDebugVisualState;

            // The canvas and listeners are touched only on a real change, so repeated calls with
            // the same combined state raise no event.
            if (visualState == m_canvas.enabled)
            {
                return;
            }

            m_canvas.enabled = visualState;
            OnVisualStateChanged?.Invoke(bVisualState);
        }

        public void AddPlayerCanvasVisibilityBlocker(int _iPlayerId, object _blocker)
        {
            // Player id 0 maps to Player1, and any other value maps to Player2.
            AddCanvasVisibilityBlocker(_iPlayerId == 0 ? IngameHUDCanvasFlags.Player1 : IngameHUDCanvasFlags.Player2, _blocker);
        }

        /// <summary>
        /// Every canvas whose flag passes bHasFlag against the mask gets the blocker, so one call
        /// can reach several canvases. The dependency and removal methods below route the same way.
        /// </summary>
        public void AddCanvasVisibilityBlocker(IngameHUDCanvasFlags _eCanvasFlags, object _blocker)
        {
            int iCanvasFlags = (int)_eCanvasFlags;
            for (int i = 0; i < m_arCanvases.Length; i++)
            {
                if (iCanvasFlags.bHasFlag((int)m_arCanvases[i].eCanvasFlag))
                {
                    m_arCanvases[i].AddVisibilityBlocker(_blocker);
                }
            }
        }

        public void RemovePlayerCanvasVisibilityBlocker(int _iPlayerId, object _blocker)
        {
            RemoveCanvasVisibilityBlocker(_iPlayerId == 0 ? IngameHUDCanvasFlags.Player1 : IngameHUDCanvasFlags.Player2, _blocker);
        }

        public void RemoveCanvasVisibilityBlocker(IngameHUDCanvasFlags _eCanvasFlags, object _blocker)
        {
            int iCanvasFlags = (int)_eCanvasFlags;
            for (int i = 0; i < m_arCanvases.Length; i++)
            {
                if (iCanvasFlags.bHasFlag((int)m_arCanvases[i].eCanvasFlag))
                {
                    m_arCanvases[i].RemoveVisibilityBlocker(_blocker);
                }
            }
        }

        public void AddCanvasVisibilityDependency(IngameHUDCanvasFlags _eCanvasFlags, object _dependency)
        {
            int iCanvasFlags = (int)_eCanvasFlags;
            for (int i = 0; i < m_arCanvases.Length; i++)
            {
                if (iCanvasFlags.bHasFlag((int)m_arCanvases[i].eCanvasFlag))
                {
                    m_arCanvases[i].AddVisibilityDependency(_dependency);
                }
            }
        }

        public void RemoveCanvasVisibilityDependency(IngameHUDCanvasFlags _eCanvasFlags, object _dependency)
        {
            int iCanvasFlags = (int)_eCanvasFlags;
            for (int i = 0; i < m_arCanvases.Length; i++)
            {
                if (iCanvasFlags.bHasFlag((int)m_arCanvases[i].eCanvasFlag))
                {
                    m_arCanvases[i].RemoveVisibilityDependency(_dependency);
                }
            }
        }
    }
}
