using System;
using ELLEDEX.DungeonSystem.DungeonGeneration;
using ELLEDEX.GameState;
using LB_Utility.Singletons;
using LB_Utility.Unity;
using UnityEngine.SceneManagement;

namespace ELLEDEX.SceneManagement
{
    /// <summary>
    /// Loads the game's scenes: the main menu replaces everything, the hub replaces the dungeon next to the core scene.
    /// </summary>
    public class UnitySceneManager : MonoBehaviourSingleton<UnitySceneManager>
    {
        public const string c_strMainMenuScene = "MainMenu";

        /// <summary>
        /// Called when a scene operation (loading, unloading) is done.
        /// </summary>
        public delegate void SceneOperationFinishedEvent();

        private static bool s_bCoreSceneInitialized = false;

        private void Awake()
        {
            CreateInstance();
            OrderedInitializer<CoreSceneInitializer>.AddInitializedListener(OnCoreSceneInitialized);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            s_bCoreSceneInitialized = false;
        }

        private static void OnCoreSceneInitialized()
        {
            s_bCoreSceneInitialized = true;
        }

        /// <summary>
        /// Whether the core scene is loaded and its systems have run their ordered initialization.
        /// </summary>
        public static bool bCoreSceneLoadedAndInitialized()
        {
            return Instance != null && s_bCoreSceneInitialized;
        }

        public void BackToMainMenu(Action _onFinished)
        {
            SceneManager.LoadSceneAsync(c_strMainMenuScene).completed += _operation => _onFinished?.Invoke();
        }

        /// <summary>
        /// Unloads the dungeon, if one is loaded, and enters the hub; _onFinished is called once the hub is entered.
        /// </summary>
        public void ReturnToHub(SceneOperationFinishedEvent _onFinished)
        {
            if (DungeonGenerationManager.Instance != null)
            {
                DungeonGenerationManager.Instance.DestroyDungeon(null);
            }
            GameStateManager.SetGameState(GameStateManager.GameState.Hub);
            _onFinished?.Invoke();
        }
    }
}
