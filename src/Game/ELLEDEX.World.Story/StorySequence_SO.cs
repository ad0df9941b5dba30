using UnityEngine;

namespace ELLEDEX.World.Story
{
    /// <summary>
    /// A scripted part of the story with its objectives; while it runs, the HUD shows the player resources only if it
    /// says so.
    /// </summary>
    public class StorySequence_SO : ScriptableObject
    {
        [SerializeField]
        private bool m_bShowPlayerResources = false;

        [SerializeField]
        private StoryObjective_SO[] m_arObjectives = new StoryObjective_SO[0];

        public bool bShowPlayerResources
        {
            get { return m_bShowPlayerResources; }
        }

        public StoryObjective_SO[] arObjectives
        {
            get { return m_arObjectives; }
        }
    }
}
