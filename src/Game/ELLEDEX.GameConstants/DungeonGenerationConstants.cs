using ELLEDEX.PlayerProgression;
using UnityEngine;

namespace ELLEDEX.GameConstants
{
    public class DungeonGenerationConstants : ScriptableObject
    {
        [SerializeField]
        private ProgressionMilestoneBase_SO m_tutorialCompletedMilestone = null;

        /// <summary>
        /// Unlocked when the player has finished the tutorial dungeon.
        /// </summary>
        public ProgressionMilestoneBase_SO TutorialCompletedMilestone
        {
            get { return m_tutorialCompletedMilestone; }
        }
    }
}
