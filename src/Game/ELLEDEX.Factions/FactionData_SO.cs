using ELLEDEX.Loca;
using ELLEDEX.PlayerProgression;
using UnityEngine;

namespace ELLEDEX.Factions
{
    /// <summary>
    /// A faction of the school: its texts, colour and crest, the milestones that earn its reputation and the rewards
    /// that reputation unlocks.
    /// </summary>
    public class FactionData_SO : ScriptableObject
    {
        [SerializeField]
        private CustomLocalizedString m_factionName = null;
        [SerializeField]
        private CustomLocalizedString m_overviewDescription = null;
        [SerializeField]
        private CustomLocalizedString m_tooltipDescription = null;
        [SerializeField]
        private CustomLocalizedString m_tooltipProgressText = null;
        [SerializeField]
        private Color m_color = Color.white;
        [SerializeField]
        private Sprite m_icon = null;
        [SerializeField]
        private ProgressionMilestoneBase_SO[] m_arReputationMilestones = null;
        [SerializeField]
        private FactionRewardData_SO[] m_arReputationRewards = null;

        public CustomLocalizedString FactionName
        {
            get { return m_factionName; }
        }

        public CustomLocalizedString OverviewDescription
        {
            get { return m_overviewDescription; }
        }

        public CustomLocalizedString TooltipDescription
        {
            get { return m_tooltipDescription; }
        }

        /// <summary>
        /// What the unlocked milestones count as (e.g. "reputation"), after their number.
        /// </summary>
        public CustomLocalizedString TooltipProgressText
        {
            get { return m_tooltipProgressText; }
        }

        public Color Color
        {
            get { return m_color; }
        }

        public Sprite Icon
        {
            get { return m_icon; }
        }

        /// <summary>
        /// Each unlocked milestone is a step of the faction's reputation.
        /// </summary>
        public ProgressionMilestoneBase_SO[] arReputationMilestones
        {
            get { return m_arReputationMilestones; }
        }

        public FactionRewardData_SO[] arReputationRewards
        {
            get { return m_arReputationRewards; }
        }
    }
}
