using System;
using UnityEngine.AddressableAssets;

namespace ELLEDEX.SceneManagement
{
    /// <summary>
    /// An addressable reference to a scene; its asset is the scene's content, one root object.
    /// </summary>
    [Serializable]
    public class AssetReferenceSceneAsset : AssetReference
    {
    }
}
