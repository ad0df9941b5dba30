using System;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace ELLEDEX.SceneManagement
{
    /// <summary>
    /// An addressable reference to a scene; its asset is the scene's content, one root object. The scene's name is
    /// kept with the reference, as the editor stores it.
    /// </summary>
    [Serializable]
    public class AssetReferenceSceneAsset : AssetReference
    {
        [SerializeField]
        private string m_strSceneName = "";

        public AssetReferenceSceneAsset()
        {
        }

        public AssetReferenceSceneAsset(string _strGuid) : base(_strGuid)
        {
        }

        public string strSceneName
        {
            get { return m_strSceneName; }
        }
    }
}
