/*
 * Shared texts and colors for the collection tooltips, read by the collection screen. They cover
 * labels for undiscovered and collected states, the subcategory title color, collected and
 * uncollected colors, a color per item type, and a helper that formats a subcategory's progress
 * lines.
 */
using ELLEDEX.Loca;
using UnityEngine;

namespace ELLEDEX.UI.Ingame
{
    public class CollectionConstants_SO : ScriptableObject
    {
        [SerializeField] private CustomLocalizedString m_completedSubCategoryNameAdditionText = default;

        /// <summary>
        /// Label placed after the discovered count in strGetSubCategoryCollectionStateText.
        /// </summary>
        [SerializeField] private CustomLocalizedString m_discoveredSubCategoryTooltipText = default;
        /// <summary>
        /// Label placed after the collected count in the same text.
        /// </summary>
        [SerializeField] private CustomLocalizedString m_collectedSubCategoryTooltipText = default;
        [SerializeField] private CustomLocalizedString m_completedSubCategoryTooltipText = default;

        [SerializeField] private Color m_subCategoryTitleColor = Color.gray;

        /// <summary>
        /// Stands in for an undiscovered item's type and an undiscovered subcategory's title.
        /// </summary>
        [SerializeField] private CustomLocalizedString m_undiscoveredText = default;
        [SerializeField] private CustomLocalizedString m_itemCollectedText = default;

        [SerializeField] private Color m_uncollectedItemTooltipColor = Color.white;
        /// <summary>
        /// Used for a collected item's condition line and for the completed-subcategory footer.
        /// </summary>
        [SerializeField] private Color m_collectedItemTooltipColor = Color.white;

        [SerializeField] private Color m_discoveredItemColor = Color.white;
        /// <summary>
        /// Color pair for discovered and undiscovered items, exposed through the properties below.
        /// </summary>
        [SerializeField] private Color m_undiscoveredItemColor = Color.black;

        /// <summary>
        /// Per-type colors selected by GetTypeColor.
        /// </summary>
        [SerializeField] private Color m_offensiveSpellTypeColor = Color.white;
        [SerializeField] private Color m_utilitySpellTypeColor = Color.white;

        [SerializeField] private Color m_artifactTypeColor = Color.white;
        [SerializeField] private Color m_consumableTypeColor = Color.white;

        [SerializeField] private Color m_creatureTypeColor = Color.white;
        [SerializeField] private Color m_bossTypeColor = Color.white;

        [SerializeField] private Color m_objectTypeColor = Color.white;

        [SerializeField] private Color m_characterTypeColor = Color.white;


        #region Properties
        public CustomLocalizedString CompletedSubCategoryTooltipText => m_completedSubCategoryTooltipText;
        public CustomLocalizedString CompletedSubCategoryNameAdditionText => m_completedSubCategoryNameAdditionText;
        public Color SubCategoryTitleColor => m_subCategoryTitleColor;

        public CustomLocalizedString UndiscoveredText => m_undiscoveredText;
        public CustomLocalizedString ItemCollectedText => m_itemCollectedText;

        public Color UncollectedItemTooltipColor => m_uncollectedItemTooltipColor;
        public Color CollectedItemTooltipColor => m_collectedItemTooltipColor;

        public Color DiscoveredItemColor => m_discoveredItemColor;
        public Color UndiscoveredItemColor => m_undiscoveredItemColor;
        #endregion

        /// <summary>
        /// Maps each listed CollectionItemType to its serialized color; any other value gets white.
        /// </summary>
        public Color GetTypeColor(CollectionItemType _eType)
        {
            Color typeColor;

            switch (_eType)
            {
                case CollectionItemType.OffensiveSpell:
                    typeColor = m_offensiveSpellTypeColor;
                    break;
                case CollectionItemType.UtilitySpell:
                    typeColor = m_utilitySpellTypeColor;
                    break;
                case CollectionItemType.Artifact:
                    typeColor = m_artifactTypeColor;
                    break;
                case CollectionItemType.Consumable:
                    typeColor = m_consumableTypeColor;
                    break;
                case CollectionItemType.Creature:
                    typeColor = m_creatureTypeColor;
                    break;
                case CollectionItemType.Boss:
                    typeColor = m_bossTypeColor;
                    break;
                case CollectionItemType.Object:
                    typeColor = m_objectTypeColor;
                    break;
                case CollectionItemType.Character:
                    typeColor = m_characterTypeColor;
                    break;
                default:
                    typeColor = Color.white;
                    break;
            }

            return typeColor;
        }

        /// <summary>
        /// Produces two lines, localized when called. Example: 3 discovered of 10 items and 1
        /// collected gives "3/10 " plus the discovered label, a newline, then "1 " plus the
        /// collected label.
        /// </summary>
        public string strGetSubCategoryCollectionStateText(int _iDiscovered, int _iItemCount, int _iCollected)
        {
            return $"{_iDiscovered}/{_iItemCount} {m_discoveredSubCategoryTooltipText.strGetLocalizedText()}\n{_iCollected} {m_collectedSubCategoryTooltipText.strGetLocalizedText()}";
        }
    }
}
