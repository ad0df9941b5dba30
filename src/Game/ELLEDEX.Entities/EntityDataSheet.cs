using LB_Utility.Unity;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace ELLEDEX.Entities
{
    /// <summary>
    /// The data an entity is made from: whether it shows its health on the boss bar; the UI shows it through its
    /// display data.
    /// </summary>
    public class EntityDataSheet : ScriptableObject
    {
        [SerializeField]
        private AssetReferenceT<UIDisplayDataContainer_SO> m_uiDisplayDataRef = null;

        [SerializeField]
        private bool m_bBossHealth = false;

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
