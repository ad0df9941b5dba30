/*
 * Gathers the five constant assets of the game on one singleton component, assigned in the
 * inspector and read through its getters. Awake registers the instance through CreateInstance.
 * Unlike the Awake of DaytimeManager and Coroutiner, it does not call DontDestroyOnLoad.
 */
using LB_Utility.Singletons;
using UnityEngine;

namespace ELLEDEX.GameConstants
{
    /// <summary>
    /// The game's constant assets, by subject.
    /// </summary>
    public class GameConstants : MonoBehaviourSingleton<GameConstants>
    {
        /// <summary>
        /// Null until assigned in the inspector; the getter then returns null, as do the other
        /// four.
        /// </summary>
        [SerializeField]
        private DungeonGenerationConstants m_dungeonGenerationConstants = null;

        [SerializeField]
        private AbilityConstants m_abilityConstants = null;

        [SerializeField]
        private EntityConstants m_entityConstants = null;

        [SerializeField]
        private MapMarkerConstants m_mapMarkerConstants = null;

        [SerializeField]
        private DamageConstants m_damageConstants = null;

        public DungeonGenerationConstants DungeonGenerationConstants
        {
            get { return m_dungeonGenerationConstants; }
        }

        public AbilityConstants AbilityConstants
        {
            get { return m_abilityConstants; }
        }

        public EntityConstants EntityConstants
        {
            get { return m_entityConstants; }
        }

        public MapMarkerConstants MapMarkerConstants
        {
            get { return m_mapMarkerConstants; }
        }

        public DamageConstants DamageConstants
        {
            get { return m_damageConstants; }
        }

        private void Awake()
        {
            CreateInstance();
        }
    }
}
