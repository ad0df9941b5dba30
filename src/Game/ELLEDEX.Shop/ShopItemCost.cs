using System;
using ELLEDEX.PlayerProgression;

namespace ELLEDEX.Shop
{
    /// <summary>
    /// One price of a shop item: an amount of a resource, which may rise with each purchase.
    /// </summary>
    [Serializable]
    public class ShopItemCost
    {
        public PlayerResources.ResourceType m_eResourceType;
        public int m_iBaseAmount;
        public int m_iAmountIncreasePerPurchase;

        /// <summary>
        /// Whether the price takes whole containers of the resource (healing potion, vehicle fuel).
        /// </summary>
        public bool m_bCostsContainer;

        /// <summary>
        /// The current price, set by ShopItemData.UpdateMaxItemCosts.
        /// </summary>
        [NonSerialized]
        public int m_iAmount;
    }
}
