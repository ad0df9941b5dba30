using System;
using ELLEDEX.Entities;
using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.EntityAbilities;
using ELLEDEX.Shop;
using UnityEngine;

namespace ELLEDEX.Consumables
{
    /// <summary>
    /// An item a player holds in the consumable slot and uses once; shops sell it.
    /// </summary>
    public class Consumable : ScriptableObject, IAbilityGetter, IShopItem
    {
        [SerializeField]
        private string m_strGuid = "";
        [SerializeField]
        private string m_strName = "";
        [SerializeField]
        private string m_strDescription = "";
        [SerializeField]
        private string m_strSubDescription = "";
        [SerializeField]
        private string m_strShopInfoText = "";
        [SerializeField]
        private Sprite m_icon = null;
        [SerializeField]
        private Sprite m_unusableConsumableIcon = null;
        [SerializeField]
        private bool m_bUsable = true;
        [SerializeField]
        private Color m_shopItemTooltipColor = Color.white;

        public string strGuid
        {
            get { return m_strGuid; }
        }

        public AbilityType eAbilityType
        {
            get { return AbilityType.Consumable; }
        }

        /// <summary>
        /// Whether the consumable can be used where the player is; if not, the UI shows UnusableConsumableIcon.
        /// </summary>
        public bool bUsable
        {
            get { return m_bUsable; }
        }

        public bool bIsAbilityUsable
        {
            get { return m_bUsable; }
        }

        /// <summary>
        /// The consumable can (or can no longer) be used where its holder is.
        /// </summary>
        public void SetUsable(bool _bUsable)
        {
            m_bUsable = _bUsable;
        }

        public Sprite UnusableConsumableIcon
        {
            get { return m_unusableConsumableIcon; }
        }

        public string strGetName()
        {
            return m_strName;
        }

        public string strGetDescription()
        {
            return m_strDescription;
        }

        /// <summary>
        /// The kind of consumable (e.g. "Potion"), shown under its name.
        /// </summary>
        public string strGetSubDescription()
        {
            return m_strSubDescription;
        }

        public Sprite GetIcon()
        {
            return m_icon;
        }

        /// <summary>
        /// The ability that using the consumable casts: a consumable is one ability, itself.
        /// </summary>
        public IAbilityGetter GetAbilityBase(int _iIndex)
        {
            return this;
        }

        #region IShopItem

        public string strGetShopItemName()
        {
            return m_strName;
        }

        public string strGetShopItemDescription()
        {
            return m_strDescription;
        }

        public string strGetShopItemType()
        {
            return m_strSubDescription;
        }

        public Sprite GetShopItemIcon()
        {
            return m_icon;
        }

        public Color GetShopItemTooltipColor()
        {
            return m_shopItemTooltipColor;
        }

        public string strInfoText()
        {
            return m_strShopInfoText;
        }

        /// <summary>
        /// A consumable needs nothing prepared for the entity that opened the shop.
        /// </summary>
        public void OnShopOpened(ShopItemData _shopItemData, Entity _entity)
        {
        }

        /// <summary>
        /// The player that controls the buying entity now holds this consumable.
        /// </summary>
        public void OnPurchase(ShopItemData _shopItemData, ShopCategory _shopCategory, Entity _entity, Action _onPurchased)
        {
            EntityPossessionManager.Instance.GetPlayerController(_entity.iPlayerId).SetConsumable(this);
            _onPurchased();
        }

        #endregion
    }
}
