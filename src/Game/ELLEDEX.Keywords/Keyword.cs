using ELLEDEX.Entities;
using UnityEngine;

namespace ELLEDEX.Keywords
{
    /// <summary>
    /// A named state an effect puts an entity in (burning, frozen, ...), shown by its icon.
    /// </summary>
    public class Keyword : ScriptableObject
    {
        [SerializeField]
        private string m_strName = "";
        [SerializeField]
        private Sprite m_icon = null;

        public string strName
        {
            get { return m_strName; }
        }

        public Sprite Icon
        {
            get { return m_icon; }
        }
    }

    /// <summary>
    /// A keyword as it was applied to an entity.
    /// </summary>
    public class KeywordApplicationData
    {
        public Keyword m_keyword;
    }

    /// <summary>
    /// A keyword was applied to m_entitySender (m_bApplied) or left it.
    /// </summary>
    public class EntityKeywordsChangedEvent : EntityEvent
    {
        public KeywordApplicationData m_applicationData;
        public bool m_bApplied;
    }
}
