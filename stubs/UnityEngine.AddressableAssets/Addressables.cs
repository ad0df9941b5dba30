// Stand-in for Unity's Addressables (the package is not available here): an AssetReference holds the asset it stands
// for in a serialized field, which the scene sets; loading it hands out a complete handle with that asset (failed
// when the reference holds none or one of another type). A reference keeps the handle of its last load to release it.
// Addresses and labels are keys that the start gives assets (SetAssetsOfKey; in Unity the project's Addressables groups
// give them): an address finds its asset, a label all the assets that have it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        private static readonly Dictionary<string, Object[]> s_dictKeyedAssets = new Dictionary<string, Object[]>();

        /// <summary>
        /// Gives the assets the key (an address or a label); not Unity's API.
        /// </summary>
        public static void SetAssetsOfKey(string _strKey, params Object[] _arAssets)
        {
            s_dictKeyedAssets[_strKey] = _arAssets;
        }

        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object _key)
        {
            if (_key is AssetReference reference && reference.Asset is TObject asset)
            {
                return new AsyncOperationHandle<TObject>(asset, true);
            }
            if (_key is string strAddress && s_dictKeyedAssets.TryGetValue(strAddress, out Object[] arAssets) && arAssets[0] is TObject addressedAsset)
            {
                return new AsyncOperationHandle<TObject>(addressedAsset, true);
            }
            return new AsyncOperationHandle<TObject>(default, false);
        }

        /// <summary>
        /// Loads the assets of a label (an AssetLabelReference) that are TObjects, handing each to _callback; fails for
        /// a label that no asset has.
        /// </summary>
        public static AsyncOperationHandle<IList<TObject>> LoadAssetsAsync<TObject>(object _key, Action<TObject> _callback)
        {
            if (!s_dictKeyedAssets.TryGetValue(((AssetLabelReference)_key).labelString, out Object[] arAssets))
            {
                return new AsyncOperationHandle<IList<TObject>>(null, false);
            }
            List<TObject> liAssets = arAssets.OfType<TObject>().ToList();
            liAssets.ForEach(_asset => _callback?.Invoke(_asset));
            return new AsyncOperationHandle<IList<TObject>>(liAssets, true);
        }

        public static void Release<TObject>(AsyncOperationHandle<TObject> _handle)
        {
            _handle.Release();
        }

        /// <summary>
        /// Releases a loaded asset; the assets are held by their references, so nothing is unloaded.
        /// </summary>
        public static void Release<TObject>(TObject _obj)
        {
        }
    }

    /// <summary>
    /// A label of addressable assets.
    /// </summary>
    [Serializable]
    public class AssetLabelReference
    {
        [SerializeField] private string m_labelString = "";

        public string labelString
        {
            get { return m_labelString; }
        }

        public bool RuntimeKeyIsValid()
        {
            return !string.IsNullOrEmpty(m_labelString);
        }
    }

    [Serializable]
    public class AssetReference
    {
        [SerializeField] private string m_AssetGUID = "";
        [SerializeField] private Object m_Asset = null;

        [NonSerialized] private Action m_releaseOperation;

        public AssetReference()
        {
        }

        public AssetReference(string _strGuid)
        {
            m_AssetGUID = _strGuid;
        }

        internal Object Asset
        {
            get { return m_Asset; }
        }

        /// <summary>
        /// Whether the reference stands for an asset.
        /// </summary>
        public virtual bool RuntimeKeyIsValid()
        {
            return m_Asset != null;
        }

        /// <summary>
        /// Loads the asset; the reference keeps the handle until ReleaseAsset.
        /// </summary>
        public AsyncOperationHandle<TObject> LoadAssetAsync<TObject>()
        {
            AsyncOperationHandle<TObject> handle = Addressables.LoadAssetAsync<TObject>(this);
            m_releaseOperation = () => Addressables.Release(handle);
            return handle;
        }

        public void ReleaseAsset()
        {
            m_releaseOperation?.Invoke();
            m_releaseOperation = null;
        }
    }

    [Serializable]
    public class AssetReferenceT<TObject> : AssetReference where TObject : Object
    {
        public AssetReferenceT(string _strGuid) : base(_strGuid)
        {
        }

        public AsyncOperationHandle<TObject> LoadAssetAsync()
        {
            return LoadAssetAsync<TObject>();
        }
    }

    [Serializable]
    public class AssetReferenceSprite : AssetReferenceT<Sprite>
    {
        public AssetReferenceSprite(string _strGuid) : base(_strGuid)
        {
        }
    }
}
