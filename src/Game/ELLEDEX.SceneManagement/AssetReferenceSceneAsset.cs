using System;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace ELLEDEX.SceneManagement
{
    /// <summary>
    /// An addressable reference to a scene; its asset is the scene's content, one root object.
    /// </summary>
    [Serializable]
    public class AssetReferenceSceneAsset : AssetReference
    {
        [SerializeField]
        private string m_strSceneName = string.Empty;

        /// <summary>
        /// The name of the scene, kept with the reference for the build (where the editor's asset is not at hand).
        /// </summary>
        public string strSceneName
        {
            get { return m_strSceneName; }
        }
    }
}
