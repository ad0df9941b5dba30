/*
 * Serializable holder of an item's display name, description and icon, exposed through getters
 * only. The texts start empty and the icon null until set in the inspector.
 */
using System;
using UnityEngine;

namespace ELLEDEX.GameConstants
{
    /// <summary>
    /// The name, description and icon an item is shown with.
    /// </summary>
    [Serializable]
    public class ItemDisplayData
    {
        [SerializeField]
        private string m_strName = string.Empty;

        [SerializeField]
        private string m_strDescription = string.Empty;

        [SerializeField]
        private Sprite m_icon = null;

        public string strName
        {
            get { return m_strName; }
        }

        public string strDescription
        {
            get { return m_strDescription; }
        }

        public Sprite Icon
        {
            get { return m_icon; }
        }
    }
}
