using System;
using System.Collections.Generic;
using ELLEDEX.TaskSystem;
using UnityEngine;

namespace ELLEDEX.DungeonSystem
{
    /// <summary>
    /// The challenges a floor may set its players.
    /// </summary>
    public class DungeonFloorChallengePool : ScriptableObject
    {
        /// <summary>
        /// A challenge of the pool: its task.
        /// </summary>
        [Serializable]
        public class FloorChallenge
        {
            [SerializeField]
            private TaskBase_SO m_task = null;

            public TaskBase_SO Task
            {
                get { return m_task; }
            }
        }

        [SerializeField]
        private List<FloorChallenge> m_liFloorChallenges = new List<FloorChallenge>();

        public List<FloorChallenge> liFloorChallenges
        {
            get { return m_liFloorChallenges; }
        }
    }
}
