using System;
using ELLEDEX.Entities;
using UnityEngine;

namespace ELLEDEX.Shop
{
    /// <summary>
    /// Something a shop sells: what it shows of itself and what happens when it is bought.
    /// </summary>
    public interface IShopItem
    {
        string strGetShopItemName();

        string strGetShopItemDescription();

        string strGetShopItemType();

        Sprite GetShopItemIcon();

        Color GetShopItemTooltipColor();

        /// <summary>
        /// Extra information shown in the tooltip; empty for none.
        /// </summary>
        string strInfoText();

        /// <summary>
        /// Called for each shown item when a shop opens for the entity.
        /// </summary>
        void OnShopOpened(ShopItemData _shopItemData, Entity _entity);

        /// <summary>
        /// Hands the item to the buying entity, then calls _onPurchased.
        /// </summary>
        void OnPurchase(ShopItemData _shopItemData, ShopCategory _shopCategory, Entity _entity, Action _onPurchased);
    }
}
