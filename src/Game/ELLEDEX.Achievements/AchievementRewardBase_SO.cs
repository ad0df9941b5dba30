using ELLEDEX.Loca;
using UnityEngine;

namespace ELLEDEX.Achievements
{
    /// <summary>
    /// The reward of an award, which the player collects in the awards app once the award is unlocked.
    /// </summary>
    public abstract class AchievementRewardBase_SO : ScriptableObject
    {
        [SerializeField]
        private CustomLocalizedString m_name = null;

        [SerializeField]
        private Sprite m_icon = null;

        [SerializeField]
        private Color m_tooltipColor = Color.white;

        [SerializeField, Tooltip("If true, the app closes when the reward is collected.")]
        private bool m_bCloseAppOnCollect = false;

        public Sprite Icon
        {
            get { return m_icon; }
        }

        public Color TooltipColor
        {
            get { return m_tooltipColor; }
        }

        public bool bCloseAppOnCollect
        {
            get { return m_bCloseAppOnCollect; }
        }

        public string strGetName()
        {
            return m_name.strGetLocalizedText();
        }

        /// <summary>
        /// Gives the player the reward.
        /// </summary>
        public abstract void UnlockReward();
    }
}
