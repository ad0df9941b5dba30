using System;
using LB_Utility.Singletons;
using UnityEngine.SceneManagement;

namespace ELLEDEX.SceneManagement
{
    /// <summary>
    /// Loads the game's scenes.
    /// </summary>
    public class UnitySceneManager : MonoBehaviourSingleton<UnitySceneManager>
    {
        public const string c_strMainMenuScene = "MainMenu";

        private void Awake()
        {
            CreateInstance();
        }

        public void BackToMainMenu(Action _onFinished)
        {
            SceneManager.LoadSceneAsync(c_strMainMenuScene).completed += _operation => _onFinished?.Invoke();
        }
    }
}
