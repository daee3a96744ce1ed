/*
 * Maps avatar ids to sprites, filled in one of two ways. The InitAvatarDatabase coroutine loads
 * every Addressables sprite labelled AvatarIcon, keyed by sprite name. InitAvatarDatabaseImmediate
 * replaces the map by reading png files from folders ending in Avatars under the Data folder,
 * keyed by file name. GetAvatar returns null for a null, empty or unknown id.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace CoreGame.Data.Skin
{
    public static class AvatarsDatabase
    {
        private static bool _initialized;

        private static Dictionary<string, Sprite> _avatarDictionary =
            new Dictionary<string, Sprite>();

        public static IEnumerator InitAvatarDatabase()
        {
            if (_initialized)
            {
                yield break;
            }

            // The flag is set before loading starts, so a second call during the load returns at
            // once without waiting for it.
            _initialized = true;

            var handle = Addressables.LoadAssetsAsync<Sprite>("AvatarIcon", OnIconLoaded);

            yield return handle;

            Debug.Log($"AvatarsDatabase: {_avatarDictionary.Count} avatars");
        }

        private static void OnIconLoaded(Sprite sprite)
        {
            // Indexer assignment lets a later sprite with the same name overwrite an earlier one.
            _avatarDictionary[sprite.name] = sprite;
        }

        public static void InitAvatarDatabaseImmediate()
        {
            // This does not set _initialized, so InitAvatarDatabase can still run afterwards and
            // add its sprites to this map.
            _avatarDictionary = new Dictionary<string, Sprite>();

            var avatarDirPaths = Directory.GetDirectories(Application.dataPath + "/Data/", "*Avatars",
                SearchOption.AllDirectories);

            // For each avatarDir
            foreach (var path in avatarDirPaths)
            {
                // For each file in the current avatarDir
                foreach (string file in Directory.GetFiles(path, "*.png"))
                {
                    string avatarId = Path.GetFileNameWithoutExtension(file);

                    TextureAsset newTexture = new(file);

                    newTexture.LoadImmediate();

                    // Unlike the indexer in OnIconLoaded, Add throws if two png files in different
                    // folders share a name.
                    _avatarDictionary.Add(avatarId, newTexture.Sprite);
                }
            }
        }

        public static Sprite GetAvatar(string avatarId)
        {
            if (string.IsNullOrEmpty(avatarId))
            {
                return null;
            }

            Sprite resultValue = null;

            _avatarDictionary.TryGetValue(avatarId, out resultValue);

            return resultValue;
        }
    }
}
