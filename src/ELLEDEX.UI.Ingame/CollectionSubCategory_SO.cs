/*
 * Stores one collection subcategory as an asset: its localized name, discovery and collection
 * colors, a reputation-info flag and its item array. The query methods derive discovery and
 * collection state by counting item flags, and the grid combines the two ratio methods to choose
 * how a subcategory is shown. The serializable reference type lets Addressables fields point only
 * at these assets.
 */
using ELLEDEX.Loca;
using System;
using System.Linq;
using UnityEngine;

namespace ELLEDEX.UI.Ingame
{
    /// <summary>
    /// Typed Addressables reference restricted to CollectionSubCategory_SO assets; the constructor
    /// passes the asset GUID to the base.
    /// </summary>
    [Serializable]
    public class CollectionSubCategoryAssetReference : UnityEngine.AddressableAssets.AssetReferenceT<CollectionSubCategory_SO>
    {
        public CollectionSubCategoryAssetReference(string guid) : base(guid) { }
    }

    /// <summary>
    ///     Holds the full data for any subcategory menu.
    /// </summary>
    [CreateAssetMenu(fileName = "CollectionSubCategory_CATEGORY_SUBCATEGORY", menuName = "Collections/Collection Sub Category")]
    public class CollectionSubCategory_SO : ScriptableObject
    {
        [SerializeField]
        private CustomLocalizedString m_name                    = null;

        [SerializeField]
        private Color m_discoveryColor                          = Color.white;

        [SerializeField]
        private Color m_collectionColor                         = Color.white;

        [SerializeField]
        [Tooltip("If true, the reputation info tooltip will not be displayed when the category has one.")]
        private bool m_bNeverDisplayReputationInfo              = false;

        /// <summary>
        /// Entries may be null; each query ignores them when counting, though null slots still
        /// count in the progress denominators.
        /// </summary>
        [SerializeField]
        private CollectionItem_SO[] m_arItems                   = null;

        public CustomLocalizedString Name                       => m_name;
        public Color DiscoveryColor                             => m_discoveryColor;
        public Color CollectionColor                            => m_collectionColor;
        public bool bNeverDisplayReputationInfo                 => m_bNeverDisplayReputationInfo;
        public CollectionItem_SO[] ArItems                      => m_arItems;

        public bool bHasAnyDiscoveredItems()
        {
            // An empty array yields false.
            return m_arItems.Any(e => e != null && e.bIsDiscovered());
        }

        public bool bAllItemsCollected()
        {
            // Null entries count as collected, so an empty or all-null array yields true.
            return m_arItems.All(e => e == null || e.bIsCollected());
        }

        public void GetCollectionProgressInfo(out int o_iDiscoveredItems, out int o_iCollectedItems)
        {
            o_iDiscoveredItems = 0;
            o_iCollectedItems = 0;
            
            for (int i = 0; i < m_arItems.Length; ++i)
            {
                CollectionItem_SO collectionItem = m_arItems[i];

                if (collectionItem == null)
                    continue;

                // Collected items count as discovered too, whatever bIsDiscovered says. Example:
                // [collected, discovered only, null, neither] gives 2 discovered and 1 collected.
                if (collectionItem.bIsCollected())
                {
                    ++o_iCollectedItems;
                    ++o_iDiscoveredItems;
                }
                else if (collectionItem.bIsDiscovered())
                {
                    ++o_iDiscoveredItems;
                }
            }
        }

        public float fGetCollectionProgress()
        {
            int iItemCount = m_arItems.Length;

            // An empty subcategory reports complete (1.0).
            if (iItemCount == 0)
                return 1.0f;

            int iCollectedItems = 0;
            for (int i = 0; i < iItemCount; ++i)
            {
                if (m_arItems[i] != null && m_arItems[i].bIsCollected())
                {
                    ++iCollectedItems;
                }
            }
            // Ratio over all slots including nulls, e.g. 3 collected of 4 slots gives 0.75.
            return ((float)iCollectedItems / (float)iItemCount);
        }

        public float fGetDiscoveryProgress()
        {
            int iItemCount = m_arItems.Length;

            if (iItemCount == 0)
                return 1.0f;

            int iDiscoveredItems = 0;
            
            for (int i = 0; i < iItemCount; ++i)
            {
                // Unlike GetCollectionProgressInfo, only bIsDiscovered is counted here;
                // CollectionSubCategoryGrid forces discovery to 1 once collection is complete.
                if (m_arItems[i] != null && m_arItems[i].bIsDiscovered())
                {
                    ++iDiscoveredItems;
                }
            }
            
            return ((float)iDiscoveredItems / (float)iItemCount);
        }
    }
}
