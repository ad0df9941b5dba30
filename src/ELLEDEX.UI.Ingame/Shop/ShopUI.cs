/*
 * Runs the in-game shop screen: ShopManager events open it, it builds category tabs and paged item
 * slots from the given assortment, and it turns a held submit input into a purchase. Opening runs
 * OnBeforeShopOpened first, then OnShopOpened, which loads the assortment before Show and pushes
 * the menu controller rule set. MenuBack undoes this, and the HUD blockers are lifted only when
 * ShopManager's close callback arrives. Items come from the active category, are filtered into
 * m_arValidShopItemEntries and are cut into pages as long as the slot array. Toggles and switch
 * inputs both end in SetActiveCategory or SetActiveItemPage, which reload the slots.
 */
using System;
using System.Collections.Generic;
using LB_Utility.Maths;
using LB_Utility.Singletons;
using ELLEDEX.Audio;
using ELLEDEX.Entities;
using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.GameConstants;
using ELLEDEX.GameState;
using ELLEDEX.InputUtils;
using ELLEDEX.Shop;
using ELLEDEX.UI.Core;
using ELLEDEX.UI.Core.CustomControls;
using ELLEDEX.UI.Ingame.Smartphone;
using ELLEDEX.UI.Ingame.SmartTooltips;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace ELLEDEX.UI.Ingame.Shop
{
    public class ShopUI : UIScreenBase
    {
        [SerializeField]
        private ShopConstants m_shopConstants = null;
        [SerializeField]
        private UIInputHintDataSO m_buyItemInputSO = null;
        [SerializeField]
        private UIInputHintDataSO m_sellItemInputSO = null;
        /// <summary>
        /// Hint captured when a buy hold starts; its hold duration is the target that
        /// m_fBuyInputTime is measured against.
        /// </summary>
        private UIInputHintDataSO m_activeHoldInputSO = null;
        [SerializeField]
        private TextMeshProUGUI m_txtShopTitle = null;
        [SerializeField]
        private ColoredTextToggle p_shopCategoryTab = null;
        [SerializeField]
        private ToggleGroup m_categoryPageToggleGroup = null;

        [SerializeField]
        private ShopUIItemSlot p_itemSlot = null;
        [SerializeField]
        private RectTransform m_rtCategoryLayout = null;
        [SerializeField]
        private RectTransform m_rtItemLayout = null;
        [SerializeField]
        private ShopUIItemSlot[] m_arShopItemSlots = null;
        [SerializeField]
        private RectTransform m_rtPageLayout = null;
        [SerializeField]
        private ToggleGroup m_itemPageToggleGroup = null;
        [SerializeField]
        private Toggle p_itemPageToggle = null;

        /// <summary>
        /// Created on first load and reused across shop openings; it only grows, and toggles beyond
        /// the current category count are hidden.
        /// </summary>
        private List<ColoredTextToggle> m_liCategoryToggles = null;
        /// <summary>
        /// Page toggles, grow-only like the category toggles; index i selects item page i.
        /// </summary>
        private List<Toggle> m_liPageToggles = new List<Toggle>();
        /// <summary>
        /// Categories that passed bCanShowShopCategory; m_iActiveCategory indexes this filtered
        /// list, not the assortment's list.
        /// </summary>
        private List<ShopCategory> m_liAvailableShopCategories = new List<ShopCategory>();
        private Entity m_invokingEntity = null;
        private ShopAssortment m_assortmentInstance = null;

        private int m_iActiveCategory = 0;
        private int m_iAvailableCategories = 0;
        private int m_iAvailableShopItemPages = 0;
        private int m_iActiveShopItemPage = 0;
        /// <summary>
        /// Visible entries of the active category in category order; page p shows entries p *
        /// slotCount up to (p + 1) * slotCount - 1.
        /// </summary>
        private ShopItemEntry[] m_arValidShopItemEntries = null;
        /// <summary>
        /// Slot under the pointer, or null; purchase input and the tooltip act on it.
        /// </summary>
        private ShopUIItemSlot m_selectedItemSlot = null;
        private bool m_bHandleBuyInput = false;
        private float m_fBuyInputTime = 0;

        /// <summary>
        /// Set true in OnShowInternal and false in OnHideInternal.
        /// </summary>
        public static bool s_bUIActive { get; private set; }

        protected override void Awake()
        {
            // Subscribed here and removed in OnDestroy with the same handlers, so a destroyed
            // screen receives no shop events.
            ShopManager.s_beforeShopOpenedEvent += OnBeforeShopOpened;
            ShopManager.s_shopOpenedEvent += OnShopOpened;
            ShopManager.s_requestShopCloseEvent += OnRequestShopClose;
            InitializeItemSlots();

            base.Awake();
        }

        private void OnRequestShopClose()
        {
            MenuBack();
        }

        protected override void OnDestroy()
        {
            ShopManager.s_beforeShopOpenedEvent -= OnBeforeShopOpened;
            ShopManager.s_shopOpenedEvent -= OnShopOpened;
            ShopManager.s_requestShopCloseEvent -= OnRequestShopClose;

            base.OnDestroy();
        }

        private void InitializeItemSlots()
        {
            for (int i = 0; i < m_arShopItemSlots.Length; i++)
            {
                // Copy of the loop variable, so each lambda keeps its own slot index instead of
                // sharing i.
                int index = i;
                m_arShopItemSlots[i].Selectable.OnPointerEntered += () => OnPointerEnteredItemSlot(index);
                m_arShopItemSlots[i].Selectable.OnPointerExited += OnPointerExitedItemSlot;
            }
        }

        private void OnBeforeShopOpened()
        {
            EntityPossessionManager.Instance.OnInteractiveUIOpened();
            // The same flag set and owner are passed to RemoveCanvasVisibilityBlocker in
            // OnClosedShop; the two calls must stay matched.
            IngameHUD.Instance.AddCanvasVisibilityBlocker(
                    IngameHUDCanvasFlags.PlayerHUD1 | IngameHUDCanvasFlags.PlayerHUD2 | IngameHUDCanvasFlags.MiniMap | IngameHUDCanvasFlags.Challenges | IngameHUDCanvasFlags.Interaction,
                    this);
        }

        protected override void OnShowInternal()
        {
            s_bUIActive = true;

            SmartphoneUI.bOnlyHandleDismissInfoPopupInput = true;
        }

        private void OnShopOpened(GameObject _goInvoker, GameObject _goInteractable, ShopAssortment _assortmentInstance)
        {
            // The invoking entity is kept for availability checks, purchase calls and event
            // activation until the next opening.
            m_invokingEntity = _goInvoker.GetComponent<Entity>();
            m_assortmentInstance = _assortmentInstance;
            // Uses the assortment's open sound when it has a clip, otherwise the shared shop-open
            // sound.
            UIAudio.PlayOneShot(m_assortmentInstance.OpenSfxOverride.m_audioClip != null ? m_assortmentInstance.OpenSfxOverride : IngameUIAudioConstants.SfxShopOpen);

            // Loads tabs and slots before Show so the screen is filled in when it becomes visible.
            LoadShopAssortment(m_assortmentInstance);

            Show();

            // Pushed here and popped in MenuBack; every opening must be paired with a close.
            EntityPossessionManager.Instance.PushControllerMapRuleSetAllPlayers(ControllerMapRuleSet.MenuShortcuts, false, true);
        }

        /// <summary>
        /// Also reached through OnRequestShopClose. It reads m_assortmentInstance, so it needs a
        /// shop to have been opened first.
        /// </summary>
        public override void MenuBack()
        {
            UIAudio.PlayOneShot(m_assortmentInstance.CloseSfxOverride.m_audioClip != null ? m_assortmentInstance.CloseSfxOverride : IngameUIAudioConstants.SfxShopClose);
            Hide();
            EntityPossessionManager.Instance.PopControllerMapRuleSetAllPlayers(ControllerMapRuleSet.MenuShortcuts);

            PlayerResourceUI.Instance.UpdateActiveResourcesByGameState(GameStateManager.eGameState);

            // HUD blockers and the possession manager are restored only in OnClosedShop, once
            // ShopManager invokes this callback.
            ShopManager.Instance.CloseShop(() => OnClosedShop());
        }

        protected override void OnHideInternal()
        {
            s_bUIActive = false;

            SmartphoneUI.bOnlyHandleDismissInfoPopupInput = false;
        }

        private void OnClosedShop()
        {
            IngameHUD.Instance.RemoveCanvasVisibilityBlocker(
                    IngameHUDCanvasFlags.PlayerHUD1 | IngameHUDCanvasFlags.PlayerHUD2 | IngameHUDCanvasFlags.MiniMap | IngameHUDCanvasFlags.Challenges | IngameHUDCanvasFlags.Interaction,
                    this);
            EntityPossessionManager.Instance.OnInteractiveUIClosed();
        }

        private void LoadShopAssortment(ShopAssortment _assortmentInstance)
        {
            PlayerResourceUI.Instance.SetResourcesActiveByFlag(true, GameStateManager.eGameState == GameStateManager.GameState.InMenu, true);

            m_txtShopTitle.text = _assortmentInstance.strGetTitle();

            LoadShopCategories(_assortmentInstance);

            // Resets to the first category each opening; the old index is kept so
            // TryUpdateActiveCategoryToggle can call the old tab when it is still in range. This
            // needs at least one available category, because SetActiveCategory indexes the
            // filtered list directly.
            int iCachedActiveCategory = m_iActiveCategory;
            SetActiveCategory(0);
            TryUpdateActiveCategoryToggle(iCachedActiveCategory);
        }

        private void LoadShopCategories(ShopAssortment _assortmentInstance)
        {
            m_liAvailableShopCategories.Clear();

            if (m_liCategoryToggles == null)
            {
                m_liCategoryToggles = new List<ColoredTextToggle>();
            }

            for (int i = 0; i < _assortmentInstance.liShopCategories.Count; i++)
            {
                ShopCategory shopCategory = _assortmentInstance.liShopCategories[i];
                if (bCanShowShopCategory(shopCategory))
                {
                    m_liAvailableShopCategories.Add(shopCategory);
                }
            }

            m_iAvailableCategories = m_liAvailableShopCategories.Count;

            // Visits every toggle and every category. Example: 5 toggles from an earlier shop and
            // 3 categories gives 0–2 relabeled and shown and 3–4 hidden; 2 toggles and 4
            // categories makes two new ones.
            int iMax = Mathf.Max(m_liCategoryToggles.Count, m_iAvailableCategories);
            for (int i = 0; i < iMax; i++)
            {
                bool bEnabled = i < m_iAvailableCategories;
                bool bExisted = m_liCategoryToggles.Count > i;

                ColoredTextToggle newToggle = bExisted ? m_liCategoryToggles[i] : Instantiate(p_shopCategoryTab, m_rtCategoryLayout);
                if (!bExisted)
                {
                    m_liCategoryToggles.Add(newToggle);

                    // Copy of i for the listener closure, so each tab reports its own index.
                    int iCategory = i;
                    newToggle.Toggle.onValueChanged.AddListener((_bValue) => OnCategoryToggleValueChanged(_bValue, iCategory));
                    newToggle.Toggle.group = m_categoryPageToggleGroup;
                    m_categoryPageToggleGroup.RegisterToggle(newToggle.Toggle);

                    // Only the first tab created starts on, without firing
                    // OnCategoryToggleValueChanged.
                    newToggle.SetIsOnWithoutNotify(i == 0);
                }

                if (bEnabled)
                {
                    // Hidden tabs keep their old text, since only enabled ones are relabeled.
                    newToggle.SetToggleText(m_liAvailableShopCategories[i].strGetName());
                }
                newToggle.gameObject.SetActive(bEnabled);
            }
        }

        private bool bCanShowShopCategory(ShopCategory _shopCategory)
        {
            return ShopManager.Instance.bCheckConditionalAvailabilityOfShopCategory(_shopCategory);
        }

        private bool bCanShowShopItem(ShopItemEntry _shopItemEntry)
        {
            // An item is hidden only when it is unavailable and flagged to hide; unavailable items
            // without the flag stay listed and are passed to the slot as not available.
            if (!ShopManager.Instance.bCheckConditionalAvailabilityOfShopItem(_shopItemEntry) && _shopItemEntry.ShopItemData.bHideIfUnavailable)
            {
                return false;
            }

            // Sold-out items are hidden only when their data asks for it.
            if (_shopItemEntry.ShopItemData.bHideIfSoldOut && _shopItemEntry.bIsSoldOut())
            {
                return false;
            }

            return true;
        }

        private void LoadShopItems()
        {
            for (int i = 0; i < m_arShopItemSlots.Length; i++)
            {
                ShopUIItemSlot shopSlot = m_arShopItemSlots[i];

                // Example with 6 slots on page 2: entries 12 to 17. With 14 valid entries, slots 0
                // and 1 are filled and slots 2 to 5 are hidden.
                int iEntryIndex = (m_iActiveShopItemPage * m_arShopItemSlots.Length) + i;
                bool bEnabled = m_arValidShopItemEntries.Length > iEntryIndex;

                if (bEnabled)
                {
                    ShopItemEntry shopItemEntry = m_arValidShopItemEntries[iEntryIndex];
                    // Runs on every page load for each shown entry, before the availability and
                    // purchase checks that follow read the item's state.
                    shopItemEntry.ShopItemData.IShopItem.OnShopOpened(shopItemEntry.ShopItemData, m_invokingEntity);
                    shopItemEntry.ShopItemData.UpdateMaxItemCosts();
                    bool bAvailable = ShopManager.Instance.bCheckConditionalAvailabilityOfShopItem(shopItemEntry);
                    shopSlot.SetItemEntry(shopItemEntry, bAvailable, m_shopConstants, ShopManager.Instance.bCanEntityPurchaseItem(m_invokingEntity, shopItemEntry.ShopItemData));

                    shopItemEntry.ShopItemData.m_goShopObject = m_assortmentInstance.m_goShopObject;
                }

                shopSlot.gameObject.SetActive(bEnabled);
            }
        }

        private void ChangeCategoryPage(int _iDirection)
        {
            // With zero or one category there is nothing to switch to.
            if (m_iAvailableCategories <= 1)
            {
                return;
            }

            // The old index is kept for TryUpdateActiveCategoryToggle, while MathHelper moves a
            // copy by the direction within m_iAvailableCategories.
            int iCachedActiveCategory = m_iActiveCategory;
            int iNewActiveCategory = m_iActiveCategory;
            MathHelper.ModifyZeroBasedIndex(ref iNewActiveCategory, _iDirection, m_iAvailableCategories);

            SetActiveCategory(iNewActiveCategory);
            TryUpdateActiveCategoryToggle(iCachedActiveCategory);

            UIManager.PlaySwitchPageSFX();
        }

        private void OnCategoryToggleValueChanged(bool _bValue, int _iIndex)
        {
            // Tabs in the group also report turning off; only the newly selected one is acted on.
            if (_bValue)
            {
                SetActiveCategory(_iIndex);

                UIManager.PlaySwitchPageSFX();
            }
        }

        private void SetActiveCategory(int _iIndex)
        {
            m_iActiveCategory = _iIndex;

            // Notifies the category before CacheValidShopItemEntries runs, which must come before
            // SetActiveItemPage because LoadShopItems reads the array and page count it produces.
            m_liAvailableShopCategories[m_iActiveCategory].OnCategoryOpened(m_invokingEntity);

            CacheValidShopItemEntries();
            SetActiveItemPage(0);
            TryUpdateActivePageToggle();
        }

        private void TryUpdateActiveCategoryToggle(int _iLastActive)
        {
            // Marks the new tab on without notifying, so SetActiveCategory is not run a second
            // time.
            m_liCategoryToggles[m_iActiveCategory].SetIsOnWithoutNotify(true);
            if (_iLastActive >= 0 && _iLastActive < m_liCategoryToggles.Count)
            {
                m_liCategoryToggles[_iLastActive].InvokeToggleValueChanged();
            }
        }

        private void CacheValidShopItemEntries()
        {
            // bCanShowShopItem is applied to each item; the result keeps category order.
            m_arValidShopItemEntries = m_liAvailableShopCategories[m_iActiveCategory].liShopItems.Where(e => bCanShowShopItem(e)).ToArray();

            UpdateCategoryItemPageAmount();
        }

        private void UpdateCategoryItemPageAmount()
        {
            // Example: 14 entries and 6 slots give ceil(2.33) = 3 pages; 0 entries give 0 pages.
            m_iAvailableShopItemPages = Mathf.CeilToInt((float)m_arValidShopItemEntries.Length / (float)m_arShopItemSlots.Length);

            UpdateItemPageToggles();
        }

        private void UpdateItemPageToggles()
        {
            int iMax = Mathf.Max(m_iAvailableShopItemPages, m_liPageToggles.Count);
            for (int i = 0; i < iMax; i++)
            {
                Toggle toggle;

                if (i >= m_liPageToggles.Count)
                {
                    int iIndex = i;
                    toggle = Instantiate(p_itemPageToggle, m_itemPageToggleGroup.transform);
                    toggle.group = m_itemPageToggleGroup;
                    // Only the first page toggle ever created starts on.
                    if (m_liPageToggles.Count == 0)
                    {
                        toggle.SetIsOnWithoutNotify(true);
                    }
                    // Copy of the page index for the closure; the toggle selects that page.
                    toggle.onValueChanged.AddListener((_bValue) => OnPageToggleValueChanged(iIndex, _bValue));
                    m_liPageToggles.Add(toggle);
                    m_itemPageToggleGroup.RegisterToggle(toggle);
                }
                else
                {
                    toggle = m_liPageToggles[i];
                }

                bool bEnabled = i < m_iAvailableShopItemPages;

                toggle.gameObject.SetActive(bEnabled);
            }

            // The whole page toggle row is hidden unless there are at least two pages.
            m_itemPageToggleGroup.gameObject.SetActive(m_iAvailableShopItemPages > 1);
        }

        private void TryUpdateActivePageToggle()
        {
            // Only done when the toggle row is visible; with more than one page the active index
            // has a toggle.
            if (m_iAvailableShopItemPages > 1 && !m_liPageToggles[m_iActiveShopItemPage].isOn)
            {
                m_liPageToggles[m_iActiveShopItemPage].SetIsOnWithoutNotify(true);
            }
        }

        private void ChangeItemPage(int _iDirection)
        {
            int iNewActivePage = m_iActiveShopItemPage;
            MathHelper.ModifyZeroBasedIndex(ref iNewActivePage, _iDirection, m_iAvailableShopItemPages);

            SetActiveItemPage(iNewActivePage);
            TryUpdateActivePageToggle();

            UIManager.PlaySwitchPageSFX();
        }

        private void SetActiveItemPage(int _iPage)
        {
            m_iActiveShopItemPage = _iPage;
            LoadShopItems();

            // The selected slot may now show another entry, so its tooltip is rebuilt.
            if (m_selectedItemSlot != null)
            {
                ShowTooltipForSelectedItemSlot();
            }
        }

        private void OnPageToggleValueChanged(int _iIndex, bool _bValue)
        {
            if (_bValue)
            {
                // The sound plays before the page loads; keyboard paging in ChangeItemPage plays
                // it afterwards.
                UIManager.PlaySwitchPageSFX();
                SetActiveItemPage(_iIndex);
            }
        }

        private void OnPointerEnteredItemSlot(int _iIndex)
        {
            m_selectedItemSlot = m_arShopItemSlots[_iIndex];
            // Moving to another slot cancels any hold in progress.
            StopHandleBuyInput();

            if (m_selectedItemSlot != null && m_selectedItemSlot.ShopItem != null)
            {
                ShowTooltipForSelectedItemSlot();
            }
        }

        private void ShowTooltipForSelectedItemSlot()
        {
            // One input hint is shown, chosen by GetInputHintData for the slot's entry.
            SmartTooltipUI.Instance.Show(m_selectedItemSlot.ShopItem,
                m_selectedItemSlot.strItemDisplayName,
                m_selectedItemSlot.strItemDisplayDescription,
                m_selectedItemSlot.bCanBePurchased,
                m_selectedItemSlot.bHasExtraDescription,
                m_shopConstants,
                m_selectedItemSlot.bDisplayContainerWarning,
                m_selectedItemSlot.strItemType,
                m_selectedItemSlot.ShopItem.ShopItemData.IShopItem.strInfoText(),
                new UIInputHintDataSO[] { GetInputHintData(m_selectedItemSlot.ShopItem) });
        }

        private UIInputHintDataSO GetInputHintData(ShopItemEntry _shopItemEntry)
        {
            // Priority: null entry gives null, a player sell entry gives the sell hint, then the
            // entry's own buy override, and otherwise the default buy hint.
            if (_shopItemEntry is null)
            {
                return null;
            }

            if (_shopItemEntry.bIsPlayerSellEntry)
            {
                return m_sellItemInputSO;
            }

            if (_shopItemEntry.OverrideBuyInputSO != null)
            {
                return _shopItemEntry.OverrideBuyInputSO;
            }

            return m_buyItemInputSO;
        }

        private void OnPointerExitedItemSlot()
        {
            StopHandleBuyInput();
            // Clearing the selection stops submit from starting a purchase until the pointer
            // enters a slot again.
            m_selectedItemSlot = null;

            SmartTooltipUI.Instance.Hide();
        }

        public override bool bHandleUiInput(Rewired.Player _reUiPlayer)
        {
            // A press starts or restarts the hold, but only over a slot that can be purchased; the
            // hint chosen here fixes the required hold time.
            if (UIManager.Instance.bSubmitInputDown() && m_selectedItemSlot != null && m_selectedItemSlot.bCanBePurchased)
            {
                m_bHandleBuyInput = true;
                m_fBuyInputTime = 0f;
                m_activeHoldInputSO = GetInputHintData(m_selectedItemSlot.ShopItem);
                UIManager.StartButtonHoldSFX();
            }

            if (m_bHandleBuyInput)
            {
                if (UIManager.Instance.bButtonHeld(UIManager.Instance.iUISubmitAction))
                {
                    // Accumulates real frame time; a 1-second hold at 60 frames per second
                    // finishes after about 60 held frames.
                    m_fBuyInputTime += Time.deltaTime;

                    var fChargeTime = m_activeHoldInputSO.fGetHoldInputDuration();

                    // Progress runs from 0 toward 1 and can pass 1 on the finishing frame.
                    SmartTooltipUI.Instance.SetInputHintHoldProgress(m_fBuyInputTime / fChargeTime);

                    if (m_fBuyInputTime >= fChargeTime)
                    {
                        // The item completes the purchase and is given OnPurchasedItem as its
                        // callback; the hold ends right after the call.
                        m_selectedItemSlot.ShopItem.ShopItemData.IShopItem.OnPurchase(m_selectedItemSlot.ShopItem.ShopItemData, m_liAvailableShopCategories[m_iActiveCategory], m_invokingEntity, OnPurchasedItem);

                        StopHandleBuyInput();
                    }
                }
                else
                {
                    StopHandleBuyInput();
                }

                // While a hold is active every call is consumed, so switch inputs cannot change
                // category or page mid-purchase.
                return true;
            }

            // Category switching is checked before item paging, and at most one action runs per
            // call.
            if (m_iAvailableCategories > 1)
            {
                if (UIManager.Instance.bUiSwitchLeftPrimaryInputDown())
                {
                    ChangeCategoryPage(-1);
                    return true;
                }
                else if (UIManager.Instance.bUiSwitchRightPrimaryInputDown())
                {
                    ChangeCategoryPage(1);
                    return true;
                }
            }

            if (m_iAvailableShopItemPages > 1)
            {
                if (UIManager.Instance.bUiSwitchLeftSecondaryInputDown())
                {
                    ChangeItemPage(-1);
                    return true;
                }
                else if (UIManager.Instance.bUiSwitchRightSecondaryInputDown())
                {
                    ChangeItemPage(1);
                    return true;
                }
            }

            return base.bHandleUiInput(_reUiPlayer);
        }

        private void StopHandleBuyInput()
        {
            // Without an active hold this does nothing, so the tooltip progress is not reset and
            // the hold sound is not stopped again.
            if (!m_bHandleBuyInput)
            {
                return;
            }

            m_bHandleBuyInput = false;
            SmartTooltipUI.Instance.SetInputHintHoldProgress(0f);
            UIManager.StopButtonHoldSFX();
        }

        private void InvokeOnAnyItemOfCategoryPurchasedEvents()
        {
            // A category with no event list is skipped.
            if (m_liAvailableShopCategories[m_iActiveCategory].liOnAnyItemOfCategoryPurchasedEvent == null)
            {
                return;
            }

            try
            {
                var liEvents = m_liAvailableShopCategories[m_iActiveCategory].liOnAnyItemOfCategoryPurchasedEvent;
                foreach (var triggerEvent in liEvents)
                {
                    triggerEvent.OnActivation(m_invokingEntity.gameObject, null);
                }
            }
            catch (Exception e)
            {
                // The exception is logged and rethrown, so OnPurchasedItem stops before notifying
                // ShopManager or running its refresh.
                Debug.LogException(e);
                throw;
            }
        }

        private void OnPurchasedItem()
        {
            InvokeOnAnyItemOfCategoryPurchasedEvents();

            // The purchased item is read from m_selectedItemSlot when this callback runs.
            ShopManager.Instance.OnItemPurchased(m_invokingEntity, m_selectedItemSlot.ShopItem.ShopItemData);
            // Marked purchased after ShopManager has been told.
            m_selectedItemSlot.ShopItem.ShopItemData.m_bPurchased = true;

            // The buy sound plays before the item's own purchase events.
            UIAudio.PlayOneShot(IngameUIAudioConstants.SfxShopBuyItem);

            try
            {
                if (m_selectedItemSlot.ShopItem.ShopItemData.liOnPurchaseEvents != null)
                {
                    for (int i = 0; i < m_selectedItemSlot.ShopItem.ShopItemData.liOnPurchaseEvents.Count; i++)
                    {
                        m_selectedItemSlot.ShopItem.ShopItemData.liOnPurchaseEvents[i].OnActivation(m_invokingEntity.gameObject, null);
                    }
                }
            }
            catch (Exception e)
            {
                // Failures in item purchase events are logged but not rethrown, unlike category
                // events.
                Debug.LogException(e);
            }
            finally
            {
                // Refresh displays
                m_liAvailableShopCategories[m_iActiveCategory].OnCategoryOpened(m_invokingEntity);
                // The refresh runs even when an item event throws, rebuilding the filtered list
                // because sold-out items may now be hidden.
                CacheValidShopItemEntries();
                // Keeps the current page when it still exists. Example: on page index 2 of 3, if
                // 12 entries remain with 6 slots there are 2 pages, so the page clamps to 1; with
                // 0 pages, Max(0, -1) gives 0.
                SetActiveItemPage(Mathf.Clamp(m_iActiveShopItemPage, 0, Mathf.Max(0, m_iAvailableShopItemPages - 1)));
            }
        }
    }
}
