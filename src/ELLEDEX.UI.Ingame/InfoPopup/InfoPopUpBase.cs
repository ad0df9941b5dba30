/*
 * Drives a single on-screen info popup through an Inactive, Active, FadingOut, Inactive cycle,
 * advanced each frame by whoever calls OnLateUpdate. A caller checks bCanSetActive and then calls
 * TrySetActive. That plays the animation at once and, one frame later, shows the canvas at full
 * alpha, stores the popup in the static Active property and plays its sound. While active, time is
 * counted up to m_fActiveTime. Alpha is then lerped to zero over m_fFadeOutDuration, after which
 * the canvas is hidden and OnInfoPopupDisplayFinished is raised. Subclasses supply a priority and
 * report queued content through the public delegate fields.
 */
using ELLEDEX.DialogueSystem;
using ELLEDEX.Entities;
using ELLEDEX.GameState;
using ELLEDEX.Audio;
using ELLEDEX.GameConstants;
using ELLEDEX.LoadingScreenSystem;
using ELLEDEX.SceneManagement;
using ELLEDEX.UI.Ingame.Shop;
using ELLEDEX.UI.Ingame.StoryRecap;
using UnityEngine;


namespace ELLEDEX.UI.Ingame.InfoPopup
{
    public class InfoPopUpBase : MonoBehaviour
    {
        /// <summary>
        /// Declaration order sets the underlying values, so DungeonEntered is 0 and None is 9, the
        /// default priority this base class returns.
        /// </summary>
        public enum PopUpPriority
        {
            // Lowest priority first (lower means the pops will be triggered first in the Queue)
            DungeonEntered,
            AchievementMajor,
            Achievement,
            Spell,
            Artifact,
            Consumable,
            SmartphoneApp,
            CustomizationPiece,
            Statmod,
            None
        }

        /// <summary>
        /// Inactive means the canvas is hidden and OnLateUpdate does no work; Active counts toward
        /// the fade; FadingOut lowers alpha each frame.
        /// </summary>
        public enum State
        {
            Inactive,
            Active,
            FadingOut
        }

        [SerializeField]
        private Canvas m_canvas;

        /// <summary>
        /// Seconds the popup stays at full alpha before fading, counted only when
        /// m_bFadeOutAutomatically is true.
        /// </summary>
        [SerializeField]
        protected float m_fActiveTime = 12F;
        [SerializeField]
        protected float m_fFadeOutDuration = 3F;
        /// <summary>
        /// When false, the popup stays Active until DismissExternal or TryCancelPopup ends it.
        /// </summary>
        [SerializeField]
        private bool m_bFadeOutAutomatically = true;

        /// <summary>
        /// Read only by TryCancelPopup; when false, a cancel request is ignored and the popup keeps
        /// running.
        /// </summary>
        [SerializeField]
        protected bool m_bNewPopUpCancelsImmediately = false;

        [SerializeField]
        private bool m_bSkipOnScreenTransition = true;
        [SerializeField, Tooltip("If true, transition skips are not applied when the gamestate is DungeonToHub.")]
        private bool m_bDontSkipOnDungeonToHubTransitions = false;

        [SerializeField]
        protected CanvasGroup m_canvasGroup;
        [SerializeField]
        protected Animation m_popupAnimation;

        [SerializeField]
        protected Audio3DSettings m_audio3DSettings;
        [SerializeField, Tooltip("No continuous clips!")]
        protected AudioClipData m_popupAudioClip;

        public virtual PopUpPriority ePopupPriority { get { return PopUpPriority.None; } }

        public State eCurrentState { get { return m_eCurrentState; } }
        public bool bSkipOnScreenTransition { get { return m_bSkipOnScreenTransition; } }
        public bool bDontSkipOnDungeonToHubTransitions { get { return m_bDontSkipOnDungeonToHubTransitions; } }

        protected State m_eCurrentState = State.Inactive;
        /// <summary>
        /// Set when a popup becomes visible and cleared only in TryCancelPopup; FinishPopUp and
        /// DismissExternal leave it pointing at the last shown popup.
        /// </summary>
        public static Ingame.InfoPopup.InfoPopUpBase Active { get; internal set; } = null;

        protected float m_fCurrentStateTime = 0F;

        /// <summary>
        /// The queue-owning subclasses invoke this after enqueuing an entry, passing themselves so
        /// a listener knows which popup has content waiting.
        /// </summary>
        public System.Action<Ingame.InfoPopup.InfoPopUpBase> OnPopUpQueueChanged;
        public System.Action<Ingame.InfoPopup.InfoPopUpBase> OnCullPopUpQueueOfType;
        public System.Action<Ingame.InfoPopup.InfoPopUpBase> OnInfoPopupDisplayFinished;

        //-----------------------------------

        protected virtual void Awake()
        {
            // The canvas starts hidden so nothing shows until the delayed activation turns it on.
            m_canvas.enabled = false;
        }

        protected virtual void Start()
        {
        }

        internal void OnLateUpdate()
        {
            switch (m_eCurrentState)
            {
                case State.Inactive:
                    break;
                case State.Active:
                    HandleActiveState();
                    break;
                case State.FadingOut:
                    HandleFadeOut();
                    break;
            }
        }

        internal virtual bool bCanSetActive()
        {
            // Activation is refused while a loading screen, shop, dialogue, game-over or
            // story-recap UI is showing; overrides may change these conditions.
            return (!LoadingScreen.bLoadingScreenVisible && 
                    !ShopUI.s_bUIActive && 
                    !DialogueUI.s_bUIActive &&
                    !GameOverUI.s_bUIActive &&
                    !StoryRecapUI.bUIActive);
        }

        internal virtual void TrySetActive()
        {
            // The animation starts this frame while the state switch waits one frame, so the
            // animation runs a frame ahead of the canvas being enabled.
            TryPlayAnimation();
            StartCoroutine(coroDelayActiveStateOneFrame());
        }
        private System.Collections.IEnumerator coroDelayActiveStateOneFrame()
        {
            // Wait for one frame, to ensure that the Player in the Dungeon.
            // Or loading into a Dungeon Checkpoint will have a correct position.
            yield return null;

            // State and timer are reset here rather than in TrySetActive, so during the waiting
            // frame OnLateUpdate still sees the previous state.
            m_eCurrentState = State.Active;
            m_fCurrentStateTime = 0F;

            // Alpha is restored because a previous fade-out leaves it at zero.
            m_canvasGroup.alpha = 1;

            m_canvas.enabled = true;
            Active = this;

            TryPlayAudio();
        }

        private void TryPlayAnimation()
        {
            // Rewind restarts from the first frame so a popup shown again does not resume a
            // half-played animation.
            if (m_popupAnimation != null)
            {
                m_popupAnimation.Rewind();
                m_popupAnimation.Play();
            }
        }

        private void TryPlayAudio()
        {
            // The sound is played as a one-shot, and only when a clip is assigned.
            if (m_popupAudioClip.m_audioClip != null)
            {
                GameplaySFXHelper.Instance.PlayOneShot(m_popupAudioClip, m_audio3DSettings, this);
            }
        }

        private void HandleActiveState()
        {
            if (!m_bFadeOutAutomatically) { return; }

            m_fCurrentStateTime += Time.deltaTime;

            // Overshoot is carried into the fade: with m_fActiveTime 12 and a frame ending at
            // 12.05 s, the fade starts at 0.05 s instead of 0.
            if (m_fCurrentStateTime >= m_fActiveTime)
            {
                StartFadeOut(m_fCurrentStateTime - m_fActiveTime);
            }
        }

        /// <summary>
        /// Subclasses override this to react when fading starts; the timer is seeded with the
        /// passed offset.
        /// </summary>
        protected virtual void StartFadeOut(float _fStartStateTime)
        {
            m_fCurrentStateTime = _fStartStateTime;
            m_eCurrentState = State.FadingOut;
        }

        private void HandleFadeOut()
        {
            m_fCurrentStateTime += Time.deltaTime;

            // Lerp clamps its factor, so with a 3 s fade alpha is 0.5 at 1.5 s and stays 0 once
            // time passes 3 s.
            m_canvasGroup.alpha = Mathf.Lerp(1F, 0F, (m_fCurrentStateTime / m_fFadeOutDuration));

            if (m_fCurrentStateTime >= m_fFadeOutDuration)
            {
                FinishPopUp();
            }
        }

        protected void FinishPopUp()
        {
            if (m_canvas != null)
            {
                m_canvas.enabled = false;
            }
            m_eCurrentState = State.Inactive;

            // Fires whether the popup faded out, was cancelled or was dismissed, telling listeners
            // it can take its next entry.
            OnInfoPopupDisplayFinished?.Invoke(this);
        }

        internal virtual void OnPopupRemovedFromQueue() { }

        /// <summary>
        /// Empty by default; the queue-owning subclasses clear their pending entries here.
        /// </summary>
        internal virtual void OnPopupOfTypeSkipped() { }

        /// <summary>
        /// Active is cleared before finishing so the static no longer refers to this popup.
        /// </summary>
        internal void TryCancelPopup()
        {
            if (m_bNewPopUpCancelsImmediately)
            {
                Active = null;
                FinishPopUp();
            }
        }

        public void DismissExternal()
        {
            // Passing the full duration still runs any StartFadeOut override, and FinishPopUp then
            // hides the popup at once with no animated fade.
            StartFadeOut(m_fFadeOutDuration);
            FinishPopUp();
        }
    }
}
