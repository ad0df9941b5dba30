using System.Collections.Generic;
using UnityEngine;

namespace ELLEDEX.DungeonSystem.DungeonGeneration
{
    /// <summary>
    /// The floors of the dungeon that the generator can lay out.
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
