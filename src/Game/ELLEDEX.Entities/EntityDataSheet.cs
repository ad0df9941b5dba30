using System.Collections.Generic;
using LB_Utility.Unity;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace ELLEDEX.Entities
{
    /// <summary>
    /// The data an entity is made from: its tags, whether it shows its health on the boss bar; the UI shows it through
    /// its display data.
    /// </summary>
    public class EntityDataSheet : ScriptableObject
    {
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
    }
}
