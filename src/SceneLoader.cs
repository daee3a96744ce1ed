/*
 * Persistent singleton that changes scenes through Addressables in one coroutine. It starts the
 * scene's music and fades in the mask images, then passes through the Empty scene to release the
 * previous scene and its dependencies. After loading the new scene it hides the masks and raises
 * SceneLoaded with the scene name. The _loading flag and the last scene handle and name are state
 * shared between successive loads.
 */
using System;
using System.Runtime;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.AddressableAssets;

public class SceneLoader : SingletonPersistentMonoBehaviour<SceneLoader>
{
    public const string Intro = "Intro";
    public const string MainMenu = "MainMenu";
    public const string MainBase = "MainBase";
    public const string GeneratedMap = "GeneratedMap";
    public const string BattleScene = "BattleScene";
    public const string Empty = "Empty";

    public List<GameObject> MaskImages;
    
    public event Action<string> SceneLoaded;

    public void LoadScene(string name, bool autoHideLoadingMask = false, bool autoShowClickToContinue = true, bool showLoadingMask = true, CompoundAudio.BaseAudioEvent forceAudioEventForThisScene = null, AudioClip forceClipForThisScene = null)
    {
        StartCoroutine(LoadSceneCoroutine(name, autoHideLoadingMask, autoShowClickToContinue, showLoadingMask, forceAudioEventForThisScene, forceClipForThisScene));
    }

    private bool _loading = false;
    private AsyncOperationHandle<SceneInstance> _lastSceneHandle;
    private string _lastSceneName;
    
    private IEnumerator LoadSceneCoroutine(string newSceneName, bool autoHideLoadingMask, bool autoShowClickToContinue, bool showLoadingMask, CompoundAudio.BaseAudioEvent forceAudioEventForThisScene, AudioClip forceClipForThisScene)
    {
        // A call made while another load is running, or with a null or empty name, is dropped
        // without notice.
        if (_loading || string.IsNullOrEmpty(newSceneName))
        {
            yield break;
        }
        _loading = true;

        if (forceAudioEventForThisScene != null)
        {
            AudioManager.Instance.PlayMusic(forceAudioEventForThisScene);
        }
        else
        {
            AudioManager.Instance.PlayMusic(forceClipForThisScene != null ? forceClipForThisScene : AudioDatabase.ReturnRandomTrack());
        }
        // WaitForSeconds below counts scaled time, so a paused timeScale of 0 would stall the load
        // here.
        Time.timeScale = 1f;

        PopupManager.ClearEvents();
        UiInputListener.ClearContexts();
        
        if(MaskImages != null) 
        {
            foreach (var item in MaskImages)
            {
                // Objects with an Image fade from transparent to opaque over half a second; other
                // objects are just switched on.
                var maskImage = item.GetComponent<Image>();
                if (maskImage != null)
                {
                    item.SetActive(true);
                    maskImage.SetAlpha(0f);
                    maskImage.enabled = true;
                    maskImage.DOFade(1f, 0.5f);
                }
                else
                {
                    item.SetActive(true);
                }
            }
        }

        // Matches the 0.5 second fade, so the screen is covered before scenes change.
        yield return new WaitForSeconds(0.5f);
        
        yield return null;

        if (SceneDependencyLoader.ShouldLoadNewDependencies(newSceneName))
        {
            // Loading Empty in Single mode unloads the current scene before the old handle and
            // unused assets are freed and the new dependencies load.
            yield return Addressables.LoadSceneAsync(Empty, LoadSceneMode.Single, true, 100);

            if (_lastSceneHandle.IsValid())
            {
                yield return Addressables.UnloadSceneAsync(_lastSceneHandle, true);
                yield return Resources.UnloadUnusedAssets();
            }

            yield return SceneDependencyLoader.UnloadDependencies(_lastSceneName);
            yield return Resources.UnloadUnusedAssets();
            yield return SceneDependencyLoader.LoadDependencies(newSceneName);

            _lastSceneName = newSceneName;
        }

        GC.Collect();
        // The handle is kept so the next load can unload this scene through Addressables.
        _lastSceneHandle = Addressables.LoadSceneAsync(newSceneName, LoadSceneMode.Single, true, 100);
        yield return _lastSceneHandle;
        Debug.Log($"Scene {SceneManager.GetActiveScene().name} is active");

        // Cleared before the masks are hidden, so a new load may start during the following
        // frames.
        _loading = false;

        yield return null;
        yield return null;

        if (MaskImages != null)
        {
            foreach (var item in MaskImages)
            {
                var maskImage = item.GetComponent<Image>();
                // Image objects stay active with only the Image disabled, while the others are
                // deactivated, mirroring the fade-in branch.
                if (maskImage != null)
                {
                    maskImage.enabled = false;
                }
                else
                {
                    item.SetActive(false);
                }
            }
        }

        yield return null;

        RescaleFontManager.RescalUIText();

        SceneLoaded?.Invoke(newSceneName);
    }

    public bool IsTargetSceneCurrentScene(string targetSceneName)
    {
        // Throws if targetSceneName is null; compares against the name stored only when
        // dependencies were swapped.
        return targetSceneName.Equals(_lastSceneName);
    }
}
