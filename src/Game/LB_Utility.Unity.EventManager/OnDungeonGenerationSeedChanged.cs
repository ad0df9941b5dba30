namespace LB_Utility.Unity.EventManager
{
    /// <summary>
    /// A dungeon is generated from a new seed.
    /// </summary>
    public class OnDungeonGenerationSeedChanged : GeneralGameEvent
    {
        /// <summary>
        /// Holds the seed string as given, with no check on it.
        /// </summary>
        public string m_strVisualSeed;

        public OnDungeonGenerationSeedChanged(string _strVisualSeed)
        {
            m_strVisualSeed = _strVisualSeed;
        }
    }
}
