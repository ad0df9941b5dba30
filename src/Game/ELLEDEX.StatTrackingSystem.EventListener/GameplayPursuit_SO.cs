/*
 * Holds one pursuit's editor-set data, read at runtime through getters only. RuntimePursuitData
 * turns points into a level by dividing by iPointsPerLevel and caps unlocked pieces at
 * iAssociatedCustomizationPieces. StatTrackingEventListener gives a pursuit points only for its
 * tracked stat.
 */
using ELLEDEX.GameState;
using ELLEDEX.StatTrackingSystem;
using UnityEngine;

namespace ELLEDEX.StatTrackingSystem.EventListener
{
    /// <summary>
    /// A pursuit: points earned in runs (what its stat counts) raise its level, and each level unlocks one of its
    /// customization pieces.
    /// </summary>
    public class GameplayPursuit_SO : ScriptableObject
    {
        [SerializeField]
        private string m_strName = string.Empty;

        [SerializeField]
        private string m_strDescription = string.Empty;

        [SerializeField]
        private Sprite m_inProgressIcon = null;

        [SerializeField]
        private Sprite m_completedIcon = null;

        [SerializeField]
        private Color m_tooltipColor = Color.white;

        [SerializeField]
        private Color m_uiProgressBarColor = Color.white;

        /// <summary>
        /// RuntimePursuitData starts its points at this stat's lifetime value, and
        /// StatTrackingEventListener compares each stat it gets against this reference. If it is
        /// null, only null stats match.
        /// </summary>
        [SerializeField, Tooltip("The stat whose every count is a point of the pursuit.")]
        private GameplayStat_SO m_trackedStatSO = null;

        /// <summary>
        /// Min(1) keeps the divisor nonzero for RuntimePursuitData's division and modulo. For
        /// example, 250 points at 100 per level is level 2 with progress 0.5.
        /// </summary>
        [SerializeField, Min(1)]
        private int m_iPointsPerLevel = 100;

        /// <summary>
        /// Unlocked pieces are Min(level, this value), so with 5 pieces a level-7 pursuit still has
        /// 5 unlocked.
        /// </summary>
        [SerializeField]
        private int m_iAssociatedCustomizationPieces = 5;

        [SerializeField, Tooltip("Its medals, lowest tier first.")]
        private MedalTierData[] m_arMedalTiers = new MedalTierData[0];

        public MedalTierData[] arMedalTiers
        {
            get { return m_arMedalTiers; }
        }

        public Sprite InProgressIcon
        {
            get { return m_inProgressIcon; }
        }

        public Sprite CompletedIcon
        {
            get { return m_completedIcon; }
        }

        public Color TooltipColor
        {
            get { return m_tooltipColor; }
        }

        public Color UiProgressBarColor
        {
            get { return m_uiProgressBarColor; }
        }

        public GameplayStat_SO TrackedStatSO
        {
            get { return m_trackedStatSO; }
        }

        public int iPointsPerLevel
        {
            get { return m_iPointsPerLevel; }
        }

        public int iAssociatedCustomizationPieces
        {
            get { return m_iAssociatedCustomizationPieces; }
        }

        public string strGetName()
        {
            return m_strName;
        }

        public string strGetDescription()
        {
            return m_strDescription;
        }
    }
}
