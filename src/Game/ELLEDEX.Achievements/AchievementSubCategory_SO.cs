using ELLEDEX.Loca;
using LB_Utility.Unity.ScriptableObjectVariables;
using UnityEngine;

namespace ELLEDEX.Achievements
{
    /// <summary>
    /// A sub-category of awards, with the colours of its major (platform) and minor awards' titles.
    /// </summary>
    public class AchievementSubCategory_SO : ScriptableObject
    {
        [SerializeField]
        private CustomLocalizedString m_name = null;

        [SerializeField]
        private ColorReference m_majorAchievementTitleBackgroundColor = new ColorReference();

        [SerializeField]
        private ColorReference m_minorAchievementTitleBackgroundColor = new ColorReference();

        /// <summary>
        /// Null entries count as locked, but they still count toward Length in fGetAwardProgress.
        /// </summary>
        [SerializeField]
        private Achievement_SO[] m_arAchievements = new Achievement_SO[0];

        public CustomLocalizedString Name
        {
            get { return m_name; }
        }

        public ColorReference MajorAchievementTitleBackgroundColor
        {
            get { return m_majorAchievementTitleBackgroundColor; }
        }

        public ColorReference MinorAchievementTitleBackgroundColor
        {
            get { return m_minorAchievementTitleBackgroundColor; }
        }

        public Achievement_SO[] arAchievements
        {
            get { return m_arAchievements; }
        }

        /// <summary>
        /// How many of its awards are unlocked.
        /// </summary>
        public void GetAwardProgressInfo(out int o_iUnlockedAchievements)
        {
            o_iUnlockedAchievements = 0;
            foreach (Achievement_SO achievementSO in m_arAchievements)
            {
                if (achievementSO != null && achievementSO.bIsUnlocked())
                {
                    o_iUnlockedAchievements++;
                }
            }
        }

        /// <summary>
        /// The share of its awards that are unlocked (1 when it has none).
        /// </summary>
        public float fGetAwardProgress()
        {
            // An empty sub-category counts as complete instead of dividing by zero.
            if (m_arAchievements.Length == 0)
            {
                return 1.0f;
            }
            GetAwardProgressInfo(out int iUnlockedAchievements);
            // The float cast avoids integer division: 3 of 4 unlocked gives 0.75, not 0.
            return (float)iUnlockedAchievements / m_arAchievements.Length;
        }
    }
}
