using System;
using ELLEDEX.GameConstants;
using ELLEDEX.InputUtils;
using ELLEDEX.PlayerProgression.Conditions;
using UnityEngine;

namespace ELLEDEX.Shop
{
    /// <summary>
    /// A slot of a shop category: the offered item, and whether it is a surprise that is shown hidden until revealed.
    /// </summary>
    [Serializable]
    public class ShopItemEntry
    {
        [SerializeField]
        private ShopItemData m_shopItemData = new ShopItemData();
        [SerializeField]
        private bool m_bIsPlayerSellEntry = false;
        [SerializeField]
        private bool m_bSurpriseItem = false;
        [SerializeField]
        private bool m_bUseRevealCondition = false;
        [SerializeField]
        private ProgressionMilestoneDataConditionList m_revealSurpriseItemConditions = null;
        [SerializeField]
        private ItemDisplayData m_surpriseItemData = null;
        [SerializeField]
        private UIInputHintDataSO m_overrideBuyInputSO = null;

        public ShopItemData ShopItemData
        {
            get { return m_shopItemData; }
        }

        /// <summary>
        /// Whether the player sells to the shop here instead of buying.
        /// </summary>
        public bool bIsPlayerSellEntry
        {
            get { return m_bIsPlayerSellEntry; }
        }

        public bool bSurpriseItem
        {
            get { return m_bSurpriseItem; }
        }

        public bool bUseRevealCondition
        {
            get { return m_bUseRevealCondition; }
        }

        public ProgressionMilestoneDataConditionList RevealSurpriseItemConditions
        {
            get { return m_revealSurpriseItemConditions; }
        }

        /// <summary>
        /// How an unrevealed surprise item is shown; null for the shop's default.
        /// </summary>
        public ItemDisplayData SurpriseItemData
        {
            get { return m_surpriseItemData; }
        }

        public UIInputHintDataSO OverrideBuyInputSO
        {
            get { return m_overrideBuyInputSO; }
        }

        public bool bIsSoldOut()
        {
            return m_shopItemData.bLimitAmount && ShopManager.Instance.iGetLimitedItemAmountLeft(m_shopItemData) <= 0;
        }
    }
}
