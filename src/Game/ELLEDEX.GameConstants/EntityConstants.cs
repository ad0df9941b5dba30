using LB_Utility.Unity;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace ELLEDEX.GameConstants
{
    /// <summary>
    /// Constants of the entities.
    /// </summary>
    public class EntityConstants : ScriptableObject
    {
        [SerializeField]
        private AssetReferenceT<UIDisplayDataContainer_SO> m_genericFallbackUiDisplayDataRef = new AssetReferenceT<UIDisplayDataContainer_SO>(string.Empty);

        /// <summary>
        /// The display data (name, icon) of an entity that has none of its own.
        /// </summary>
        public AssetReferenceT<UIDisplayDataContainer_SO> GenericFallbackUiDisplayDataRef
        {
            get { return m_genericFallbackUiDisplayDataRef; }
        }
    }
}
