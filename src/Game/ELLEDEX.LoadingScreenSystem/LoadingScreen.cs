using System;
using LB_Utility.Singletons;
using UnityEngine;

namespace ELLEDEX.LoadingScreenSystem
{
    public enum TransitionType
    {
        Loading,
        Black,
        Circle,
        HARD_CUT
    }

    /// <summary>
    /// The screen that covers scene changes: a fade in or out is requested, the listeners of OnFadeStarted are told
    /// when it starts and those of OnFadeFinished when the screen is fully visible or gone. It fades with real time,
    /// so a paused game does not stop it.
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class LoadingScreen : MonoBehaviourSingleton<LoadingScreen>
    {
        public enum LoadingScreenState
        {
            FadedOut,
            FadingIntoLoadingScreen,
            Visible,
            FadingOutOfLoadingScreen
        }

        public delegate void LoadingScreenEvent(LoadingScreenState _eLoadingScreenState);

        public static event LoadingScreenEvent OnFadeStarted;
        public static event LoadingScreenEvent OnFadeFinished;

        [SerializeField]
        private CanvasGroup m_canvasGroup = null;

        [SerializeField]
        private float m_fFadeDuration = 0.5f;

        private LoadingScreenState m_eState = LoadingScreenState.FadedOut;
        private float m_fFadeDelay = 0f;
        private Action m_onFadeInFinished = null;

        /// <summary>
        /// Whether the screen covers the game, fully or in part.
        /// </summary>
        public static bool bLoadingScreenVisible
        {
            get { return Instance != null && Instance.m_eState != LoadingScreenState.FadedOut; }
        }

        private void Awake()
        {
            CreateInstance();
            DontDestroyOnLoad(gameObject);
            m_canvasGroup.alpha = 0f;
        }

        public static void RequestFadeIn(TransitionType _eTransitionType)
        {
            RequestFadeIn(_eTransitionType, null, false, 0f);
        }

        public static void RequestFadeIn(TransitionType _eTransitionType, bool _bInstant)
        {
            RequestFadeIn(_eTransitionType, null, _bInstant, 0f);
        }

        /// <summary>
        /// Fades the screen in after _fDelay seconds (at once if _bInstant) and calls _onFadeInFinished when it is fully visible.
        /// </summary>
        public static void RequestFadeIn(TransitionType _eTransitionType, Action _onFadeInFinished, bool _bInstant, float _fDelay)
        {
            Instance.m_onFadeInFinished = _onFadeInFinished;
            Instance.StartFade(LoadingScreenState.FadingIntoLoadingScreen, _fDelay);
            if (_bInstant)
            {
                Instance.m_canvasGroup.alpha = 1f;
            }
        }

        /// <summary>
        /// A transition: the screen covers the game (at once if _bInstant) and _onFadedIn is called when it fully does;
        /// the caller lifts it (RequestFadeOut) when what it covers is done.
        /// </summary>
        public static void RequestTransition(TransitionType _eTransitionType, bool _bInstant, Action _onFadedIn)
        {
            RequestFadeIn(_eTransitionType, _onFadedIn, _bInstant, 0f);
        }

        public static void RequestFadeOut(TransitionType _eTransitionType)
        {
            Instance.StartFade(LoadingScreenState.FadingOutOfLoadingScreen, 0f);
        }

        private void StartFade(LoadingScreenState _eState, float _fDelay)
        {
            m_eState = _eState;
            m_fFadeDelay = _fDelay;
            OnFadeStarted?.Invoke(_eState);
        }

        private void Update()
        {
            if (m_eState != LoadingScreenState.FadingIntoLoadingScreen && m_eState != LoadingScreenState.FadingOutOfLoadingScreen)
            {
                return;
            }
            if (m_fFadeDelay > 0f)
            {
                m_fFadeDelay -= Time.unscaledDeltaTime;
                return;
            }

            if (m_eState == LoadingScreenState.FadingIntoLoadingScreen)
            {
                m_canvasGroup.alpha = Mathf.Min(1f, m_canvasGroup.alpha + Time.unscaledDeltaTime / m_fFadeDuration);
                if (m_canvasGroup.alpha >= 1f)
                {
                    FinishFade(LoadingScreenState.Visible);
                }
            }
            else
            {
                m_canvasGroup.alpha = Mathf.Max(0f, m_canvasGroup.alpha - Time.unscaledDeltaTime / m_fFadeDuration);
                if (m_canvasGroup.alpha <= 0f)
                {
                    FinishFade(LoadingScreenState.FadedOut);
                }
            }
        }

        /// <summary>
        /// Tells the listeners, then the caller of the fade in, so that listeners added by that caller hear only later fades.
        /// </summary>
        private void FinishFade(LoadingScreenState _eState)
        {
            m_eState = _eState;
            OnFadeFinished?.Invoke(_eState);

            if (_eState == LoadingScreenState.Visible && m_onFadeInFinished != null)
            {
                Action onFadeInFinished = m_onFadeInFinished;
                m_onFadeInFinished = null;
                onFadeInFinished.Invoke();
            }
        }
    }
}
