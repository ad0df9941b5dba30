/*
 * Holds one act's titles, description, artwork and completion milestones, all set in the editor
 * and exposed read-only. Completion is not stored: it is checked against the saved progression on
 * each call.
 */
using ELLEDEX.Loca;
using ELLEDEX.PlayerProgression;
using UnityEngine;

namespace ELLEDEX.World.Story
{
    /// <summary>
    /// An act of the story, with the texts and artwork of its recap; it counts as completed when all its milestones
    /// are unlocked.
    /// </summary>
    public class StoryAct_SO : ScriptableObject
    {
        [SerializeField]
        private string m_strGuid = string.Empty;

        [SerializeField]
        private CustomLocalizedString m_shortTitle = null;

        [SerializeField]
        private CustomLocalizedString m_actTitle = null;

        [SerializeField]
        private CustomLocalizedString m_description = null;

        [SerializeField]
        private Sprite m_artwork = null;

        [SerializeField]
        private ProgressionMilestoneBase_SO[] m_arCompletionMilestones = new ProgressionMilestoneBase_SO[0];

        public string strGuid
        {
            get { return m_strGuid; }
        }

        public CustomLocalizedString ShortTitle
        {
            get { return m_shortTitle; }
        }

        public CustomLocalizedString ActTitle
        {
            get { return m_actTitle; }
        }

        public CustomLocalizedString Description
        {
            get { return m_description; }
        }

        public Sprite Artwork
        {
            get { return m_artwork; }
        }

        /// <summary>
        /// Returns false at the first milestone that is not unlocked; with an empty milestone array
        /// the loop never runs, so the act counts as completed.
        /// </summary>
        public bool bCompletionConditionsMet()
        {
            foreach (ProgressionMilestoneBase_SO milestoneSO in m_arCompletionMilestones)
            {
                if (!ProgressionSaveData.bIsProgressionMilestoneUnlocked(milestoneSO))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
