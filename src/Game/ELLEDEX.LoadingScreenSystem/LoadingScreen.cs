using LB_Utility.Singletons;
using UnityEngine;

namespace ELLEDEX.LoadingScreenSystem
{
    public enum TransitionType
    {
        Loading
    }

    /// <summary>
    /// The screen that covers scene changes: a fade in is requested, and when the screen is fully visible the
    /// listeners of OnFadeFinished are told. It fades with real time, so a paused game does not stop it.
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class LoadingScreen : MonoBehaviourSingleton<LoadingScreen>
    {
        public enum LoadingScreenState
        {
            FadedOut,
            FadingIntoLoadingScreen,
            Visible
        }

        public delegate void LoadingScreenEvent(LoadingScreenState _eLoadingScreenState);

        public static event LoadingScreenEvent OnFadeFinished;

        [SerializeField]
        private CanvasGroup m_canvasGroup = null;

        [SerializeField]
        private float m_fFadeDuration = 0.5f;

        private LoadingScreenState m_eState = LoadingScreenState.FadedOut;

        private void Awake()
        {
            CreateInstance();
            DontDestroyOnLoad(gameObject);
            m_canvasGroup.alpha = 0f;
        }

        public static void RequestFadeIn(TransitionType _eTransitionType)
        {
            Instance.m_eState = LoadingScreenState.FadingIntoLoadingScreen;
        }

        private void Update()
        {
            if (m_eState != LoadingScreenState.FadingIntoLoadingScreen)
            {
                return;
            }
            m_canvasGroup.alpha += Time.unscaledDeltaTime / m_fFadeDuration;
            if (m_canvasGroup.alpha >= 1f)
            {
                m_eState = LoadingScreenState.Visible;
                OnFadeFinished?.Invoke(m_eState);
            }
        }
    }
}
