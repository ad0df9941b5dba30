/*
 * Fills one shop slot from a ShopItemEntry and works out its state for the surrounding shop UI.
 * SetItemEntry computes sold-out, locked, conditional-availability and purchasable flags, greys
 * the icon, and then routes either to the surprise-item path or to the normal visuals path. Those
 * paths set the icon, the display name and description, and the cost display, where the cost may
 * be a number with a resource sprite, free text or a status label. Callers then read the exposed
 * name, description, type and flags.
 */
namespace ELLEDEX.UI.Ingame.Shop
{
    using ELLEDEX.Loca;
    using ELLEDEX.GameConstants;
    using ELLEDEX.PlayerProgression;
    using ELLEDEX.Shop;
    using ELLEDEX.UI.Miscellaneous;
    using System.Collections.Generic;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;


    public class ShopUIItemSlot : MonoBehaviour
    {
        [SerializeField] CanvasGroup m_canvasGroup;
        [SerializeField] Image m_imgItemIcon;
        [SerializeField] ShopItemCostDisplay m_itemCostDisplay;
        [SerializeField] Selectable m_selectable;
        [SerializeField] TextMeshProUGUI m_txtAmountLimit;

        internal bool bLocked { get; private set; }
        internal bool bConditionallyUnavailable { get; private set; }
        internal bool bCanBePurchased { get; private set; }
        /// <summary>
        /// Holds when the slot's description needs an extra note: it is locked, its conditions are
        /// unmet, or it is an entry the player sells.
        /// </summary>
        internal bool bHasExtraDescription { get { return bConditionallyUnavailable || bLocked || m_bPlayerSellItem; } }

        bool m_bPlayerSellItem;
        internal bool bDisplayContainerWarning { get; private set; }
        internal string strItemDisplayName { get; private set; }
        internal string strItemType { get; private set; }
        internal string strItemDisplayDescription { get; private set; }

        internal Selectable Selectable { get { return m_selectable; } }
        internal ShopItemEntry ShopItem { get; private set; }

        /// <summary>
        /// Must be called before anything reads the display properties, which stay unset until the
        /// visuals branch has filled them.
        /// </summary>
        internal void SetItemEntry(ShopItemEntry _shopItemEntry, bool _bConditionsMet, ShopConstants _shopConstants, bool _bCanPurchase)
        {
            ShopItem = _shopItemEntry;
            bDisplayContainerWarning = bShouldDisplayContainerWarning(_shopItemEntry);
            bool bSoldOut = ShopItem.bIsSoldOut();
            bLocked = ShopItem.ShopItemData.m_bLocked;
            bool bSurpriseItem = ShopItem.bSurpriseItem;
            // A surprise item counts as revealed only when it uses a reveal condition and that
            // progression check passes; without a reveal condition it stays hidden.
            bool bSurpriseItemIsRevealed = bSurpriseItem && _shopItemEntry.bUseRevealCondition && _shopItemEntry.RevealSurpriseItemConditions.bCheckProgressionConditions();
            bConditionallyUnavailable = !_bConditionsMet;
            m_bPlayerSellItem = _shopItemEntry.bIsPlayerSellEntry;
            // Purchasable only if the caller allows it and the item is available, unlocked and not
            // sold out; e.g. an affordable but sold-out item is false.
            bCanBePurchased = _bCanPurchase && !bConditionallyUnavailable && !bLocked && !bSoldOut;

            if (_shopItemEntry.ShopItemData.bLimitAmount)
            {
                // Shows the remaining limited stock as "x" plus the count, e.g. "x3"; the label is
                // hidden for items without a limit.
                m_txtAmountLimit.text = string.Format("x{0}", ShopManager.Instance.iGetLimitedItemAmountLeft(_shopItemEntry.ShopItemData));
            }
            m_txtAmountLimit.gameObject.SetActive(_shopItemEntry.ShopItemData.bLimitAmount);

            // The icon is greyed when forced, sold out, locked, conditionally unavailable, or
            // unpurchasable unless the item is flagged as forced unpurchaseable, so that flag
            // keeps the icon white when purchase is blocked only by the caller.
            bool bGreyOutItemIcon = ShopItem.ShopItemData.bForceGreyOutIcon || bSoldOut || bLocked || ((!bCanBePurchased && !ShopItem.ShopItemData.bForceUnpurchaseable) || bConditionallyUnavailable);
            SetItemIconColor(_shopConstants, bGreyOutItemIcon);

            if (bSurpriseItem && !bSurpriseItemIsRevealed) //If the item is a surprise item and it has not yet been revealed
            {
                SetItemVisualsForUnrevealedSurpriseItem(_shopItemEntry, _shopConstants, bSoldOut, bSurpriseItem);
            }
            else //If the item is not a surprise item, or it is a revealed surprise item
            {
                SetItemVisuals(bSoldOut, bConditionallyUnavailable, _shopConstants);
            }
            strItemType = ShopItem.ShopItemData.strType;
        }

        private void SetItemIconColor(ShopConstants _shopConstants, bool _bGreyOut)
        {
            m_imgItemIcon.color = _bGreyOut ? _shopConstants.CantBePurchasedColor : Color.white;
        }

        /// <summary>
        /// Returns true as soon as any healing-potion or vehicle-fuel cost is marked as costing a
        /// container; other resource types never trigger the warning.
        /// </summary>
        private bool bShouldDisplayContainerWarning(ShopItemEntry _shopItemEntry)
        {
            List<ShopItemCost> liCosts = _shopItemEntry.ShopItemData.liItemCosts;
            for (int i = 0; i < liCosts.Count; ++i)
            {
                ShopItemCost cost = liCosts[i];
                if (cost.m_eResourceType == PlayerResources.ResourceType.HealingPotion || cost.m_eResourceType == PlayerResources.ResourceType.VehicleFuel)
                {
                    if (cost.m_bCostsContainer)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        
        /// <summary>
        /// Order sets priority: sold out beats locked, which beats unavailable, so a sold-out
        /// locked item still shows as sold out.
        /// </summary>
        private void SetItemVisuals(bool _bSoldOut, bool _bConditionallyUnavailable, ShopConstants _shopConstants)
        {
            if (_bSoldOut)
            {
                SetSoldOutItemVisuals(_shopConstants);
            }
            else if (bLocked)
            {
                SetLockedItemVisuals(_shopConstants);
            }
            else if (_bConditionallyUnavailable)
            {
                SetUnavailableItemVisuals(_shopConstants);
            }
            else
            {
                SetDefaultItemVisuals(_shopConstants);
            }
        }

        private void SetItemVisualsForUnrevealedSurpriseItem(ShopItemEntry _shopItemEntry, ShopConstants _shopConstants, bool bSoldOut, bool bSurpriseItem)
        {
            if (bSoldOut)
            {
                SetSoldOutItemVisuals(_shopConstants);
            }
            else if (bLocked)
            {
                SetLockedItemVisuals(_shopConstants);
            }
            else if (bSurpriseItem && bConditionallyUnavailable)
            {
                SetUnavailableSurpriseItemVisuals(_shopConstants, _shopItemEntry.SurpriseItemData);
            }
            else if (bSurpriseItem)
            {
                SetSurpriseItemVisuals(_shopConstants, _shopItemEntry.SurpriseItemData, bConditionallyUnavailable);
            }
            else if (bConditionallyUnavailable)
            {
                SetUnavailableItemVisuals(_shopConstants);
            }
            else
            {
                SetDefaultItemVisuals(_shopConstants);
            }
        }

        private void SetDefaultItemVisuals(ShopConstants _shopConstants)
        {
            m_imgItemIcon.sprite = ShopItem.ShopItemData.Icon;

            SetDefaultItemNameAndDescription();

            if (ShopItem.ShopItemData.bIsItemFree())
            {
                SetFreeItemCostData(m_itemCostDisplay, Color.white, _shopConstants);

            }
            else
            {
                // Only the first cost entry is displayed, and it shows red when the item cannot be
                // bought.
                SetItemCostData(m_itemCostDisplay, ShopItem.ShopItemData.liItemCosts[0], _shopConstants, bCanBePurchased ? Color.white : Color.red);
            }
        }

        private void SetLockedItemVisuals(ShopConstants _shopConstants)
        {
            m_imgItemIcon.sprite = _shopConstants.LockedItemIcon;
            strItemDisplayName = _shopConstants.strLockedItemName;
            strItemDisplayDescription = "???";
            SetItemCostData(m_itemCostDisplay, _shopConstants.strLockedItemCostText, Color.white);
        }

        private void SetSoldOutItemVisuals(ShopConstants _shopConstants)
        {
            m_imgItemIcon.sprite = ShopItem.ShopItemData.Icon;
            SetDefaultItemNameAndDescription();
            // Some items hide the sold-out label by switching the cost display off.
            if (ShopItem.ShopItemData.bHideSoldoutLabel)
            {
                m_itemCostDisplay.gameObject.SetActive(false);
            }
            else
            {
                SetItemCostData(m_itemCostDisplay, _shopConstants.strSoldoutItemCostText, Color.white);
            }
        }

        private void SetUnavailableItemVisuals(ShopConstants _shopConstants)
        {
            m_imgItemIcon.sprite = ShopItem.ShopItemData.Icon;
            SetDefaultItemNameAndDescription();
            m_itemCostDisplay.gameObject.SetActive(false);
        }

        private void SetUnavailableSurpriseItemVisuals(ShopConstants _shopConstants, ItemDisplayData _surpriseItemDisplayData = null)
        {
            // When the entry has no surprise display data, the shop's generic surprise icon, name
            // and description are used.
            m_imgItemIcon.sprite = _surpriseItemDisplayData != null ? _surpriseItemDisplayData.Icon : _shopConstants.SurpriseItemIcon;
            strItemDisplayName = _surpriseItemDisplayData != null ? _surpriseItemDisplayData.strName : _shopConstants.strSurpriseItemName;
            strItemDisplayDescription = _surpriseItemDisplayData != null ? _surpriseItemDisplayData.strDescription : _shopConstants.strSurpriseItemDescription;
            m_itemCostDisplay.gameObject.SetActive(false);
        }

        private void SetSurpriseItemVisuals(ShopConstants _shopConstants, ItemDisplayData _surpriseItemDisplayData = null, bool _bConditionallyUnavailable = false)
        {
            m_imgItemIcon.sprite = _surpriseItemDisplayData != null ? _surpriseItemDisplayData.Icon : _shopConstants.SurpriseItemIcon;
            strItemDisplayName = _surpriseItemDisplayData != null ? _surpriseItemDisplayData.strName : _shopConstants.strSurpriseItemName;
            strItemDisplayDescription = _surpriseItemDisplayData != null ? _surpriseItemDisplayData.strDescription : _shopConstants.strSurpriseItemDescription;
            if (ShopItem.ShopItemData.bIsItemFree())
            {
                SetFreeItemCostData(m_itemCostDisplay, bCanBePurchased ? Color.white : Color.red, _shopConstants);
            }
            else
            {
                SetItemCostData(m_itemCostDisplay, ShopItem.ShopItemData.liItemCosts[0], _shopConstants, bCanBePurchased ? Color.white : Color.red);
            }

            // This is the only path here that sets the canvas group alpha, forcing the slot fully
            // opaque.
            m_canvasGroup.alpha = 1.0f;
        }

        private void SetDefaultItemNameAndDescription()
        {
            strItemDisplayName = ShopItem.ShopItemData.strName;
            strItemDisplayDescription = ShopItem.ShopItemData.strItemDescription;
        }

        private void SetItemCostData(ShopItemCostDisplay _itemCostDisplay, ShopItemCost _shopItemCost, ShopConstants _shopConstants, Color _textColor)
        {
            int cost = Mathf.Abs(_shopItemCost.m_iAmount);
            // Potion and fuel costs use the icon-and-count overload with no text colour; every
            // other resource shows the amount as coloured text with a resource sprite. Negative
            // amounts are shown as positive.
            if (_shopItemCost.m_eResourceType == PlayerResources.ResourceType.HealingPotion || _shopItemCost.m_eResourceType == PlayerResources.ResourceType.VehicleFuel)
            {
                SetItemCostData(_itemCostDisplay, cost, _shopConstants.GetResourceSpriteByItemCost(_shopItemCost));
            }
            else
            {
                SetItemCostData(_itemCostDisplay, cost.ToString(), _textColor, _shopConstants.GetResourceSpriteByItemCost(_shopItemCost));
            }
        }

        private void SetItemCostData(ShopItemCostDisplay _itemCostDisplay, string _strCost, Color _textColor, Sprite _resourceIcon)
        {
            _itemCostDisplay.SetCost(_strCost, _textColor, _resourceIcon);
            _itemCostDisplay.gameObject.SetActive(true);
        }

        private void SetFreeItemCostData(ShopItemCostDisplay _itemCostDisplay, Color _textColor, ShopConstants _shopConstants)
        {
            CustomLocalizedString customLocalizedString = ShopItem.ShopItemData.OverrideFreeCostText;
            // The item's own free-cost text wins only when its override flag is set and the text
            // exists; otherwise the shop's default free label is used.
            string strCost = ShopItem.ShopItemData.bOverrideFreeItemCostText && customLocalizedString != null ? customLocalizedString.strGetLocalizedText() : _shopConstants.strFreeItemCostText;
            SetItemCostData(_itemCostDisplay, strCost, _textColor);
        }

        private void SetItemCostData(ShopItemCostDisplay _itemCostDisplay, string _strCost, Color _textColor)
        {
            _itemCostDisplay.SetCost(_strCost, _textColor);
            // An empty or null label hides the cost display altogether.
            _itemCostDisplay.gameObject.SetActive(!string.IsNullOrEmpty(_strCost));
        }

        private void SetItemCostData(ShopItemCostDisplay _itemCostDisplay, int _iCost, Sprite _resourceIcon)
        {
            _itemCostDisplay.SetCost(_resourceIcon, _iCost);
            _itemCostDisplay.gameObject.SetActive(true);
        }
    }
}
