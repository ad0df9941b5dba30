/*
 * Fills an achievement tooltip prefab from plain values: a name, an optional type line, an
 * optional description, a title color and an unlocked marker, plus optional reward, restriction
 * and collection-state sections. Each of the four setters sets the active state of all six
 * optional sections, so a reused tooltip shows no leftover rows from whichever overload ran
 * before. The collecting reward overload builds on the basic overload and then turns the reward
 * row back on. SetAwardSubCategoryData swaps the unlock and reward rows for a colored
 * collection-state line.
 */
using ELLEDEX.Loca;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame.SmartTooltips
{
    public class AchievementTooltip : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI m_txtName = null;
        [SerializeField] private Image m_imgTitleBg = null;
        [SerializeField] private GameObject m_goTypeParent = null;
        [SerializeField] private TextMeshProUGUI m_txtType = null;
        [SerializeField] private Image m_imgSubtitleBg = null;
        
        [SerializeField] private GameObject m_goDescriptionParent = null;
        [SerializeField] private TextMeshProUGUI m_txtDescription = null;
        
        [SerializeField] private GameObject m_goRewardParent = null;
        [SerializeField] private Image m_imgRewardBackground = null;
        [SerializeField] private Image m_imgRewardIcon = null;
        [SerializeField] private TextMeshProUGUI m_txtRewardName = null;
        /// <summary>
        /// Localized text appended after a space to the reward name once the reward is collected;
        /// it is read again on each call to the collecting overload.
        /// </summary>
        [SerializeField] private CustomLocalizedString m_collectedRewardSuffix = null;
        
        [SerializeField] private GameObject m_goCollectionStateParent = null;
        [SerializeField] private Image m_imgCollectionStateBg = null;
        [SerializeField] private TextMeshProUGUI m_txtCollectionState = null;
        
        [SerializeField] private GameObject m_goUnlockedParent = null;
        [SerializeField] private GameObject m_goCollectionRestrictionParent = null;

        /// <summary>
        /// Basic form without a reward: the type and description rows show only for non-empty
        /// strings, and the reward, restriction and collection-state rows are always hidden.
        /// </summary>
        public void SetData(string _strName, string _strType, string _strDescription, Color _titleBbColor, bool _bIsUnlocked)
        {
            m_txtName.text = _strName; 
            m_txtType.text = _strType;
            
            // An empty or null type hides the whole type row rather than leaving an empty label.
            m_goTypeParent.SetActive(!string.IsNullOrEmpty(_strType));

            // One color tints both the title and the subtitle backgrounds.
            m_imgTitleBg.color = _titleBbColor;
            m_imgSubtitleBg.color = _titleBbColor;

            m_txtDescription.text = _strDescription;
            
            m_goDescriptionParent.SetActive(!string.IsNullOrEmpty(_strDescription));
            
            m_goUnlockedParent.SetActive(_bIsUnlocked);
            
            m_goRewardParent.SetActive(false);
            m_goCollectionRestrictionParent.SetActive(false);
            m_goCollectionStateParent.SetActive(false);
        }
        
        /// <summary>
        /// Same as the basic form, but it also fills the reward row and always shows it; it never
        /// shows the collection restriction and adds no collected suffix.
        /// </summary>
        public void SetData(string _strName, string _strType, string _strDescription, Color _titleBbColor, bool _bIsUnlocked, Sprite _rewardIcon, string _strRewardName, Color _rewardBgColor)
        {
            m_txtName.text = _strName;
            m_txtType.text = _strType;
            
            m_goTypeParent.SetActive(!string.IsNullOrEmpty(_strType));

            m_imgTitleBg.color = _titleBbColor;
            m_imgSubtitleBg.color = _titleBbColor;
            
            m_imgRewardIcon.sprite = _rewardIcon;
            m_txtRewardName.text = _strRewardName;
            m_imgRewardBackground.color = _rewardBgColor;

            m_txtDescription.text = _strDescription;
            
            m_goDescriptionParent.SetActive(!string.IsNullOrEmpty(_strDescription));
            
            m_goUnlockedParent.SetActive(_bIsUnlocked);

            m_goRewardParent.SetActive(true);
            m_goCollectionRestrictionParent.SetActive(false);
            m_goCollectionStateParent.SetActive(false);
        }
        
        /// <summary>
        /// Reward form that tracks collection. It relies on the basic overload to reset every row,
        /// which also keeps the collection-state row hidden, then re-enables the reward row. Here
        /// the title color comes after the flags, unlike in the other overloads.
        /// </summary>
        public void SetData(string _strName, string _strType, string _strDescription, bool _bIsUnlocked, bool _bCanCollectReward, bool _bIsRewardCollected, Sprite _rewardIcon, string _strRewardName, Color _titleBbColor, Color _rewardBgColor)
        {
            SetData(_strName, _strType, _strDescription, _titleBbColor, _bIsUnlocked);

            m_imgRewardIcon.sprite = _rewardIcon;
            // Example: with reward name "Hat" and collected set, the label becomes "Hat", a space
            // and the suffix text; when not collected it is "Hat" alone.
            m_txtRewardName.text = _bIsRewardCollected ? _strRewardName + " " + m_collectedRewardSuffix.strGetLocalizedText() : _strRewardName;
            m_imgRewardBackground.color = _rewardBgColor;
            m_goRewardParent.SetActive(true);
            // The restriction note appears only for an unlocked achievement whose reward can't be
            // collected yet and hasn't been collected. For example, unlocked, canCollect false and
            // collected false shows it, while a collected reward always hides it.
            m_goCollectionRestrictionParent.SetActive(_bIsUnlocked && !_bCanCollectReward && !_bIsRewardCollected);
        }

        /// <summary>
        /// Sub-category form: it shows no type, unlock marker or reward, and the collection-state
        /// row appears only when its text is non-empty. Only the title background is tinted here.
        /// </summary>
        internal void SetAwardSubCategoryData(string _strTitle, Color _titleColor, string _strDescription, string _strCollectionState, Color _collectionStateColor)
        {
            m_txtName.text = _strTitle;
            m_imgTitleBg.color = _titleColor;

            m_txtType.text = null;
            m_goTypeParent.SetActive(false);

            m_txtDescription.text = _strDescription;
            m_goDescriptionParent.SetActive(!string.IsNullOrEmpty(_strDescription));

            m_goUnlockedParent.SetActive(false);
            m_goRewardParent.SetActive(false);
            m_goCollectionRestrictionParent.SetActive(false);
            
            m_goUnlockedParent.SetActive(false);
            
            // State text and color are written only when the row will be shown; an empty state
            // just hides the row.
            bool bShouldShowCollectionState = !string.IsNullOrEmpty(_strCollectionState);

            if (bShouldShowCollectionState)
            {
                m_txtCollectionState.text = _strCollectionState;
                m_imgCollectionStateBg.color = _collectionStateColor;
            }
            
            m_goCollectionStateParent.SetActive(bShouldShowCollectionState);
        }
    }
}
