using UnityEngine;

namespace ELLEDEX.World.Story
{
    /// <summary>
    /// A scripted part of the story; while it runs, the HUD shows the player resources only if it says so.
    /// </summary>
    public class StorySequence_SO : ScriptableObject
    {
        [SerializeField]
        private bool m_bShowPlayerResources = false;

        public bool bShowPlayerResources
        {
            get { return m_bShowPlayerResources; }
        }
    }
}
