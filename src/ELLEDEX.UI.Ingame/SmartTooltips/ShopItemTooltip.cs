/*
 * Fills a shop item tooltip: the name and optional type tinted with the item's own tooltip color,
 * the description, an optional extra line on why the item is locked or unavailable, an optional
 * info line and a container warning. Sections driven by flags or empty strings are shown or hidden
 * on every call, so the tooltip can be reused across items.
 */
using ELLEDEX.GameConstants;
using ELLEDEX.Shop;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame.SmartTooltips
{
    public class ShopItemTooltip : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI m_txtItemName = null;
        [SerializeField] private Image m_imgNameBg = null;
        [SerializeField] private GameObject m_goType = null;
        [SerializeField] private TextMeshProUGUI m_txtItemType = null;
        [SerializeField] private Image m_imgTypeBg = null;
        [SerializeField] private TextMeshProUGUI m_txtItemDescription = null;
        [SerializeField] private TextMeshProUGUI m_txtInfo = null;
        [SerializeField] private GameObject m_goInfo = null;
        [SerializeField] private GameObject m_goExtraDescription = null;
        [SerializeField] private Image m_imgExtraDescriptionBg = null;
        [SerializeField] private TextMeshProUGUI m_txtExtraDescription = null;
        [SerializeField] private GameObject m_goContainerExtraDescription = null;
        /// <summary>
        /// Extra-line backgrounds for locked items and for items whose purchase condition isn't
        /// met; both can be changed in the inspector.
        /// </summary>
        [SerializeField] private Color m_lockedExtraColor = Color.grey;
        [SerializeField] private Color m_unavailableExtraColor = Color.magenta;

        internal void SetData(ShopItemEntry _shopItemEntry, string _strDisplayName, string _strDisplayDescription, bool _bHasExtraDescription, ShopConstants _shopConstants, bool _bContainerWarning = false, string _strType = null, string _strInfo = null)
        {
            Color tooltipColor = _shopItemEntry.ShopItemData.IShopItem.GetShopItemTooltipColor();

            m_imgNameBg.color = tooltipColor;
            m_imgTypeBg.color = tooltipColor;

            m_txtItemName.text = _strDisplayName;
            m_txtItemType.text = _strType;
            m_goType.SetActive(!string.IsNullOrEmpty(_strType));
            
            m_txtItemDescription.text = _strDisplayDescription;

            // Extra text is written only when the section will be shown; otherwise the section is
            // just hidden.
            if (_bHasExtraDescription)
            {
                // An item counts as locked when flagged so, or when there is no condition text to
                // show. For example, an unlocked item with an empty condition still gets the
                // generic locked text from the shop constants and the locked color.
                bool bIsLocked = _shopItemEntry.ShopItemData.m_bLocked || string.IsNullOrEmpty(_shopItemEntry.ShopItemData.strGetConditionDescription());
                m_imgExtraDescriptionBg.color = bIsLocked ? m_lockedExtraColor : m_unavailableExtraColor;
                
                if (bIsLocked)
                {
                    m_txtExtraDescription.text = _shopConstants.strLockedItemDescription;
                }
                else
                {
                    m_txtExtraDescription.text = _shopItemEntry.ShopItemData.strGetConditionDescription();
                }
            }
            
            // Info text is written only when non-empty; a null or empty info hides its row.
            bool bShouldShowInfo = !string.IsNullOrEmpty(_strInfo);
            
            if (bShouldShowInfo)
            {
                m_txtInfo.text = _strInfo;
            }
            
            m_goInfo.SetActive(bShouldShowInfo);
            
            m_goContainerExtraDescription.SetActive(_bContainerWarning);
            m_goExtraDescription.SetActive(_bHasExtraDescription);
        }
    }
}
