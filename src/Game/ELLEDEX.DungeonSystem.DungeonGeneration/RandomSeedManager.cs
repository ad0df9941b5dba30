using LB_Utility.Singletons;

namespace ELLEDEX.DungeonSystem.DungeonGeneration
{
    /// <summary>
    /// Keeps the seed of the dungeon's generation, as the players see it (its visual seed); while a seed is forced the
    /// next run is generated with it.
    /// </summary>
    public class RandomSeedManager : MonoBehaviourSingleton<RandomSeedManager>
    {
        public static bool s_bForcingSeed = false;

        public string strCurrentVisualSeed
        {
            get; private set;
        } = "";

        private void Awake()
        {
            CreateInstance();
        }

        public void SetCurrentSeed(string _strVisualSeed)
        {
            strCurrentVisualSeed = _strVisualSeed;
        }
    }
}
