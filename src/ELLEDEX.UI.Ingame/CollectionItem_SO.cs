/*
 * Data asset for one collectible. It holds an icon, localized name, type and description, a type
 * value used to color tooltips, an optional override for the collection condition text, and two
 * progression milestones that decide whether the item counts as discovered and collected. The
 * collection screen calls bIsDiscovered and bIsCollected when building tooltips, and EditorSetData
 * fills the display fields from plain strings.
 */
using ELLEDEX.Loca;
using ELLEDEX.PlayerProgression;
using UnityEngine;

namespace ELLEDEX.UI.Ingame
{
    [CreateAssetMenu(fileName = "CollectionItem_CATEGORY_SUBCATEGORY_ITEM", menuName = "Collections/Collection Item")]
    public class CollectionItem_SO : ScriptableObject
    {
        [SerializeField] private Sprite m_icon = null;
        [SerializeField] private CustomLocalizedString m_name = default;
        [SerializeField] private CustomLocalizedString m_type = default;
        [SerializeField] private CustomLocalizedString m_description = default;
        [SerializeField] private CollectionItemType m_eType = default;

        /// <summary>
        /// When true, CollectionConditionDescriptionOverride replaces the category's collection
        /// condition text for discovered, not yet collected items.
        /// </summary>
        [SerializeField] private bool m_bHasCollectionConditionDescriptionOverride = false;
        [SerializeField] private CustomLocalizedString m_collectionConditionDescriptionOverride = default;

        /// <summary>
        /// A null milestone counts as met, so an item without one is always collected.
        /// </summary>
        [SerializeField] private ProgressionMilestoneConditional_SO m_collectionConditionMilestone = null;
        /// <summary>
        /// Same rule for discovery: null means discovered from the start.
        /// </summary>
        [SerializeField] private ProgressionMilestoneConditional_SO m_discoveryConditionMilestone = null;


        #region Properties
        /// <summary>
        /// The setters are internal, so code outside this assembly can only read the display data.
        /// </summary>
        public Sprite Icon
        {
            get => m_icon;
            internal set => m_icon = value;
        }

        public CustomLocalizedString Name
        {
            get => m_name;
            internal set => m_name = value;
        }

        public CustomLocalizedString Type
        {
            get => m_type;
            internal set => m_type = value;
        }

        public CustomLocalizedString Description
        {
            get => m_description;
            internal set => m_description = value;
        }

        public CollectionItemType eType => m_eType; //jup, only get

        public bool bHasCollectionConditionDescriptionOverride => m_bHasCollectionConditionDescriptionOverride;
        public CustomLocalizedString CollectionConditionDescriptionOverride => m_collectionConditionDescriptionOverride;
        #endregion

        #region Editor Functions
        /// <summary>
        /// Wraps each string in a new CustomLocalizedString; the item type, the condition override
        /// and both milestones keep their current values.
        /// </summary>
        internal void EditorSetData(Sprite _icon, string _strName, string _strType, string _strDescription)
        {
            m_icon = _icon;
            m_name = new CustomLocalizedString(_strName);
            m_type = new CustomLocalizedString(_strType);
            m_description = new CustomLocalizedString(_strDescription);
        }
        #endregion

        #region Condition
        /// <summary>
        /// Asks the progression save data whether the milestone is unlocked; the screen treats a
        /// collected item as discovered as well.
        /// </summary>
        internal bool bIsCollected()
        {
            return m_collectionConditionMilestone == null || ProgressionSaveData.bIsProgressionMilestoneUnlocked(m_collectionConditionMilestone);
        }

        internal bool bIsDiscovered()
        {
            return m_discoveryConditionMilestone == null || ProgressionSaveData.bIsProgressionMilestoneUnlocked(m_discoveryConditionMilestone);
        }
        #endregion
    }
}
