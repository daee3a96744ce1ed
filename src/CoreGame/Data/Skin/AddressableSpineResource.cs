/*
 * Loads a Spine skeleton asset through an Addressables reference as a coroutine and keeps the
 * result for GetSkeleton. GetSkeleton returns null until LoadSkin has run to completion.
 * UnloadSkin releases the asset loaded through the reference.
 */
using System.Collections;
using Spine.Unity;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace CoreGame.Data.Skin
{
    public class AddressableSpineResource : ISpineResource
    {
        private SkeletonDataAsset _asset;

        private AssetReferenceT<SkeletonDataAsset> _assetReference;

        public SkeletonDataAsset GetSkeleton => _asset;

        public AddressableSpineResource(AssetReferenceT<SkeletonDataAsset> assetReference)
        {
            _assetReference = assetReference;
        }

        public IEnumerator LoadSkin()
        {
            AsyncOperationHandle<SkeletonDataAsset> handle;

            // If the reference is already loading or loaded, this waits for it and then takes
            // its result into _asset.
            if (_assetReference.OperationHandle.IsValid())
            {
                while (!_assetReference.OperationHandle.IsDone)
                {
                    yield return null;
                }

                // The as cast leaves _asset null if the existing handle's result is not a
                // SkeletonDataAsset.
                _asset = _assetReference.OperationHandle.Result as SkeletonDataAsset;
            }
            else
            {
                // This branch runs only when the reference has no valid handle, so each reference
                // loads through a single handle.
                handle = _assetReference.LoadAssetAsync();

                yield return handle;

                _asset = handle.Result;
            }

        }

        public void UnloadSkin()
        {
            // _asset keeps its last value after the release.
            _assetReference.ReleaseAsset();
        }
    }
}
