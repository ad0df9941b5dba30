using UnityEngine;

namespace LB_Utility.Singletons
{
    /// <summary>
    /// Base of a component of which one instance is reachable through Instance, from CreateInstance until it is destroyed.
    /// </summary>
    public abstract class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviourSingleton<T>
    {
        public static T Instance
        {
            get; private set;
        }

        protected void CreateInstance()
        {
            Instance = (T)this;
        }

        protected virtual void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }
    }
}
