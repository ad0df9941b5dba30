using LB_Utility.Singletons;

namespace ELLEDEX.GameState
{
    /// <summary>
    /// Runs coroutines for objects that may be disabled or destroyed while the coroutine goes on.
    /// </summary>
    public class Coroutiner : MonoBehaviourSingleton<Coroutiner>
    {
        private void Awake()
        {
            CreateInstance();
            DontDestroyOnLoad(gameObject);
        }
    }
}
