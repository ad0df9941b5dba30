using System;
using System.Collections.Generic;
using ELLEDEX.Entities;
using ELLEDEX.PlayerProgression.Conditions;
using UnityEngine;

namespace ELLEDEX.Shop
{
    /// <summary>
    /// A page of a shop's assortment with its items.
    /// </summary>
    [Serializable]
    public class ShopCategory
    {
        [SerializeField]
        private string m_strName = "";
        [SerializeField]
        private List<ShopItemEntry> m_liShopItems = new List<ShopItemEntry>();
        [SerializeField]
        private ProgressionMilestoneDataConditionList m_availabilityConditions = null;
        [SerializeField]
        private List<ShopPurchaseEvent> m_liOnAnyItemOfCategoryPurchasedEvent = new List<ShopPurchaseEvent>();

        public List<ShopItemEntry> liShopItems
        {
            get { return m_liShopItems; }
        }

        /// <summary>
        /// Happens when any item of the category is bought.
        /// </summary>
        public List<ShopPurchaseEvent> liOnAnyItemOfCategoryPurchasedEvent
        {
            get { return m_liOnAnyItemOfCategoryPurchasedEvent; }
        }

        public string strGetName()
        {
            return m_strName;
        }

        /// <summary>
        /// Whether the progression conditions of the category are met; a category without conditions is always shown.
        /// </summary>
        public bool bConditionsMet()
        {
            return m_availabilityConditions == null || m_availabilityConditions.bCheckProgressionConditions();
        }

        /// <summary>
        /// Prepares every item of the category for the entity that looks at it, and brings their prices up to date.
        /// </summary>
        public void OnCategoryOpened(Entity _entity)
        {
            foreach (ShopItemEntry shopItemEntry in m_liShopItems)
            {
                shopItemEntry.ShopItemData.IShopItem.OnShopOpened(shopItemEntry.ShopItemData, _entity);
                shopItemEntry.ShopItemData.UpdateMaxItemCosts();
            }
        }
    }
}
