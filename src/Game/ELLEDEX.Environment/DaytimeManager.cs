using System;
using LB_Utility.Singletons;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ELLEDEX.Environment
{
    /// <summary>
    /// The lighting of the current time of day, one of the daytimes in their order; it stays loaded while scenes
    /// change until it is let go.
    /// </summary>
    public class DaytimeManager : MonoBehaviourSingleton<DaytimeManager>
    {
        /// <summary>
        /// The daytimes in their order.
        /// </summary>
        public enum Daytime
        {
            Morning,
            Noon,
            Evening,
            Night
        }

        public static event Action s_onDaytimeChangedEvent;

        private static readonly System.Random s_random = new System.Random();

        [SerializeField]
        private string[] m_arDaytimes = new string[] { "Morning", "Noon", "Evening", "Night" };

        private int m_iActiveDaytime = 0;

        private void Awake()
        {
            CreateInstance();
            DontDestroyOnLoad(gameObject);
        }

        public string strGetActiveDaytimeName()
        {
            return m_arDaytimes[m_iActiveDaytime];
        }

        public static void RemoveCurrentLightingSceneFromPersistentScenes()
        {
            if (Instance != null)
            {
                SceneManager.MoveGameObjectToScene(Instance.gameObject, SceneManager.GetActiveScene());
            }
        }

        /// <summary>
        /// Unloads the lighting, for a scene that brings its own; LoadNextDaytime loads it again.
        /// </summary>
        public static void TryUnloadActiveLightingScene()
        {
            if (Instance != null)
            {
                Instance.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Loads the lighting of a daytime picked at random; _onLoaded is called when it is loaded.
        /// </summary>
        public static void LoadRandomDaytimeScene(Action _onLoaded)
        {
            RequestDaytimeChange((Daytime)s_random.Next(Enum.GetValues(typeof(Daytime)).Length), _onLoaded);
        }

        /// <summary>
        /// Loads the lighting of the daytime; _onLoaded is called when it is loaded.
        /// </summary>
        public static void RequestDaytimeChange(Daytime _eDaytime, Action _onLoaded)
        {
            if (Instance != null)
            {
                Instance.gameObject.SetActive(true);
                Instance.m_iActiveDaytime = (int)_eDaytime;
                s_onDaytimeChangedEvent?.Invoke();
            }
            _onLoaded?.Invoke();
        }

        /// <summary>
        /// Moves _iDaytimeSteps daytimes on and loads that lighting, kept across scene changes if _bPersistent;
        /// _onLoaded is called when it is loaded.
        /// </summary>
        public static void LoadNextDaytime(int _iDaytimeSteps, Action _onLoaded, bool _bPersistent)
        {
            if (Instance != null && Instance.m_arDaytimes.Length > 0)
            {
                Instance.gameObject.SetActive(true);
                Instance.m_iActiveDaytime = (Instance.m_iActiveDaytime + _iDaytimeSteps) % Instance.m_arDaytimes.Length;
                if (_bPersistent)
                {
                    DontDestroyOnLoad(Instance.gameObject);
                }
                else
                {
                    RemoveCurrentLightingSceneFromPersistentScenes();
                }
                s_onDaytimeChangedEvent?.Invoke();
            }
            _onLoaded?.Invoke();
        }
    }
}
