// Stand-in for the Addressables package (com.unity.addressables, not here).
using System;
using System.Collections.Generic;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;

namespace UnityEngine.AddressableAssets
{
    /// <summary>
    /// Loads through the engine's Resources and SceneManager: an asset key is its resource path, a
    /// label is a resource folder, a scene key is the scene's name.
    /// </summary>
    public static class Addressables
    {
        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key) where TObject : Object
        {
            var state = new OperationState();
            TObject asset = Resources.Load<TObject>(KeyOf(key));
            state.Complete(asset, asset != null ? AsyncOperationStatus.Succeeded : AsyncOperationStatus.Failed);
            return new AsyncOperationHandle<TObject>(state);
        }

        /// <summary>Calls back with each asset under the label's folder, then completes with them all.</summary>
        public static AsyncOperationHandle<IList<TObject>> LoadAssetsAsync<TObject>(object key, Action<TObject> callback) where TObject : Object
        {
            var state = new OperationState();
            var assets = new List<TObject>(Resources.LoadAll<TObject>(KeyOf(key)));
            foreach (TObject asset in assets)
            {
                callback?.Invoke(asset);
            }

            state.Complete(assets, assets.Count > 0 ? AsyncOperationStatus.Succeeded : AsyncOperationStatus.Failed);
            return new AsyncOperationHandle<IList<TObject>>(state);
        }

        /// <summary>Completes when the engine has loaded the scene (at the start of the next frame).</summary>
        public static AsyncOperationHandle<SceneInstance> LoadSceneAsync(object key, LoadSceneMode loadMode = LoadSceneMode.Single, bool activateOnLoad = true, int priority = 100)
        {
            var state = new OperationState();
            string sceneName = KeyOf(key);
            SceneManager.LoadSceneAsync(sceneName, loadMode).completed += operation =>
            {
                var instance = new SceneInstance { Scene = SceneManager.GetSceneByName(sceneName) };
                state.Complete(instance, AsyncOperationStatus.Succeeded);
            };
            return new AsyncOperationHandle<SceneInstance>(state);
        }

        /// <summary>A scene that a later Single load has already replaced ends at once.</summary>
        public static AsyncOperationHandle<SceneInstance> UnloadSceneAsync(AsyncOperationHandle<SceneInstance> handle, bool autoReleaseHandle = true)
        {
            var state = new OperationState();
            SceneInstance instance = handle.Result;
            if (handle.IsValid() && instance.Scene.isLoaded)
            {
                SceneManager.UnloadSceneAsync(instance.Scene).completed += operation => state.Complete(instance, AsyncOperationStatus.Succeeded);
            }
            else
            {
                state.Complete(instance, handle.IsValid() ? AsyncOperationStatus.Succeeded : AsyncOperationStatus.Failed);
            }

            return new AsyncOperationHandle<SceneInstance>(state);
        }

        private static string KeyOf(object key)
        {
            return key is AssetReference reference ? reference.RuntimeKey as string : key as string;
        }
    }
}
