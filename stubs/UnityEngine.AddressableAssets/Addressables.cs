// Stand-in for Unity's Addressables (the package is not available here): an AssetReference holds the asset it stands
// for in a serialized field, which the scene sets; loading it hands out a complete handle with that asset (failed
// when the reference holds none or one of another type). A reference keeps the handle of its last load to release it.
using System;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object _key)
        {
            if (_key is AssetReference reference && reference.Asset is TObject asset)
            {
                return new AsyncOperationHandle<TObject>(asset, true);
            }
            return new AsyncOperationHandle<TObject>(default, false);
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
