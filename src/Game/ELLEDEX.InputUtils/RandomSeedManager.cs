using LB_Utility.Singletons;

namespace ELLEDEX.InputUtils
{
    /// <summary>
    /// Keeps the seed that the dungeon is generated from, as the players see it (the visual seed).
    /// </summary>
    public class RandomSeedManager : MonoBehaviourSingleton<RandomSeedManager>
    {
        public string strCurrentVisualSeed
        {
            get; private set;
        } = string.Empty;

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
