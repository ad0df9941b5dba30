using System.Collections.Generic;
using ELLEDEX.PlayerProgression;
using LB_Utility.Unity;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace ELLEDEX.Entities
{
    /// <summary>
    /// The data an entity is made from: its tags, whether it shows its health on the boss bar, what of the player's
    /// collection it belongs to; the UI shows it through its display data.
    /// </summary>
    public class EntityDataSheet : ScriptableObject
    {
        /// <summary>
        /// The part of the player's collection an entity belongs to (None: not collected).
        /// </summary>
        public enum CollectionType
        {
            None,
            Props,
            Artifacts,
            Companions,
            Bosses
        }

        [SerializeField]
        private string m_strGuid = "";

        [SerializeField]
        private CollectionType m_eCollectionType = CollectionType.None;

        /// <summary>
        /// Unlocked when the entity is collected.
        /// </summary>
        [SerializeField]
        private ProgressionMilestoneBase_SO m_collectionMilestone = null;

        [SerializeField]
        private AssetReferenceT<UIDisplayDataContainer_SO> m_uiDisplayDataRef = null;

        [SerializeField]
        private bool m_bBossHealth = false;

        [SerializeField]
        private List<EntityTag> m_liEntityTags = new List<EntityTag>();

        public List<EntityTag> liEntityTags
        {
            get { return m_liEntityTags; }
        }

        public AssetReferenceT<UIDisplayDataContainer_SO> UIDisplayDataRef
        {
            get { return m_uiDisplayDataRef; }
        }

        public bool bBossHealth
        {
            get { return m_bBossHealth; }
        }

        public string strGuid
        {
            get { return m_strGuid; }
        }

        public string strDebugName
        {
            get { return name; }
        }

        public CollectionType eCollectionType
        {
            get { return m_eCollectionType; }
        }

        public ProgressionMilestoneBase_SO CollectionMilestone
        {
            get { return m_collectionMilestone; }
        }
    }
}
