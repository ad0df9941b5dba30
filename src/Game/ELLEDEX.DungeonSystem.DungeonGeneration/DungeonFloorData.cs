using UnityEngine;

namespace ELLEDEX.DungeonSystem.DungeonGeneration
{
    /// <summary>
    /// A floor of the dungeon, as the generator lays it out.
    /// </summary>
    public class DungeonFloorData : ScriptableObject
    {
        [SerializeField]
        private string m_strFloorName = string.Empty;

        /// <summary>
        /// The name shown to the players when they enter the floor.
        /// </summary>
        public string strFloorName
        {
            get { return m_strFloorName; }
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
