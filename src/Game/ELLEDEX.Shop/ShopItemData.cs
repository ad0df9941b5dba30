using System;
using System.Collections.Generic;
using ELLEDEX.Loca;
using ELLEDEX.PlayerProgression.Conditions;
using UnityEngine;

namespace ELLEDEX.Shop
{
    /// <summary>
    /// An item as a shop offers it: the sold IShopItem, its costs, the conditions under which it is available and how
    /// the shop shows it.
    /// </summary>
    [Serializable]
    public class ShopItemData
    {
        /// <summary>
        /// The sold item; a ScriptableObject that implements IShopItem.
        /// </summary>
        [SerializeField]
        private ScriptableObject m_shopItem = null;
        [SerializeField]
        private List<ShopItemCost> m_liItemCosts = new List<ShopItemCost>();
        [SerializeField]
        private ProgressionMilestoneDataConditionList m_availabilityConditions = null;
        [SerializeField]
        private string m_strConditionDescription = "";
        [SerializeField]
        private List<ShopPurchaseEvent> m_liOnPurchaseEvents = new List<ShopPurchaseEvent>();
        [SerializeField]
        private bool m_bLimitAmount = false;
        [SerializeField]
        private int m_iLimitAmount = 1;
        [SerializeField]
        private bool m_bHideIfUnavailable = false;
        [SerializeField]
        private bool m_bHideIfSoldOut = false;
        [SerializeField]
        private bool m_bHideSoldoutLabel = false;
        [SerializeField]
        private bool m_bForceGreyOutIcon = false;
        [SerializeField]
        private bool m_bForceUnpurchaseable = false;
        [SerializeField]
        private bool m_bOverrideFreeItemCostText = false;
        [SerializeField]
        private CustomLocalizedString m_overrideFreeCostText = null;

        /// <summary>
        /// A locked item is shown as unknown and cannot be bought.
        /// </summary>
        public bool m_bLocked;

        [NonSerialized]
        public bool m_bPurchased;

        /// <summary>
        /// The object of the shop that offers the item.
        /// </summary>
        [NonSerialized]
        public GameObject m_goShopObject;

        [NonSerialized]
        private int m_iPurchasedAmount;

        public IShopItem IShopItem
        {
            get { return m_shopItem as IShopItem; }
        }

        public string strName
        {
            get { return IShopItem.strGetShopItemName(); }
        }

        public string strItemDescription
        {
            get { return IShopItem.strGetShopItemDescription(); }
        }

        public string strType
        {
            get { return IShopItem.strGetShopItemType(); }
        }

        public Sprite Icon
        {
            get { return IShopItem.GetShopItemIcon(); }
        }

        public List<ShopItemCost> liItemCosts
        {
            get { return m_liItemCosts; }
        }

        public List<ShopPurchaseEvent> liOnPurchaseEvents
        {
            get { return m_liOnPurchaseEvents; }
        }

        public bool bLimitAmount
        {
            get { return m_bLimitAmount; }
        }

        public int iLimitAmount
        {
            get { return m_iLimitAmount; }
        }

        public int iPurchasedAmount
        {
            get { return m_iPurchasedAmount; }
        }

        public bool bHideIfUnavailable
        {
            get { return m_bHideIfUnavailable; }
        }

        public bool bHideIfSoldOut
        {
            get { return m_bHideIfSoldOut; }
        }

        public bool bHideSoldoutLabel
        {
            get { return m_bHideSoldoutLabel; }
        }

        public bool bForceGreyOutIcon
        {
            get { return m_bForceGreyOutIcon; }
        }

        public bool bForceUnpurchaseable
        {
            get { return m_bForceUnpurchaseable; }
        }

        public bool bOverrideFreeItemCostText
        {
            get { return m_bOverrideFreeItemCostText; }
        }

        public CustomLocalizedString OverrideFreeCostText
        {
            get { return m_overrideFreeCostText; }
        }

        public bool bIsItemFree()
        {
            foreach (ShopItemCost cost in m_liItemCosts)
            {
                if (cost.m_iAmount != 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Brings the prices up to date: the base amount plus the increase for each purchase so far.
        /// </summary>
        public void UpdateMaxItemCosts()
        {
            foreach (ShopItemCost cost in m_liItemCosts)
            {
                cost.m_iAmount = cost.m_iBaseAmount + cost.m_iAmountIncreasePerPurchase * m_iPurchasedAmount;
            }
        }

        /// <summary>
        /// Whether the progression conditions of the item are met; an item without conditions is always available.
        /// </summary>
        public bool bConditionsMet()
        {
            return m_availabilityConditions == null || m_availabilityConditions.bCheckProgressionConditions();
        }

        /// <summary>
        /// What the player must do for the item to become available.
        /// </summary>
        public string strGetConditionDescription()
        {
            return m_strConditionDescription;
        }

        public void AddPurchase()
        {
            m_iPurchasedAmount++;
            UpdateMaxItemCosts();
        }
    }
}
