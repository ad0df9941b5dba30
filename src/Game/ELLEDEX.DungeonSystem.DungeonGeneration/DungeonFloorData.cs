using System;
using System.Collections.Generic;
using ELLEDEX.SceneManagement;
using UnityEngine;

namespace ELLEDEX.DungeonSystem.DungeonGeneration
{
    /// <summary>
    /// A floor of the dungeon, as the generator lays it out: the rooms it may put at the floor's entry, in its three
    /// parts and at its exit, its layout scenes (random ones and ones only a test forces), the floor's lighting scenes,
    /// one a daytime in the daytimes' order, and the pools of its combat and exploration challenges.
    /// </summary>
    public class DungeonFloorData : ScriptableObject
    {
        /// <summary>
        /// The rooms that may stand at one place of the floor.
        /// </summary>
        [Serializable]
        public class RoomsList
        {
            [SerializeField]
            private List<DungeonRoomData> m_liRoomsList = new List<DungeonRoomData>();

            public List<DungeonRoomData> liRoomsList
            {
                get { return m_liRoomsList; }
            }
        }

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
        private RoomsList m_entryRoomsList = new RoomsList();

        [SerializeField]
        private RoomsList m_roomsListA = new RoomsList();

        [SerializeField]
        private RoomsList m_roomsListB = new RoomsList();

        [SerializeField]
        private RoomsList m_roomsListC = new RoomsList();

        [SerializeField]
        private RoomsList m_exitRoomsList = new RoomsList();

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

        public RoomsList EntryRoomsList
        {
            get { return m_entryRoomsList; }
        }

        public RoomsList RoomsListA
        {
            get { return m_roomsListA; }
        }

        public RoomsList RoomsListB
        {
            get { return m_roomsListB; }
        }

        public RoomsList RoomsListC
        {
            get { return m_roomsListC; }
        }

        public RoomsList ExitRoomsList
        {
            get { return m_exitRoomsList; }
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
