using System;
using ELLEDEX.Entities;
using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.GameState;
using ELLEDEX.PlayerProgression;
using LB_Utility.Singletons;
using UnityEngine;

namespace ELLEDEX.Shop
{
    /// <summary>
    /// Opens and closes shops, tells whether items and categories are available and whether an entity can pay for an
    /// item, and takes the price when it is bought.
    /// </summary>
    public class ShopManager : MonoBehaviourSingleton<ShopManager>
    {
        public delegate void ShopOpenedEvent(GameObject _goInvoker, GameObject _goInteractable, ShopAssortment _assortmentInstance);
        public delegate void ShopClosedEvent(GameObject _goInvoker, ShopAssortment _assortmentInstance);

        public static event Action s_beforeShopOpenedEvent;
        public static event ShopOpenedEvent s_shopOpenedEvent;
        public static event Action s_requestShopCloseEvent;
        public static event ShopClosedEvent s_shopClosedEvent;

        private GameObject m_goInvoker = null;
        private ShopAssortment m_openAssortment = null;
        private GameStateManager.GameState m_eGameStateBeforeShop;

        private void Awake()
        {
            CreateInstance();
        }

        /// <summary>
        /// The entity of _goInvoker opens the shop _goInteractable with its assortment; the game is in the Shop state
        /// until the shop is closed.
        /// </summary>
        public void OpenShop(GameObject _goInvoker, GameObject _goInteractable, ShopAssortment _assortment)
        {
            s_beforeShopOpenedEvent?.Invoke();

            m_goInvoker = _goInvoker;
            m_openAssortment = _assortment;
            m_openAssortment.m_goShopObject = _goInteractable;
            m_eGameStateBeforeShop = GameStateManager.eGameState;
            GameStateManager.SetGameState(GameStateManager.GameState.Shop);

            s_shopOpenedEvent?.Invoke(_goInvoker, _goInteractable, _assortment);
        }

        /// <summary>
        /// Asks the open shop's UI to close it (e.g. when the player is attacked).
        /// </summary>
        public void RequestShopClose()
        {
            s_requestShopCloseEvent?.Invoke();
        }

        public void CloseShop(Action _onShopClosed)
        {
            GameObject goInvoker = m_goInvoker;
            ShopAssortment closedAssortment = m_openAssortment;
            m_goInvoker = null;
            m_openAssortment = null;
            GameStateManager.SetGameState(m_eGameStateBeforeShop);

            s_shopClosedEvent?.Invoke(goInvoker, closedAssortment);
            _onShopClosed?.Invoke();
        }

        public bool bCheckConditionalAvailabilityOfShopCategory(ShopCategory _shopCategory)
        {
            return _shopCategory.bConditionsMet();
        }

        public bool bCheckConditionalAvailabilityOfShopItem(ShopItemEntry _shopItemEntry)
        {
            return _shopItemEntry.ShopItemData.bConditionsMet();
        }

        public int iGetLimitedItemAmountLeft(ShopItemData _shopItemData)
        {
            return Mathf.Max(0, _shopItemData.iLimitAmount - _shopItemData.iPurchasedAmount);
        }

        /// <summary>
        /// Whether the entity's player has enough of every resource the item costs.
        /// </summary>
        public bool bCanEntityPurchaseItem(Entity _entity, ShopItemData _shopItemData)
        {
            PlayerResources playerResources = EntityPossessionManager.Instance.GetPlayerController(_entity.iPlayerId).PlayerResources;
            foreach (ShopItemCost cost in _shopItemData.liItemCosts)
            {
                if (playerResources.iGetResource(cost.m_eResourceType) < cost.m_iAmount)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The buyer's player pays the item's price; the purchase counts for the item's limit and price.
        /// </summary>
        public void OnItemPurchased(Entity _entity, ShopItemData _shopItemData)
        {
            PlayerResources playerResources = EntityPossessionManager.Instance.GetPlayerController(_entity.iPlayerId).PlayerResources;
            foreach (ShopItemCost cost in _shopItemData.liItemCosts)
            {
                playerResources.ModifyResource(cost.m_eResourceType, -cost.m_iAmount);
            }
            _shopItemData.AddPurchase();
        }
    }
}
