// Stand-in for Unity's Addressables (the package is not available here): an AssetReference holds the asset it stands
// for in a serialized field, which the scene sets; loading it hands out a complete handle with that asset (failed
// when the reference holds none or one of another type). A reference keeps the handle of its last load to release it.
// An address or a label is looked up in the build's content catalog, which the start fills (AddToCatalog).
using System;
using System.Collections.Generic;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        private static readonly Dictionary<string, (Object, string[])> s_dictCatalog = new Dictionary<string, (Object, string[])>();

        /// <summary>
        /// Not Unity's API: the build's content catalog, filled from the Addressables groups, holds the asset under its
        /// address with its labels.
        /// </summary>
        public static void AddToCatalog(string _strAddress, Object _asset, params string[] _arLabels)
        {
            s_dictCatalog[_strAddress] = (_asset, _arLabels);
        }

        /// <summary>
        /// Loads the asset of a reference or of an address.
        /// </summary>
        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object _key)
        {
            if (_key is AssetReference reference && reference.Asset is TObject asset)
            {
                return new AsyncOperationHandle<TObject>(asset, true);
            }
            if (_key is string strAddress && s_dictCatalog.TryGetValue(strAddress, out (Object, string[]) entry) && entry.Item1 is TObject addressedAsset)
            {
                return new AsyncOperationHandle<TObject>(addressedAsset, true);
            }
            return new AsyncOperationHandle<TObject>(default, false);
        }

        /// <summary>
        /// Loads the assets of type TObject that carry the label, handing each to _callback; fails when there are none.
        /// </summary>
        public static AsyncOperationHandle<IList<TObject>> LoadAssetsAsync<TObject>(object _key, Action<TObject> _callback)
        {
            List<TObject> liAssets = new List<TObject>();
            string strLabel = (_key as AssetLabelReference)?.labelString;
            foreach ((Object asset, string[] arLabels) in s_dictCatalog.Values)
            {
                if (Array.IndexOf(arLabels, strLabel) >= 0 && asset is TObject labelledAsset)
                {
                    liAssets.Add(labelledAsset);
                    _callback?.Invoke(labelledAsset);
                }
            }
            return new AsyncOperationHandle<IList<TObject>>(liAssets, liAssets.Count > 0);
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

        public virtual string AssetGUID
        {
            get { return m_AssetGUID; }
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

    /// <summary>
    /// A label of the content catalog.
    /// </summary>
    [Serializable]
    public class AssetLabelReference
    {
        [SerializeField] private string m_LabelString = "";

        public string labelString
        {
            get { return m_LabelString; }
        }

        public bool RuntimeKeyIsValid()
        {
            return !string.IsNullOrEmpty(m_LabelString);
        }
    }
}
