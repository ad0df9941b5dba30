/*
 * Holds, as an asset, the icon and three localized texts that the UI shows for one thing; the
 * fields are set in the inspector and read through getter-only properties.
 */
using ELLEDEX.Loca;
using UnityEngine;

namespace LB_Utility.Unity
{
    /// <summary>
    /// What the UI shows for a thing: its icon, name, a short sub description and the description.
    /// </summary>
    [CreateAssetMenu]
    public class UIDisplayDataContainer_SO : ScriptableObject
    {
        [SerializeField]
        private Sprite m_icon = null;

        /// <summary>
        /// Each text starts as its own new instance, so the three fields never share one object.
        /// </summary>
        [SerializeField]
        private CustomLocalizedString m_name = new CustomLocalizedString();

        [SerializeField]
        private CustomLocalizedString m_subDescription = new CustomLocalizedString();

        [SerializeField]
        private CustomLocalizedString m_description = new CustomLocalizedString();

        /// <summary>
        /// Null until an icon is assigned in the inspector.
        /// </summary>
        public Sprite Icon
        {
            get { return m_icon; }
        }

        public CustomLocalizedString Name
        {
            get { return m_name; }
        }

        public CustomLocalizedString SubDescription
        {
            get { return m_subDescription; }
        }

        public CustomLocalizedString Description
        {
            get { return m_description; }
        }
    }
}
