using ELLEDEX.Loca;
using ELLEDEX.PlayerProgression;
using UnityEngine;

namespace ELLEDEX.Factions
{
    /// <summary>
    /// A reward of a faction: unlocked once the faction's reputation reaches its share of the milestones, collected
    /// once its milestone is unlocked.
    /// </summary>
    public class FactionRewardData_SO : ScriptableObject
    {
        [SerializeField]
        private CustomLocalizedString m_title = null;
        [SerializeField]
        private CustomLocalizedString m_subtitle = null;
        [SerializeField]
        private CustomLocalizedString m_description = null;
        [SerializeField]
        private CustomLocalizedString m_lockedText = null;
        [SerializeField]
        private CustomLocalizedString m_unlockedText = null;
        [SerializeField]
        private CustomLocalizedString m_collectedText = null;
        [SerializeField]
        [Range(0f, 1f)]
        private float m_fRequiredReputation = 1f;
        [SerializeField]
        private ProgressionMilestoneBase_SO m_collectedMilestoneSO = null;

        public CustomLocalizedString Title
        {
            get { return m_title; }
        }

        public CustomLocalizedString Subtitle
        {
            get { return m_subtitle; }
        }

        public CustomLocalizedString Description
        {
            get { return m_description; }
        }

        public CustomLocalizedString LockedText
        {
            get { return m_lockedText; }
        }

        public CustomLocalizedString UnlockedText
        {
            get { return m_unlockedText; }
        }

        public CustomLocalizedString CollectedText
        {
            get { return m_collectedText; }
        }

        /// <summary>
        /// Whether the faction's reputation (its unlocked share of the milestones, 0 to 1) reaches the reward.
        /// </summary>
        public bool bIsUnlocked(float _fReputationProgress)
        {
            return _fReputationProgress >= m_fRequiredReputation;
        }

        public bool bIsCollected()
        {
            return ProgressionSaveData.bIsProgressionMilestoneUnlocked(m_collectedMilestoneSO);
        }
    }
}
