using LB_Utility.Singletons;
using UnityEngine;

namespace ELLEDEX.GameConstants
{
    /// <summary>
    /// The game's constant assets, by subject.
    /// </summary>
    public class GameConstants : MonoBehaviourSingleton<GameConstants>
    {
        [SerializeField]
        private DungeonGenerationConstants m_dungeonGenerationConstants = null;

        public DungeonGenerationConstants DungeonGenerationConstants
        {
            get { return m_dungeonGenerationConstants; }
        }

        private void Awake()
        {
            CreateInstance();
        }
    }
}
