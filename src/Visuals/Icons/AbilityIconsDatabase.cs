/*
 * Holds a cache that maps a name to a Sprite and is filled once, either asynchronously from
 * Addressables assets labelled "AbilityIcon" or synchronously from png files in two art folders.
 * Whichever initializer runs first sets _initialized, and the other then does nothing. GetIcon
 * looks sprites up by sprite name or by file name without extension.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CoreGame.Data.Skin;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace Visuals.Icons
{
    public static class AbilityIconsDatabase
    {
        private static Dictionary<string, Sprite> _iconsDatabase = new();
        private static bool _initialized = false;

        public static IEnumerator InitIconDatabase()
        {
            if (_initialized)
                yield break;
            
            // The flag is set before loading starts, so a second call made during loading returns
            // at once without waiting.
            _initialized = true;
            
            AsyncOperationHandle<IList<Sprite>> spriteHandle = Addressables.LoadAssetsAsync<Sprite>(
                "AbilityIcon",
                OnIconLoaded);
            
            yield return spriteHandle;

            Debug.Log($"AbilityIconsDatabase: {_iconsDatabase.Count} icons");
        }

        private static void OnIconLoaded(Sprite sprite)
        {
            // A later sprite with the same name overwrites the earlier one.
            _iconsDatabase[sprite.name] = sprite;
        }

        public static void InitIconDatabaseImmediate()
        {
            if (_initialized)
                return;

            _initialized = true;

            string iconPath = Application.dataPath + "/Data/Art/Icons";
            List<string> iconPaths = Directory.GetFiles(iconPath, "*.png").ToList();
            CreateTextureAssetsImmediate(iconPaths);

            iconPath = Application.dataPath + "/Data/Art/CardBaseImages";
            // The CardBaseImages paths are appended to the Icons list, so the second pass walks
            // both folders. Keys that already exist are skipped.
            iconPaths.AddRange(Directory.GetFiles(iconPath, "*.png").ToList());
            CreateTextureAssetsImmediate(iconPaths);
        }

        /// <summary>
        /// Returns null for a null or empty id and for any name that isn't cached.
        /// </summary>
        public static Sprite GetIcon(string iconId)
        {
            if (string.IsNullOrEmpty(iconId))
                return null;

            if (_iconsDatabase.ContainsKey(iconId))
                return _iconsDatabase[iconId];

            return null;
        }

        private static void CreateTextureAssetsImmediate(List<string> iconPaths)
        {
            for (int i = 0; i < iconPaths.Count; i++)
            {
                TextureAsset asset = new TextureAsset(iconPaths[i]);
                asset.LoadImmediate();

                string resName = Path.GetFileNameWithoutExtension(iconPaths[i]);
                // If two files share a name, the first one seen is kept.
                if (!_iconsDatabase.ContainsKey(resName))
                {
                    _iconsDatabase.Add(resName, asset.Sprite);
                }
            }
        }
    }
}
