/*
 * Holds one awards category as a ScriptableObject asset: a full and a short localized name plus
 * the sub-category assets under it, all set in the inspector and exposed read-only.
 */
using ELLEDEX.Loca;
using UnityEngine;

namespace ELLEDEX.Achievements
{
    /// <summary>
    /// A category of the awards app (a toggle of its own), with its sub-categories.
    /// </summary>
    public class AchievementCategory_SO : ScriptableObject
    {
        [SerializeField]
        private CustomLocalizedString m_categoryName = null;

        [SerializeField]
        private CustomLocalizedString m_shortCategoryName = null;

        /// <summary>
        /// Starts as an empty array, so a new category with no sub-categories gives callers an
        /// empty array to loop over instead of null.
        /// </summary>
        [SerializeField]
        private AchievementSubCategory_SO[] m_arSubCategories = new AchievementSubCategory_SO[0];

        public CustomLocalizedString CategoryName
        {
            get { return m_categoryName; }
        }

        public CustomLocalizedString ShortCategoryName
        {
            get { return m_shortCategoryName; }
        }

        public AchievementSubCategory_SO[] arSubCategories
        {
            get { return m_arSubCategories; }
        }
    }
}
