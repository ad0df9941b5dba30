using UnityEngine;

namespace ELLEDEX.EntityAbilities
{
    /// <summary>
    /// A spell an entity can learn and cast; its data stands in its serialized fields.
    /// </summary>
    public class SpellAbility : ScriptableObject, IAbilityGetter
    {
        [SerializeField]
        private string m_strGuid = "";
        [SerializeField]
        private AbilityType m_eAbilityType = AbilityType.ActionSpell;
        [SerializeField]
        private string m_strName = "";
        [SerializeField]
        private string m_strDescription = "";
        [SerializeField]
        private Sprite m_icon = null;

        public string strGuid
        {
            get { return m_strGuid; }
        }

        public AbilityType eAbilityType
        {
            get { return m_eAbilityType; }
        }

        public string strGetName()
        {
            return m_strName;
        }

        public string strGetDescription()
        {
            return m_strDescription;
        }

        public Sprite GetIcon()
        {
            return m_icon;
        }
    }
}
