// Stand-in for UnityEngine.SceneManagement (Unity is not available here): loading a scene by name destroys the
// objects of the scene that is loaded (not those kept by DontDestroyOnLoad) at the next frame; the new scene's
// content is not here, so it is empty.
using System;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        private static Scene s_activeScene = new Scene { name = "Ingame" };

        public static Scene GetActiveScene()
        {
            return s_activeScene;
        }

        public static AsyncOperation LoadSceneAsync(string _strSceneName)
        {
            AsyncOperation operation = new AsyncOperation();
            Engine.RunNextFrame(() =>
            {
                Engine.UnloadSceneObjects();
                s_activeScene = new Scene { name = _strSceneName };
                operation.Finish();
            });
            return operation;
        }

        public static void MoveGameObjectToScene(GameObject _go, Scene _scene)
        {
            _go.m_bDontDestroyOnLoad = false;
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public event Action<AsyncOperation> completed;

        internal void Finish()
        {
            completed?.Invoke(this);
        }
    }
}
