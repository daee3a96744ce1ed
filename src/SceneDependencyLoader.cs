/*
 * Loads and releases per-scene assets around scene changes, and only the battle scene has any: the
 * hero's skin and, if present, the current enemy's. Loaded skin resources are tracked in static
 * lists, so the next unload call releases them all and empties the lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CoreGame.Data.Skin;
using UnityEngine;

public static class SceneDependencyLoader
{
    private static string _lastLoadedSceneDependencies;

    public static bool ShouldLoadNewDependencies(string sceneName)
    {
        return true;
    }

    public static IEnumerator LoadDependencies(string sceneName)
    {
        if (sceneName == SceneLoader.BattleScene)
        {
            yield return LoadTacticalLayer();
        }

        _lastLoadedSceneDependencies = sceneName;

        Debug.Log("Loading new dependencies for: " + sceneName);
    }

    public static IEnumerator UnloadDependencies(string sceneName)
    {
        // A null scene name, as on the very first load, fails this comparison, so only the log
        // runs.
        if (sceneName == SceneLoader.BattleScene)
        {
            yield return UnloadTacticalLayer();
        }

        Debug.Log("Unloading dependencies for: " + sceneName);
    }

    private static IEnumerator LoadTacticalLayer()
    {
        yield return LoadCharacterTexture(GameData.Current.BattleData.Hero.SkinAsset);

        if(GameData.Current.BattleData.CurrentEnemy != null)
        {
            yield return LoadCharacterTexture(GameData.Current.BattleData.CurrentEnemy.SkinAsset);
        }
    }

    private static IEnumerator UnloadTacticalLayer()
    {
        UnloadAll();
        yield break;
    }

    private static List<TextureAsset> _loadedTextures = new List<TextureAsset>();
    private static List<ISpineResource> _loadedSpineResources = new List<ISpineResource>();

    private static IEnumerator LoadCharacterTexture(ISpineResource spineResource)
    {
        if(spineResource == null)
        {
            yield break;
        }

        // The containment check stops a skin shared by hero and enemy from being loaded twice; the
        // resource is recorded before its load finishes.
        if (!_loadedSpineResources.Contains(spineResource))
        {
            _loadedSpineResources.Add(spineResource);
            yield return spineResource.LoadSkin();
        }
    }

    private static void UnloadAll()
    {
        foreach (var resource in _loadedSpineResources)
        {
            resource.UnloadSkin();
        }

        foreach (var texture in _loadedTextures)
        {
            texture.Unload();
        }

        // Cleared after the loops so the lists are not changed while they are being iterated.
        _loadedSpineResources.Clear();
        _loadedTextures.Clear();
    }
}
