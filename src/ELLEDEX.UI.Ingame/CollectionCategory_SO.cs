/*
 * Data asset for one collection category. It holds the full and short localized names, placeholder
 * and condition texts used in item tooltips, optional reputation info with its color, the item
 * grid's cell layout, and Addressables references to its subcategories. The collection screen
 * loads those references when the category opens and releases them when it unloads.
 */
using ELLEDEX.Loca;
using UnityEngine;

namespace ELLEDEX.UI.Ingame
{
    [CreateAssetMenu(fileName = "CollectionDatabase_CATEGORY", menuName = "Collections/Collection Database")]
    public class CollectionCategory_SO : ScriptableObject
    {
        /// <summary>
        /// When true, the category's toggle is hidden unless cheats are enabled, and the screen
        /// shows its work-in-progress label while the category is active.
        /// </summary>
        public bool m_bWorkInProgress = false;

        [SerializeField] private CustomLocalizedString m_categoryName = default;
        /// <summary>
        /// The short name labels the category toggle; the full name becomes the screen title.
        /// </summary>
        [SerializeField] private CustomLocalizedString m_shortCategoryName = default;

        [SerializeField] private CustomLocalizedString m_undiscoveredItemName = default;
        [SerializeField] private CustomLocalizedString m_undiscoveredItemDescription = default;

        [SerializeField] private CustomLocalizedString m_itemDiscoveryConditionDescription = default;
        [SerializeField] private CustomLocalizedString m_itemCollectionConditionDescription = default;

        [SerializeField] private bool m_bHasReputationInfo = false;
        [SerializeField] private CustomLocalizedString m_reputationInfo = default;
        [SerializeField] private Color m_reputationInfoColor = Color.white;

        /// <summary>
        /// Defaults to 8 by 2 cells and goes to the item grid with each subcategory's items.
        /// </summary>
        [SerializeField] private Vector2Int m_v2IGridCellLayout = new Vector2Int(8, 2);

        /// <summary>
        /// The order of the entries sets the subcategory indices used for display slots and load
        /// slots.
        /// </summary>
        [SerializeField] private CollectionSubCategoryAssetReference[] m_arSubCategories = null;


        #region Properties
        internal CustomLocalizedString CategoryName => m_categoryName;
        internal CustomLocalizedString ShortCategoryName => m_shortCategoryName;

        internal CustomLocalizedString UndiscoveredItemName => m_undiscoveredItemName;
        internal CustomLocalizedString UndiscoveredItemDescription => m_undiscoveredItemDescription;

        internal CustomLocalizedString ItemDiscoveryConditionDescription => m_itemDiscoveryConditionDescription;
        internal CustomLocalizedString ItemCollectionConditionDescription => m_itemCollectionConditionDescription;

        internal Vector2Int v2IGridCellLayout => m_v2IGridCellLayout;

        public bool bHasReputationInfo => m_bHasReputationInfo;
        public CustomLocalizedString ReputationInfo => m_reputationInfo;
        public Color ReputationInfoColor => m_reputationInfoColor;

        /// <summary>
        /// Exposed as plain AssetReference; the screen gives the type when it calls LoadAssetAsync.
        /// </summary>
        internal UnityEngine.AddressableAssets.AssetReference[] arSubCategories
        {
            get
            {
                return m_arSubCategories;
            }
        }
        #endregion
    }
}
