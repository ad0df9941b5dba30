using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame
{
    /// <summary>
    /// One tooltip object serves both collection items and sub categories. Each setter shows or
    /// hides every optional section itself, so nothing left over from the previous use stays
    /// visible.
    /// </summary>
    public class CollectionSmartTooltip : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI m_txtTitle;
        [SerializeField]
        private Image m_imgTitleBg;

        [SerializeField]
        private GameObject m_goTypeParent;
        [SerializeField]
        private TextMeshProUGUI m_txtType;
        [SerializeField]
        private Image m_imgTypeBg;

        [SerializeField]
        private TextMeshProUGUI m_txtDescription;

        [SerializeField]
        private GameObject m_goOptionalInfoParent;
        [SerializeField]
        private Image m_imgOptionalInfoBg;
        [SerializeField]
        private TextMeshProUGUI m_txtOptionalInfo;

        [SerializeField]
        private GameObject m_goCollectionStateParent;
        [SerializeField]
        private Image m_imgCollectionStateBg;
        [SerializeField]
        private TextMeshProUGUI m_txtCollectionState;
        [SerializeField]
        private GameObject m_goReputationInfoParent;
        [SerializeField]
        private Image m_imgReputationInfoBg;
        [SerializeField]
        private TextMeshProUGUI m_txtReputationInfo;

        /// <summary>
        /// Sets the data for a collection item.
        /// </summary>
        /// <param name="_strTitle">Identifier for which quest, item, etc. the tooltop belongs to. E. g. the Title of a History Event</param>
        /// <param name="_strType">The Type, of what the tooltip is about. E. g. History Event/ Main Quest</param>
        /// <param name="_typeColor">The color, of the Type</param>
        /// <param name="_strDescription">The Description of the tooltip. E. g. Can be a Description what happened in a History Event</param>
        /// <param name="_strCollectionState">The state of a collection item.</param>
        /// <param name="_collectionStateColor">LIke the color of visibility/ learned/ unlocked </param>
        /// <param name="_strOptionalInfo">Below the Collection Item overview info, there will be room for some extra Info. E. g. flavor text for a discovered item of the bestiary. E. g. loot for an discovered Enemy of the bestiary. </param>
        /// <param name="_optionalInfoColor">The background color of the optional info</param>
        internal void SetCollectionItemData(string _strTitle, string _strType, Color _typeColor, string _strDescription, string _strCollectionState, Color _collectionStateColor, string _strOptionalInfo, Color _optionalInfoColor)
        {
            // Must run first: the shorter overload hides the optional info section, so calling it
            // after the lines below would hide the info just set.
            SetCollectionItemData(_strTitle, _strType, _typeColor, _strDescription, _strCollectionState, _collectionStateColor);

            m_txtOptionalInfo.text = _strOptionalInfo;
            m_imgOptionalInfoBg.color = _optionalInfoColor;
            m_goOptionalInfoParent.SetActive(true);
        }

        /// <summary>
        /// Sets the data for a collection item.
        /// </summary>
        /// <param name="_strTitle">Identifier for which quest, item, etc. the tooltop belongs to. E. g. the Title of a History Event</param>
        /// <param name="_strType">The Type, of what the tooltip is about. E. g. History Event/ Main Quest</param>
        /// <param name="_typeColor">The color, of the Type</param>
        /// <param name="_strDescription">The Description of the tooltip. E. g. Can be a Description what happened in a History Event</param>
        /// <param name="_strCollectionState">The state of a collection item.</param>
        /// <param name="_collectionStateColor">LIke the color of visibility/ learned/ unlocked </param>
        internal void SetCollectionItemData(string _strTitle, string _strType, Color _typeColor, string _strDescription, string _strCollectionState, Color _collectionStateColor)
        {
            m_txtTitle.text = _strTitle;
            // The title background reuses the type color, so the title and the type badge always
            // match.
            m_imgTitleBg.color = _typeColor;

            m_txtType.text = _strType;
            m_imgTypeBg.color = _typeColor;
            m_goTypeParent.SetActive(true);

            // Hidden here so optional info from an earlier 8-argument call does not stay visible.
            // The 8-argument overload turns it back on after this call.
            m_goOptionalInfoParent.SetActive(false);

            m_txtDescription.text = _strDescription;

            m_txtCollectionState.text = _strCollectionState;
            m_imgCollectionStateBg.color = _collectionStateColor;
            m_goCollectionStateParent.SetActive(true);
            
            // Reputation info is only set for sub categories. It is hidden here in case the
            // tooltip was last used for one.
            m_goReputationInfoParent.SetActive(false);
        }
        
        /// <summary>
        /// Sets the data for a collection sub category.
        /// </summary>
        /// <param name="_strTitle">Identifier for which quest, item, etc. the tooltop belongs to. E. g. the Title of a History Event</param>
        /// <param name="_titleColor">The color, of the Title</param>
        /// <param name="_strDescription">The Description of the tooltip. E. g. Can be a Description what happened in a History Event</param>
        /// <param name="_strCollectionState">The state of a collection item. Hidden when empty.</param>
        /// <param name="_collectionStateColor">LIke the color of visibility/ learned/ unlocked </param>
        /// <param name="_strReputationInfo">Reputation info of the sub category. Hidden when empty.</param>
        /// <param name="_reputationInfoColor">The background color of the reputation info</param>
        internal void SetCollectionSubCategoryData(string _strTitle, Color _titleColor, string _strDescription, string _strCollectionState, Color _collectionStateColor, string _strReputationInfo, Color _reputationInfoColor)
        {
            m_txtTitle.text = _strTitle;
            m_imgTitleBg.color = _titleColor;
            
            // Sub categories have no type badge.
            m_goTypeParent.SetActive(false);

            m_txtDescription.text = _strDescription;
            
            m_goOptionalInfoParent.SetActive(false);

            // Null and empty both mean no collection state. The section is then hidden, and its
            // old text and color are left as they were.
            bool bHasCollectionStateInfo = string.IsNullOrEmpty(_strCollectionState) == false;
            
            if (bHasCollectionStateInfo == true)
            {
                m_txtCollectionState.text = _strCollectionState;
                m_imgCollectionStateBg.color = _collectionStateColor;
            }
            
            m_goCollectionStateParent.SetActive(bHasCollectionStateInfo);
            
            // Same rule as the collection state: null or empty hides the reputation section and
            // keeps its previous text and color.
            bool bHasReputationInfo = string.IsNullOrEmpty(_strReputationInfo) == false;
            
            if (bHasReputationInfo == true)
            {
                m_txtReputationInfo.text = _strReputationInfo;
                m_imgReputationInfoBg.color = _reputationInfoColor;
            }
            
            m_goReputationInfoParent.SetActive(bHasReputationInfo);
        }
    }
}
