// Stand-in for the game's scene loading (the scenes are not here): the main menu replaces everything; a scene loaded
// next to the core scene is a copy of the one object its reference holds, and goes (its reference's asset released)
// when the players return to the hub or other scenes are loaded in place of the loaded ones.
using System;
using System.Collections;
using System.Collections.Generic;
using ELLEDEX.DungeonSystem.DungeonGeneration;
using ELLEDEX.GameState;
using ELLEDEX.LoadingScreenSystem;
using LB_Utility.Singletons;
using LB_Utility.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ELLEDEX.SceneManagement
{
    /// <summary>
    /// Loads the game's scenes: the main menu replaces everything, the hub replaces the dungeon and the scenes loaded
    /// next to the core scene.
    /// </summary>
    public class UnitySceneManager : MonoBehaviourSingleton<UnitySceneManager>
    {
        public const string c_strMainMenuScene = "MainMenu";

        /// <summary>
        /// Called when a scene operation (loading, unloading) is done.
        /// </summary>
        public delegate void SceneOperationFinishedEvent();

        /// <summary>
        /// Static, so it outlives the instance. OnDestroy clears it so a later instance does not
        /// take the old core scene as initialized.
        /// </summary>
        private static bool s_bCoreSceneInitialized = false;

        private readonly List<GameObject> m_liLoadedScenes = new List<GameObject>();
        private readonly List<AssetReferenceSceneAsset> m_liLoadedSceneRefs = new List<AssetReferenceSceneAsset>();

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
        /// Whether a scene is being loaded or unloaded.
        /// </summary>
        public static bool bIsLoadingOrUnloading
        {
            get; private set;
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
            // Replaces every loaded scene. _onFinished may be null.
            SceneManager.LoadSceneAsync(c_strMainMenuScene).completed += _operation => _onFinished?.Invoke();
        }

        /// <summary>
        /// Loads the scene next to the ones loaded (its content, the asset of _sceneRef, is copied into the game);
        /// _onLoaded is called once it is there.
        /// </summary>
        public static void LoadScene(AssetReferenceSceneAsset _sceneRef, SceneOperationFinishedEvent _onLoaded)
        {
            bIsLoadingOrUnloading = true;
            // WaitForCompletion blocks until the asset is there. The loading flag is therefore
            // true only within this call, and _onLoaded runs before it returns.
            GameObject goSceneContent = _sceneRef.LoadAssetAsync<GameObject>().WaitForCompletion();
            GameObject goScene = Instantiate(goSceneContent);
            // Instantiate would add "(Clone)" to the name; the copy keeps the asset's name.
            goScene.name = goSceneContent.name;
            // Both lists grow together; UnloadLoadedScenes destroys the copies of one and releases
            // the references of the other.
            Instance.m_liLoadedScenes.Add(goScene);
            Instance.m_liLoadedSceneRefs.Add(_sceneRef);
            bIsLoadingOrUnloading = false;
            _onLoaded?.Invoke();
        }

        /// <summary>
        /// Unloads the dungeon and the scenes loaded next to the core scene, and enters the hub; _onFinished is called
        /// once the hub is entered, then the loading screen is lifted.
        /// </summary>
        public void ReturnToHub(SceneOperationFinishedEvent _onFinished)
        {
            bIsLoadingOrUnloading = true;
            // There may be no dungeon.
            if (DungeonGenerationManager.Instance != null)
            {
                DungeonGenerationManager.Instance.DestroyDungeon(null);
            }
            UnloadLoadedScenes();
            bIsLoadingOrUnloading = false;
            GameStateManager.SetGameState(GameStateManager.GameState.Hub);
            // Runs before the fade-out, so what it sets up happens behind the loading screen.
            _onFinished?.Invoke();
            LoadingScreen.RequestFadeOut(TransitionType.Black);
        }

        /// <summary>
        /// Unloads the scenes loaded next to the core scene, then (once they are gone, a frame later) loads the scenes
        /// of the list that are given (null ones are left out); _onFinished is called once they are there, then the
        /// loading screen is lifted if _bFadeOutLoadingScreen.
        /// </summary>
        public void UnloadAllThenLoadScenes(bool _bFadeOutLoadingScreen, List<AssetReferenceSceneAsset> _liScenes, SceneOperationFinishedEvent _onFinished)
        {
            UnloadLoadedScenes();
            StartCoroutine(LoadScenesAfterUnload(_bFadeOutLoadingScreen, _liScenes, _onFinished));
        }

        private IEnumerator LoadScenesAfterUnload(bool _bFadeOutLoadingScreen, List<AssetReferenceSceneAsset> _liScenes, SceneOperationFinishedEvent _onFinished)
        {
            // Destroy takes effect only at the end of the frame. Waiting one frame keeps the old
            // copies and the new ones from existing together.
            yield return null;
            foreach (AssetReferenceSceneAsset sceneRef in _liScenes)
            {
                if (sceneRef != null)
                {
                    LoadScene(sceneRef, null);
                }
            }
            _onFinished?.Invoke();
            if (_bFadeOutLoadingScreen)
            {
                LoadingScreen.RequestFadeOut(TransitionType.HARD_CUT);
            }
        }

        private void UnloadLoadedScenes()
        {
            foreach (GameObject goScene in m_liLoadedScenes)
            {
                // Deferred to the end of the frame; the list is cleared at once.
                Destroy(goScene);
            }
            m_liLoadedScenes.Clear();
            foreach (AssetReferenceSceneAsset sceneRef in m_liLoadedSceneRefs)
            {
                sceneRef.ReleaseAsset();
            }
            m_liLoadedSceneRefs.Clear();
        }
    }
}
