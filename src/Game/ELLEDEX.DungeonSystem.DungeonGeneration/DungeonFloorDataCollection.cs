using System.Collections.Generic;
using UnityEngine;

namespace ELLEDEX.DungeonSystem.DungeonGeneration
{
    /// <summary>
    /// The game's dungeon floors, in their order.
    /// </summary>
    public class DungeonFloorDataCollection : ScriptableObject
    {
        [SerializeField]
        private List<DungeonFloorData> m_liDungeonFloorData = new List<DungeonFloorData>();

        public List<DungeonFloorData> liDungeonFloorData
        {
            get { return m_liDungeonFloorData; }
        }
    }
}
