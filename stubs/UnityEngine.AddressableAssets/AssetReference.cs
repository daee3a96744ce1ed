// Stand-in for the Addressables package (com.unity.addressables, not here).
using System;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.AddressableAssets
{
    /// <summary>Refers to an addressable asset; here its key (the "GUID") is the asset's resource path.</summary>
    [Serializable]
    public class AssetReference
    {
        [SerializeField]
        private string m_AssetGUID = string.Empty;

        public AssetReference()
        {
        }

        public AssetReference(string guid)
        {
            m_AssetGUID = guid;
        }

        public string AssetGUID => m_AssetGUID;
        public virtual object RuntimeKey => m_AssetGUID;

        /// <summary>The handle of the load started through this reference; invalid when none or after ReleaseAsset.</summary>
        public AsyncOperationHandle OperationHandle { get; private set; }

        public virtual AsyncOperationHandle<TObject> LoadAssetAsync<TObject>() where TObject : Object
        {
            AsyncOperationHandle<TObject> handle = Addressables.LoadAssetAsync<TObject>(RuntimeKey);
            OperationHandle = handle;
            return handle;
        }

        public virtual void ReleaseAsset()
        {
            OperationHandle = default;
        }
    }

    [Serializable]
    public class AssetReferenceT<TObject> : AssetReference where TObject : Object
    {
        public AssetReferenceT()
        {
        }

        public AssetReferenceT(string guid) : base(guid)
        {
        }

        public virtual AsyncOperationHandle<TObject> LoadAssetAsync()
        {
            return LoadAssetAsync<TObject>();
        }
    }
}
