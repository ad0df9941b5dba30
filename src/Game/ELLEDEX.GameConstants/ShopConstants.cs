/*
 * Keeps the texts, icons and colour the shop uses for locked, surprise, sold-out and free items,
 * and a table that maps each resource type to its price icon. The fixed values are serialized
 * fields with inline defaults and plain getters. GetResourceSpriteByItemCost is the one method
 * that computes: it searches that table by the cost's resource type.
 */
using System;
using ELLEDEX.PlayerProgression;
using ELLEDEX.Shop;
using UnityEngine;

namespace ELLEDEX.GameConstants
{
    /// <summary>
    /// How the shop shows items that are locked, sold out, free or a surprise, and the icon of each resource a price is paid in.
    /// </summary>
    public class ShopConstants : ScriptableObject
    {
        /// <summary>
        /// One row of the resource icon table: a resource type with no row gets no icon, and when
        /// two rows share a type the first one wins.
        /// </summary>
        [Serializable]
        public class ResourceSprite
        {
            public PlayerResources.ResourceType m_eResourceType;
            public Sprite m_sprite;
        }

        /// <summary>
        /// Starts empty rather than null, so Array.Find does not throw on an asset whose table was
        /// never filled.
        /// </summary>
        [SerializeField]
        private ResourceSprite[] m_arResourceSprites = new ResourceSprite[0];

        /// <summary>
        /// Mid grey by default: 0.5 in each colour channel and alpha 1.
        /// </summary>
        [SerializeField]
        private Color m_cantBePurchasedColor = new Color(0.5f, 0.5f, 0.5f);

        [SerializeField]
        private Sprite m_lockedItemIcon = null;
        [SerializeField]
        private string m_strLockedItemName = "Locked";
        [SerializeField]
        private string m_strLockedItemDescription = string.Empty;
        [SerializeField]
        private string m_strLockedItemCostText = "-";

        [SerializeField]
        private Sprite m_surpriseItemIcon = null;
        [SerializeField]
        private string m_strSurpriseItemName = "?";
        [SerializeField]
        private string m_strSurpriseItemDescription = string.Empty;

        [SerializeField]
        private string m_strSoldoutItemCostText = "Sold out";
        [SerializeField]
        private string m_strFreeItemCostText = "Free";

        public Color CantBePurchasedColor
        {
            get { return m_cantBePurchasedColor; }
        }

        public Sprite LockedItemIcon
        {
            get { return m_lockedItemIcon; }
        }

        public string strLockedItemName
        {
            get { return m_strLockedItemName; }
        }

        public string strLockedItemDescription
        {
            get { return m_strLockedItemDescription; }
        }

        public string strLockedItemCostText
        {
            get { return m_strLockedItemCostText; }
        }

        public Sprite SurpriseItemIcon
        {
            get { return m_surpriseItemIcon; }
        }

        public string strSurpriseItemName
        {
            get { return m_strSurpriseItemName; }
        }

        public string strSurpriseItemDescription
        {
            get { return m_strSurpriseItemDescription; }
        }

        public string strSoldoutItemCostText
        {
            get { return m_strSoldoutItemCostText; }
        }

        public string strFreeItemCostText
        {
            get { return m_strFreeItemCostText; }
        }

        /// <summary>
        /// The icon of the resource the price is paid in, or null if that resource has none.
        /// </summary>
        public Sprite GetResourceSpriteByItemCost(ShopItemCost _shopItemCost)
        {
            // Skips null rows and returns the first row whose type matches; for example, with rows
            // for two types and a cost in a third, Find gives null and the method returns null.
            ResourceSprite resourceSprite = Array.Find(m_arResourceSprites, _entry => _entry != null && _entry.m_eResourceType == _shopItemCost.m_eResourceType);
            return resourceSprite != null ? resourceSprite.m_sprite : null;
        }
    }
}
