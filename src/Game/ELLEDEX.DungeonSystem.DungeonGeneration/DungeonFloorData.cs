using System;
using ELLEDEX.SceneManagement;
using UnityEngine;

namespace ELLEDEX.DungeonSystem.DungeonGeneration
{
    /// <summary>
    /// A floor of the dungeon, as the generator lays it out: its layout scenes (random ones and ones only a test
    /// forces), its lighting scenes and the pools of its combat and exploration challenges.
    /// </summary>
    public class DungeonFloorData : ScriptableObject
    {
        /// <summary>
        /// The floor's challenges of one kind.
        /// </summary>
        [Serializable]
        public class FloorChallenges
        {
            [SerializeField]
            private DungeonFloorChallengePool m_challengePool = null;

            public DungeonFloorChallengePool ChallengePool
            {
                get { return m_challengePool; }
            }
        }

        [SerializeField]
        private string m_strFloorName = string.Empty;

        [SerializeField]
        private AssetReferenceSceneAsset[] m_arRandomLayoutScenes = new AssetReferenceSceneAsset[0];

        [SerializeField]
        private AssetReferenceSceneAsset[] m_arForcableLayoutScenes = new AssetReferenceSceneAsset[0];

        [SerializeField]
        private AssetReferenceSceneAsset[] m_arFloorLightingScenes = new AssetReferenceSceneAsset[0];

        [SerializeField]
        private FloorChallenges m_combatChallenges = new FloorChallenges();

        [SerializeField]
        private FloorChallenges m_explorationChallenges = new FloorChallenges();

        /// <summary>
        /// The name shown to the players when they enter the floor.
        /// </summary>
        public string strFloorName
        {
            get { return m_strFloorName; }
        }

        public AssetReferenceSceneAsset[] arRandomLayoutScenes
        {
            get { return m_arRandomLayoutScenes; }
        }

        public AssetReferenceSceneAsset[] arForcableLayoutScenes
        {
            get { return m_arForcableLayoutScenes; }
        }

        public AssetReferenceSceneAsset[] arFloorLightingScenes
        {
            get { return m_arFloorLightingScenes; }
        }

        public FloorChallenges CombatChallenges
        {
            get { return m_combatChallenges; }
        }

        public FloorChallenges ExplorationChallenges
        {
            get { return m_explorationChallenges; }
        }

        internal static DungeonFloorData CreateFloor(string _strFloorName)
        {
            DungeonFloorData floorData = CreateInstance<DungeonFloorData>();
            floorData.name = _strFloorName;
            floorData.m_strFloorName = _strFloorName;
            return floorData;
        }
    }
}
