using LB_Utility.Singletons;

namespace ELLEDEX.Hub
{
    /// <summary>
    /// The hub's scene, kept loaded next to the dungeon's.
    /// </summary>
    public class HubManager : MonoBehaviourSingleton<HubManager>
    {
        private void Awake()
        {
            CreateInstance();
        }

        /// <summary>
        /// The hub is no longer kept next to the dungeon: it is unloaded.
        /// </summary>
        public void RemoveFromPersistentScenes()
        {
            Destroy(gameObject);
        }
    }
}
