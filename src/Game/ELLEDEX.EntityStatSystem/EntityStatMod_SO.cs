using UnityEngine;

namespace ELLEDEX.EntityStatSystem
{
    /// <summary>
    /// An upgrade of an entity's stats that a player can unlock; the shop shows it by its name, description and icon.
    /// </summary>
    public class EntityStatMod_SO : ScriptableObject
    {
        [SerializeField]
        private string m_strShopItemName = "";

        [SerializeField]
        private string m_strShopItemDescription = "";

        [SerializeField]
        private Sprite m_shopItemIcon = null;

        public string strGetShopItemName()
        {
            return m_strShopItemName;
        }

        public string strGetShopItemDescription()
        {
            return m_strShopItemDescription;
        }

        public Sprite GetShopItemIcon()
        {
            return m_shopItemIcon;
        }
    }
}
