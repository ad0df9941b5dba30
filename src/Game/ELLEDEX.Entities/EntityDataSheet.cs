using LB_Utility.Unity;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace ELLEDEX.Entities
{
    /// <summary>
    /// The data an entity is made from; the UI shows it through its display data.
    /// </summary>
    public class EntityDataSheet : ScriptableObject
    {
        [SerializeField]
        private AssetReferenceT<UIDisplayDataContainer_SO> m_uiDisplayDataRef = null;

        public AssetReferenceT<UIDisplayDataContainer_SO> UIDisplayDataRef
        {
            get { return m_uiDisplayDataRef; }
        }
    }
}
