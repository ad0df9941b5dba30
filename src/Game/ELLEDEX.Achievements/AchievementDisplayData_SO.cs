using ELLEDEX.Loca;
using UnityEngine;

namespace ELLEDEX.Achievements
{
    /// <summary>
    /// What an award shows: its name, type, description and icon; loaded only while it is shown.
    /// </summary>
    public class AchievementDisplayData_SO : ScriptableObject
    {
        [SerializeField]
        private CustomLocalizedString m_name = null;

        [SerializeField]
        private CustomLocalizedString m_type = null;

        [SerializeField]
        private CustomLocalizedString m_description = null;

        [SerializeField]
        private Sprite m_icon = null;

        public CustomLocalizedString Name
        {
            get { return m_name; }
        }

        public CustomLocalizedString Type
        {
            get { return m_type; }
        }

        public CustomLocalizedString Description
        {
            get { return m_description; }
        }

        public Sprite Icon
        {
            get { return m_icon; }
        }
    }
}
