/*
 * Drives the in-game interaction HUD by turning player, game and entity events into on-screen
 * hints for interaction prompts, focus targets, interaction timers and interactable indicators.
 * Event handlers store per-player state, such as the current interactable, the current target and
 * the hard-lock flags. They then route each hint to the player-one, player-two or shared "both
 * players" widget, depending on coop mode and on whether both players point at the same thing.
 * Each frame, LateUpdate projects every visible element from world space into this canvas and ages
 * the focus-target hints so they can switch off for good. Listeners are added in OnAwake and
 * removed in OnDestroy, which also disposes the indicator pool.
 */
using LB_ObjectPooling.Unity;
using LB_Utility.Unity.EventManager;
using ELLEDEX.Entities;
using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.Entities.SubComponents;
using ELLEDEX.GameState;
using ELLEDEX.Interactables;
using System;
using System.Collections.Generic;
using System.Drawing;
using UnityEngine;
using UnityEngine.Pool;

namespace ELLEDEX.UI.Ingame.Interaction
{
    public class InteractionUI : IngameHUDCanvas
    {
        /// <summary>
        /// Player one's own prompt, given an interactable only in coop when the two players face
        /// different interactables.
        /// </summary>
        [SerializeField]
        InteractionInputHint m_inputHintP1;

        [SerializeField]
        InteractionInputHint m_inputHintP2;

        /// <summary>
        /// Shared prompt that shows player one's interactable in single player, and the common
        /// interactable in any mode when both players face the same one.
        /// </summary>
        [SerializeField]
        InteractionInputHint m_inputHintBothPlayers;

        [SerializeField]
        TutorialInputHint m_tutorialInputHint;

        [SerializeField]
        FocusTargetInputHint m_focusTargetInputHintP1;

        [SerializeField]
        FocusTargetInputHint m_focusTargetInputHintP2;

        [SerializeField]
        FocusTargetInputHint m_focusTargetInputHintBothPlayers;

        /// <summary>
        /// A target whose data sheet tags contain this tag gets no focus-target hint; GetTarget
        /// returns null for it.
        /// </summary>
        [SerializeField]
        EntityTag m_focusTargetIgnoreTag;

        /// <summary>
        /// Vertical offset in canvas units, passed to every hint and added to indicator positions
        /// so they sit above their world point.
        /// </summary>
        [SerializeField]
        float m_fInputHintYOffset = 90f;

        /// <summary>
        /// Compared against the per-player hard-lock time summed in UpdateFocusTargetHints; with 0
        /// the hint is disabled on the first frame of a manual hard lock.
        /// </summary>
        [Tooltip("When visible for this duration, a Focus Target Input Hint will be permanently disabled.")]
        [SerializeField]
        [Min(0f)]
        float m_fHideFocusTargetInputHintAfterDuration = 6f;

        [Header("Timers")]
        [SerializeField]
        InteractionTimerDisplay p_timerDisplay;

        /// <summary>
        /// Keyed by the GameObject that raised a timer or delay event; GetDisplayForInteractable
        /// adds entries and OnAfterDisplayUpdate removes them once the timer finishes.
        /// </summary>
        readonly Dictionary<GameObject, InteractionTimerDisplay> m_dictActiveTimerDisplays = new Dictionary<GameObject, InteractionTimerDisplay>();

        [Header("Interactable Indicators")]
        [SerializeField]
        InteractableUiIndicator p_interactableIndicator;

        /// <summary>
        /// Its rect size gives the ellipse radii and its anchored position the offset used by
        /// bTryClampStoryIndicatorScreenPosition.
        /// </summary>
        [Tooltip("Story Indicators will be clamped to these Viewport Bounds (0-1) on screen.")]
        [SerializeField]
        RectTransform m_rtStoryIndicatorViewportBounds;

        /// <summary>
        /// Created lazily in GetFreeInteractableIndicator when the first indicator turns active.
        /// </summary>
        ObjectPool<InteractableUiIndicator> m_interactableIndicatorPool;

        // The active (enabled) interactable indicators, with a corresponding list of UI indicators on screen.
        List<InteractableIndicator> m_liActiveInteractableIndicators;
        /// <summary>
        /// Entry i of this list is the UI element of entry i in the list above, so both must always
        /// be added to and removed from at the same index.
        /// </summary>
        List<InteractableUiIndicator> m_liActiveInteractableUiIndicators;

        /// <summary>
        /// Written only by OnCoopModeChanged and read when hints are next routed; hints already
        /// shown are not re-routed when it changes.
        /// </summary>
        bool m_bPlayingCoop;

        /// <summary>
        /// Recomputed in OnPlayerInteractableChanged; OnPlayerInteractionInputUpdate also reads it
        /// to send progress to the shared hint.
        /// </summary>
        bool m_bBothPlayersSameInteractable;
        IInteractable m_playerOneInteractable;
        IInteractable m_playerTwoInteractable;

        bool m_bBothPlayersSameTarget;
        Entity m_playerOneTarget;
        Entity m_playerTwoTarget;

        /// <summary>
        /// True while that player has a manual hard lock on a non-null target; while true, the
        /// matching hard-lock time grows every frame.
        /// </summary>
        bool m_bPlayerOneManualHardLock;
        bool m_bPlayerTwoManualHardLock;
        /// <summary>
        /// Nothing in this class sets these back to false, so once set, that player's focus hint
        /// stays off and their targeting events are ignored.
        /// </summary>
        bool m_bPlayerOneFocusInputHintDisabled;
        bool m_bPlayerTwoFocusInputHintDisabled;
        /// <summary>
        /// Never reset here, so time from separate manual hard locks adds up toward the hide
        /// duration.
        /// </summary>
        float m_fPlayerOneHardLockTime;
        float m_fPlayerTwoHardLockTime;

        #region Unity
        /// <summary>
        /// Cached in OnAwake and used to project interactable indicators each frame.
        /// </summary>
        Camera m_mainCamera;

        /// <summary>
        /// Each event manager instance is read with ?., so teardown carries on when an instance is
        /// null, and each removal mirrors a registration in OnAwake.
        /// </summary>
        void OnDestroy()
        {
            EntityInteractionComponent.OnFailInteraction -= OnPlayerFailInteraction;

            UnityEventManager<PlayerEvent>.Instance?.RemoveListener<PlayerInteractableChangedEvent>(OnPlayerInteractableChanged);
            UnityEventManager<PlayerEvent>.Instance?.RemoveListener<PlayerInteractionInputUpdateEvent>(OnPlayerInteractionInputUpdate);

            UnityEventManager<GeneralGameEvent>.Instance?.RemoveListener<InteractionDelayEvent>(OnInteractionDelay);
            UnityEventManager<GeneralGameEvent>.Instance?.RemoveListener<InteractionTimerEvent>(OnInteractionTimer);

            UnityEventManager<PlayerEntityEvent>.Instance?.RemoveListener<PlayerTargetingDataChangedEvent>(OnPlayerTargetingDataChanged);

            GameStateManager.OnCoopModeChanged -= OnCoopModeChanged;

            InteractableIndicator.OnIndicatorActiveStateChanged -= OnInteractableIndicatorActiveStateChanged;
            InteractableIndicator.OnIndicatorIconChangeEvent -= OnInteractableIndicatorChanged;

            m_tutorialInputHint.DisposeData();

            // Disposing runs DestroyInteractableIndicator on pooled items; nulling the field lets
            // GetFreeInteractableIndicator build a new pool if it is called again.
            if (m_interactableIndicatorPool != null)
            {
                m_interactableIndicatorPool.Dispose();
                m_interactableIndicatorPool = null;
            }
        }

        /// <summary>
        /// Registers every listener that OnDestroy removes. It also hands this canvas's
        /// RectTransform to UITargetIndicator as a shared static viewport.
        /// </summary>
        protected override void OnAwake()
        {
            UnityEventManager<PlayerEvent>.Instance.AddListener<PlayerInteractableChangedEvent>(OnPlayerInteractableChanged);
            UnityEventManager<PlayerEvent>.Instance.AddListener<PlayerInteractionInputUpdateEvent>(OnPlayerInteractionInputUpdate);

            UnityEventManager<GeneralGameEvent>.Instance.AddListener<InteractionDelayEvent>(OnInteractionDelay);
            UnityEventManager<GeneralGameEvent>.Instance.AddListener<InteractionTimerEvent>(OnInteractionTimer);

            UnityEventManager<PlayerEntityEvent>.Instance.AddListener<PlayerTargetingDataChangedEvent>(OnPlayerTargetingDataChanged);

            UITargetIndicator.s_rtViewport = m_rectTransform;

            GameStateManager.OnCoopModeChanged += OnCoopModeChanged;

            InteractableIndicator.OnIndicatorActiveStateChanged += OnInteractableIndicatorActiveStateChanged;
            InteractableIndicator.OnIndicatorIconChangeEvent += OnInteractableIndicatorChanged;

            m_mainCamera = Camera.main;

            EntityInteractionComponent.OnFailInteraction += OnPlayerFailInteraction;
            // Registers this canvas as one of its own visibility dependencies.
            AddVisibilityDependency(this);

            m_tutorialInputHint.InitializeRelevantInputHints();
        }

        /// <summary>
        /// Reads the canvas size and frame time once, so all elements in a frame use the same
        /// values. Focus hints update first because they may disable themselves this frame.
        /// </summary>
        void LateUpdate()
        {
            Vector2 v2RectSize = m_rectTransform.rect.size;
            float fDeltaTime = Time.deltaTime;

            UpdateFocusTargetHints(v2RectSize, fDeltaTime);
            UpdateInteractionHintScreenPositions(v2RectSize);
            UpdateInteractableIndicatorPositions(v2RectSize);
            m_tutorialInputHint.OnUpdate(fDeltaTime);
        }
        #endregion Unity

        #region Hard Locking
        /// <summary>
        /// Example: with the default 6 s at 60 fps, player one's hint is disabled after about 360
        /// frames of manual hard lock. In single player the shared hint carries player one's
        /// target, so it is disabled as well. The shared hint keeps updating while either player's
        /// hint is still enabled.
        /// </summary>
        void UpdateFocusTargetHints(Vector2 _v2RectSize, float _fDeltaTime)
        {
            if (m_bPlayerOneManualHardLock && !m_bPlayerOneFocusInputHintDisabled)
            {
                m_fPlayerOneHardLockTime += _fDeltaTime;
                if (m_fPlayerOneHardLockTime >= m_fHideFocusTargetInputHintAfterDuration)
                {
                    m_focusTargetInputHintP1.Disable();
                    if (!m_bPlayingCoop)
                    {
                        m_focusTargetInputHintBothPlayers.Disable();
                    }
                    m_bPlayerOneFocusInputHintDisabled = true;
                }
            }

            if (m_bPlayerTwoManualHardLock && !m_bPlayerTwoFocusInputHintDisabled)
            {
                m_fPlayerTwoHardLockTime += _fDeltaTime;
                if (m_fPlayerTwoHardLockTime >= m_fHideFocusTargetInputHintAfterDuration)
                {
                    m_focusTargetInputHintP2.Disable();
                    m_bPlayerTwoFocusInputHintDisabled = true;
                }
            }

            if (!m_bPlayerOneFocusInputHintDisabled)
            {
                m_focusTargetInputHintP1.OnUpdate(_v2RectSize, m_fInputHintYOffset);
            }

            if (!m_bPlayerTwoFocusInputHintDisabled)
            {
                m_focusTargetInputHintP2.OnUpdate(_v2RectSize, m_fInputHintYOffset);
            }

            if (!m_bPlayerOneFocusInputHintDisabled || !m_bPlayerTwoFocusInputHintDisabled)
            {
                m_focusTargetInputHintBothPlayers.OnUpdate(_v2RectSize, m_fInputHintYOffset);
            }
        }
        #endregion Hard Locking

        #region Interaction Control
        /// <summary>
        /// Re-projects all three prompts every frame so they follow their interactables as the
        /// camera moves.
        /// </summary>
        void UpdateInteractionHintScreenPositions(Vector2 _v2RectSize)
        {
            m_inputHintP1.UpdateScreenPosition(_v2RectSize, m_fInputHintYOffset);
            m_inputHintP2.UpdateScreenPosition(_v2RectSize, m_fInputHintYOffset);
            m_inputHintBothPlayers.UpdateScreenPosition(_v2RectSize, m_fInputHintYOffset);
        }

        void OnCoopModeChanged(bool _bPlayingCoop)
        {
            m_bPlayingCoop = _bPlayingCoop;
        }

        /// <summary>
        /// Player id 0 is player one and any other id is player two. When interaction is disabled,
        /// that player's slot is cleared to null.
        /// </summary>
        void OnPlayerInteractableChanged(PlayerInteractableChangedEvent _event)
        {
            if(_event.m_iPlayerId == 0)
            {
                m_playerOneInteractable = _event.m_bInteractionEnabled ? _event.m_IActiveInteractable : null;
                OnPlayerInteractableChanged();
            }
            else
            {
                m_playerTwoInteractable = _event.m_bInteractionEnabled ? _event.m_IActiveInteractable : null;
                OnPlayerInteractableChanged();
            }
        }

        /// <summary>
        /// When both players have the same non-null interactable, only the shared hint shows it.
        /// Otherwise player two's hint shows player two's interactable. Player one's interactable
        /// goes to the P1 hint in coop and to the shared hint in single player. Example: coop, P1
        /// at a door, P2 at nothing, so the P1 hint shows the door and the other two are empty.
        /// </summary>
        void OnPlayerInteractableChanged()
        {
            m_bBothPlayersSameInteractable = m_playerOneInteractable != null && m_playerOneInteractable == m_playerTwoInteractable;

            if (m_bBothPlayersSameInteractable)
            {
                SetInteractableForInputHint(null, m_inputHintP1);
                SetInteractableForInputHint(null, m_inputHintP2);
                SetInteractableForInputHint(m_playerOneInteractable, m_inputHintBothPlayers);
            }
            else
            {
                SetInteractableForInputHint(m_bPlayingCoop ? m_playerOneInteractable : null, m_inputHintP1);
                SetInteractableForInputHint(m_playerTwoInteractable, m_inputHintP2);

                SetInteractableForInputHint(m_bPlayingCoop ? null : m_playerOneInteractable, m_inputHintBothPlayers);
            }
        }

        /// <summary>
        /// Repositions at once with the current canvas size instead of waiting for the next
        /// LateUpdate.
        /// </summary>
        void SetInteractableForInputHint(IInteractable _IInteractable, InteractionInputHint _inputHint)
        {
            _inputHint.SetActiveInteractable(_IInteractable);
            _inputHint.UpdateScreenPosition(m_rectTransform.rect.size, m_fInputHintYOffset);
        }

        /// <summary>
        /// In single player, or when both players share an interactable, progress from either
        /// player goes to the shared hint; the player id is read only in the coop split case.
        /// </summary>
        void OnPlayerInteractionInputUpdate(PlayerInteractionInputUpdateEvent _event)
        {
            if (!m_bPlayingCoop || m_bBothPlayersSameInteractable)
            {
                m_inputHintBothPlayers.OnPlayerInteractionInputUpdate(_event.m_fInputProgress);
                return;
            }
            if (_event.m_iPlayerId == 0)
            {
                m_inputHintP1.OnPlayerInteractionInputUpdate(_event.m_fInputProgress);
            }
            else
            {
                m_inputHintP2.OnPlayerInteractionInputUpdate(_event.m_fInputProgress);
            }
        }

        /// <summary>
        /// The timer and delay events share one display per invoking GameObject, spawning it on
        /// first use.
        /// </summary>
        void OnInteractionTimer(InteractionTimerEvent _event)
        {
            InteractionTimerDisplay display = GetDisplayForInteractable(_event.m_goInvoker);

            display.InteractionTimerUpdate(_event.m_fTimer);

            OnAfterDisplayUpdate(display, _event.m_goInvoker);
        }

        void OnInteractionDelay(InteractionDelayEvent _event)
        {
            InteractionTimerDisplay display = GetDisplayForInteractable(_event.m_goInvoker);

            display.InteractionDelayUpdate(_event.m_fTimer);

            OnAfterDisplayUpdate(display, _event.m_goInvoker);
        }

        /// <summary>
        /// A finished display goes back to the pool and its entry is dropped, so a later event for
        /// that object spawns a fresh one. Otherwise the viewport point (0 to 1 on each axis) is
        /// scaled by the canvas size; for example (0.5, 0.25) on a 1920x1080 rect gives (960, 270).
        /// </summary>
        private void OnAfterDisplayUpdate(InteractionTimerDisplay _display, GameObject _goInteractable)
        {
            if (_display.bTimerFinished)
            {
                UnityObjectPooler.Recycle(p_timerDisplay, _display);
                m_dictActiveTimerDisplays.Remove(_goInteractable);
            }
            else
            {
                Vector2 worldToScreen = Camera.main.WorldToViewportPoint(_goInteractable.transform.position);
                Vector2 screenPosition = m_rectTransform.rect.size * worldToScreen;
                _display.UpdatePosition(screenPosition);
            }
        }

        /// <summary>
        /// Spawned displays are parented to this canvas with unit local scale.
        /// </summary>
        InteractionTimerDisplay GetDisplayForInteractable(GameObject _goInteractable)
        {
            InteractionTimerDisplay display;
            if (!m_dictActiveTimerDisplays.TryGetValue(_goInteractable, out display))
            {
                display = UnityObjectPooler.Spawn(p_timerDisplay, Vector3.zero, Quaternion.identity, transform, false);
                display.transform.localScale = Vector3.one;

                m_dictActiveTimerDisplays.Add(_goInteractable, display);
            }
            return display;
        }
        #endregion Interaction Control

        #region Locking On
        /// <summary>
        /// m_iRePlayer 0 is player one and 1 is player two. For a player whose focus hint was
        /// permanently disabled the event is skipped, so their stored target and lock flag keep
        /// their last values.
        /// </summary>
        void OnPlayerTargetingDataChanged(PlayerTargetingDataChangedEvent _event)
        {
            if (_event.m_iRePlayer == 0 && !m_bPlayerOneFocusInputHintDisabled)
            {
                m_bPlayerOneManualHardLock = _event.m_targetingData.bManualHardLock && _event.m_targetingData.CurrentTarget != null;
                m_playerOneTarget = GetTarget(_event);

                OnPlayerTargetChanged();
            }

            if (_event.m_iRePlayer == 1 && !m_bPlayerTwoFocusInputHintDisabled)
            {
                m_bPlayerTwoManualHardLock = _event.m_targetingData.bManualHardLock && _event.m_targetingData.CurrentTarget != null;
                m_playerTwoTarget = GetTarget(_event);

                OnPlayerTargetChanged();
            }
        }

        /// <summary>
        /// Returns a target only in the FreeLook or SoftLockOn states. Any other state, a null
        /// target, a missing DataSheet or the ignore tag returns null, which hides the hint.
        /// </summary>
        Entity GetTarget(PlayerTargetingDataChangedEvent _event)
        {
            if (_event.m_targetingData.eTargetingState != PlayerTargetingData.TargetingState.FreeLook
            && _event.m_targetingData.eTargetingState != PlayerTargetingData.TargetingState.SoftLockOn)
            {
                return null;
            }
            else if (_event.m_targetingData.CurrentTarget == null
            || _event.m_targetingData.CurrentTarget.DataSheet == null
            || _event.m_targetingData.CurrentTarget.DataSheet.liEntityTags.Contains(m_focusTargetIgnoreTag))
            {
                return null;
            }
            else
            {
                return _event.m_targetingData.CurrentTarget;
            }
        }

        /// <summary>
        /// Uses the same routing as OnPlayerInteractableChanged: a shared target goes to the shared
        /// hint, and player one's target goes to the P1 hint in coop or the shared hint in single
        /// player.
        /// </summary>
        void OnPlayerTargetChanged()
        {
            m_bBothPlayersSameTarget = m_playerOneTarget != null && m_playerOneTarget == m_playerTwoTarget;

            if (m_bBothPlayersSameTarget)
            {
                SetTargetForInputHint(null, m_focusTargetInputHintP1);
                SetTargetForInputHint(null, m_focusTargetInputHintP2);
                SetTargetForInputHint(m_playerOneTarget, m_focusTargetInputHintBothPlayers);
            }
            else
            {
                SetTargetForInputHint(m_bPlayingCoop ? m_playerOneTarget : null, m_focusTargetInputHintP1);
                SetTargetForInputHint(m_playerTwoTarget, m_focusTargetInputHintP2);

                SetTargetForInputHint(m_bPlayingCoop ? null : m_playerOneTarget, m_focusTargetInputHintBothPlayers);
            }
        }

        /// <summary>
        /// Passes the target's visual-center anchor, or null when there is no target, then
        /// repositions the hint at once.
        /// </summary>
        void SetTargetForInputHint(Entity _entityTarget, FocusTargetInputHint _inputHint)
        {
            _inputHint.OnPlayerTargetingDataChanged(_entityTarget?.tVisualCenterAnchor);
            _inputHint.OnUpdate(m_rectTransform.rect.size, m_fInputHintYOffset);
        }
        #endregion Locking On

        #region Interactable Indicators
        /// <summary>
        /// On activation, a pooled UI indicator is paired with the world indicator at the same list
        /// index. Its icon and position are set before it is shown, and story indicators loop their
        /// animation. On deactivation an unknown indicator is ignored. Otherwise both list entries
        /// are removed and the UI indicator is released, where OnReleaseInteractableIndicator
        /// clears its icon and hides it.
        /// </summary>
        private void OnInteractableIndicatorActiveStateChanged(bool _bActive, InteractableIndicator _indicator)
        {
            if (_bActive)
            {
                InteractableUiIndicator uiIndicator = GetFreeInteractableIndicator();

                // The lists are created lazily the first time any indicator becomes active.
                if (m_liActiveInteractableIndicators == null)
                {
                    m_liActiveInteractableIndicators = new List<InteractableIndicator>();
                }
                if (m_liActiveInteractableUiIndicators == null)
                {
                    m_liActiveInteractableUiIndicators = new List<InteractableUiIndicator>();
                }

                m_liActiveInteractableIndicators.Add(_indicator);
                m_liActiveInteractableUiIndicators.Add(uiIndicator);

                uiIndicator.SetIcon(_indicator.Icon);

                UpdateInteractableIndicatorPosition(_indicator, uiIndicator, m_rectTransform.rect.size);

                uiIndicator.gameObject.SetActive(true);

                if (_indicator.bIsStoryIndicator)
                {
                    uiIndicator.PlayAnimationContinuous();
                }
            }
            else
            {
                int index = m_liActiveInteractableIndicators.IndexOf(_indicator);

                if (index < 0)
                {
                    return;
                }

                InteractableUiIndicator uiIndicator = m_liActiveInteractableUiIndicators[index];

                m_liActiveInteractableIndicators.RemoveAt(index);
                m_liActiveInteractableUiIndicators.RemoveAt(index);

                m_interactableIndicatorPool.Release(uiIndicator);
            }
        }

        /// <summary>
        /// Finds the UI element at the same index in the parallel list and copies the indicator's
        /// new icon onto it.
        /// </summary>
        private void OnInteractableIndicatorChanged(InteractableIndicator _indicator)
        {
            try
            {
                int index = m_liActiveInteractableIndicators.IndexOf(_indicator);
                m_liActiveInteractableUiIndicators[index].SetIcon(_indicator.Icon);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Skips pairs where either side compares equal to null, as Unity objects do once
        /// destroyed.
        /// </summary>
        void UpdateInteractableIndicatorPositions(Vector2 _v2RectSize)
        {
            if (m_liActiveInteractableIndicators == null)
            {
                return;
            }

            int iCount = m_liActiveInteractableIndicators.Count;
            for (int i = 0; i < iCount; ++i)
            {
                InteractableIndicator indicator = m_liActiveInteractableIndicators[i];
                InteractableUiIndicator uiIndicator = m_liActiveInteractableUiIndicators[i];

                if (indicator == null || uiIndicator == null)
                {
                    continue;
                }

                UpdateInteractableIndicatorPosition(indicator, uiIndicator, _v2RectSize);
            }
        }

        /// <summary>
        /// Projects the world point into canvas space and lifts it by the hint offset. A story
        /// indicator whose point gets clamped is moved onto the ellipse, and its arrow shows the
        /// signed angle from up toward it, measured from the canvas centre. Example: a point
        /// clamped straight right of centre has direction (1, 0), giving -90 degrees.
        /// </summary>
        void UpdateInteractableIndicatorPosition(InteractableIndicator _indicator, InteractableUiIndicator _uiIndicator, Vector2 _v2RectSize)
        {
            Vector3 v3IndicatorWorldPosition = _indicator.v3GetWorldPosition();

            Vector2 worldToScreen = m_mainCamera.WorldToViewportPoint(v3IndicatorWorldPosition);
            Vector2 v2ScreenPosition = worldToScreen * _v2RectSize;

            v2ScreenPosition.y += m_fInputHintYOffset;

            bool bWasClamped = false;
            if (_indicator.bIsStoryIndicator && bTryClampStoryIndicatorScreenPosition(ref v2ScreenPosition, _v2RectSize))
            {
                bWasClamped = true;
                Vector2 v2DirectionFromCenter = (v2ScreenPosition - (_v2RectSize * 0.5f));

                float fAngle = Vector2.SignedAngle(Vector2.up, v2DirectionFromCenter.normalized);

                _uiIndicator.SetDirectionAngle(fAngle);
            }

            _uiIndicator.EnableDirectionalArrow(bWasClamped);

            _uiIndicator.SetAnchoredPosition(v2ScreenPosition);
        }

        /// <summary>
        /// Uses half the bounds width and height as the ellipse radii. The screen point is shifted
        /// by half the canvas size and the bounds' anchored position. With no hits the position is
        /// left unchanged and false is returned. Otherwise the first hit, P0, is shifted back by
        /// the same amounts and written to the ref argument.
        /// </summary>
        bool bTryClampStoryIndicatorScreenPosition(ref Vector2 r_v2ScreenPosition, Vector2 _v2RectSize)
        {
            Rect rClampBounds = m_rtStoryIndicatorViewportBounds.rect;
            Vector2 v2ClampBoundsPosition = m_rtStoryIndicatorViewportBounds.anchoredPosition;

            var hits = LB_Utility.Maths.Math3d.EllipseLineIntersection(
                rClampBounds.width * 0.5f,
                rClampBounds.height * 0.5f,
                new PointF(v2ClampBoundsPosition.x, v2ClampBoundsPosition.y),
                new PointF(r_v2ScreenPosition.x - (_v2RectSize.x * 0.5f) - v2ClampBoundsPosition.x, r_v2ScreenPosition.y - (_v2RectSize.y * 0.5f) - v2ClampBoundsPosition.y));

            if (hits.Count == 0)
            {
                return false;
            }

            r_v2ScreenPosition = new Vector2(hits.P0.X + (_v2RectSize.x * 0.5f) + v2ClampBoundsPosition.x, hits.P0.Y + (_v2RectSize.y * 0.5f) + v2ClampBoundsPosition.y);
            return true;
        }

        /// <summary>
        /// The pool has no collection check, a default capacity of 10 and a max size of 10.
        /// Released items beyond 10 inactive ones are destroyed through
        /// DestroyInteractableIndicator, and the create and destroy callbacks run only through this
        /// pool.
        /// </summary>
        InteractableUiIndicator GetFreeInteractableIndicator()
        {
            if (m_interactableIndicatorPool == null)
            {
                m_interactableIndicatorPool = new ObjectPool<InteractableUiIndicator>(
                    CreateNewInteractableIndicator,
                    null,
                    OnReleaseInteractableIndicator,
                    DestroyInteractableIndicator,
                    false,
                    10,
                    10);
            }

            return m_interactableIndicatorPool.Get();
        }

        /// <summary>
        /// New indicators are parented to the canvas and named with a numeric suffix taken from the
        /// pool's CountAll.
        /// </summary>
        InteractableUiIndicator CreateNewInteractableIndicator()
        {
            InteractableUiIndicator newIndicator = Instantiate(p_interactableIndicator, m_rectTransform);
            newIndicator.name += string.Format("_{0}", m_interactableIndicatorPool.CountAll);

            // Moving the tutorial hint to the last sibling keeps it drawn above every newly
            // created indicator.
            m_tutorialInputHint.transform.SetAsLastSibling();

            return newIndicator;
        }

        void OnReleaseInteractableIndicator(InteractableUiIndicator _indicator)
        {
            _indicator.SetIcon(null);
            _indicator.gameObject.SetActive(false);
        }

        void DestroyInteractableIndicator(InteractableUiIndicator _indicator)
        {
            Destroy(_indicator.gameObject);
        }

        /// <summary>
        /// Plays the one-shot animation on every active UI indicator, whichever player failed.
        /// </summary>
        void OnPlayerFailInteraction(int _iPlayer)
        {
            if (m_liActiveInteractableUiIndicators == null)
            {
                return;
            }

            for (int i = 0; i < m_liActiveInteractableUiIndicators.Count; i++)
            {
                m_liActiveInteractableUiIndicators[i].PlayAnimation();
            }
        }
        #endregion Interactable Indicators
    }
}
