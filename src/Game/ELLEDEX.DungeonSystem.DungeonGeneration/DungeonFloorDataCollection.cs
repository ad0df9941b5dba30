using System.Collections.Generic;
using UnityEngine;

namespace ELLEDEX.DungeonSystem.DungeonGeneration
{
    /// <summary>
    /// The data of all the dungeon's floors, for the developer tools that pick one.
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
