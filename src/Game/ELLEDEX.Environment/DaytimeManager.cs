using LB_Utility.Singletons;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ELLEDEX.Environment
{
    /// <summary>
    /// The lighting of the current time of day, which stays loaded while scenes change until it is let go.
    /// </summary>
    public class DaytimeManager : MonoBehaviourSingleton<DaytimeManager>
    {
        private void Awake()
        {
            CreateInstance();
            DontDestroyOnLoad(gameObject);
        }

        public static void RemoveCurrentLightingSceneFromPersistentScenes()
        {
            if (Instance != null)
            {
                SceneManager.MoveGameObjectToScene(Instance.gameObject, SceneManager.GetActiveScene());
            }
        }
    }
}
