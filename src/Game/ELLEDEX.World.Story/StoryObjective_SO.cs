using ELLEDEX.Loca;
using ELLEDEX.PlayerProgression;
using UnityEngine;

namespace ELLEDEX.World.Story
{
    /// <summary>
    /// An objective of a story sequence: what the players are told to do, done once its milestone is unlocked.
    /// </summary>
    public class StoryObjective_SO : ScriptableObject
    {
        [SerializeField]
        private CustomLocalizedString m_objectiveText = null;

        [SerializeField]
        private ProgressionMilestoneBase_SO m_completionMilestone = null;

        public ProgressionMilestoneBase_SO CompletionMilestone
        {
            get { return m_completionMilestone; }
        }

        public string strGetObjectiveText()
        {
            return m_objectiveText.strGetLocalizedText();
        }
    }
}
