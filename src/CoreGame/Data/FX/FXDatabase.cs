/*
 * Keeps one shared name-to-Spine-resource table for visual effects, filled either by a coroutine
 * from the addressable settings list or synchronously from per-effect folders on disk.
 * InitFxDatabase skips names already present and yields each new resource's LoadSkin in turn.
 * InitializeImmediate builds file-based resources and loads them at once. GetFxById returns the
 * stored resource, or null for a null or unknown id.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CoreGame.Data.Skin;
using UnityEngine;

namespace CoreGame.Data.FX
{
    public static class FXDatabase
    {
        /// <summary>
        /// Shared by both initializers and the lookup; nothing here ever removes an entry.
        /// </summary>
        private static Dictionary<string, ISpineResource> _fxDB = new Dictionary<string, ISpineResource>();
        public static IEnumerator InitFxDatabase()
        {
            var fxList = GameSettings.AddressableDatabase.Vfx;

            foreach (var fx in fxList)
            {
                if (!_fxDB.ContainsKey(fx.Name))
                {
                    ISpineResource resource = new AddressableSpineResource(fx.Reference);
                    _fxDB.Add(fx.Name, resource);
                    yield return resource.LoadSkin();
                }
            }

            Debug.Log($"FXDatabase: {_fxDB.Count} effects");
        }

        public static void InitializeImmediate()
        {
            foreach (string fxPath in Directory.GetDirectories(Application.dataPath + "/Data/Art/FX"))
            {
                string[] texturesPaths = Directory.GetFiles(fxPath, "*.png");
                TextureAsset[] texturesAsset = new TextureAsset[texturesPaths.Length];

                for (int i = 0; i < texturesPaths.Length; i++)
                {
                    texturesAsset[i] = new TextureAsset(texturesPaths[i]);
                }

                // Each effect folder must hold a .json and a .atlas.txt file; First() throws if
                // either is missing and takes the first match if there are several.
                string json = File.ReadAllText(Directory.GetFiles(fxPath, "*.json").First()),
                    txt = File.ReadAllText(Directory.GetFiles(fxPath, "*.atlas.txt").First());

                var resource = new FileBaseSpineResource(json, txt, texturesAsset);
                string key = Path.GetFileName(fxPath);
                
                // Unlike InitFxDatabase there is no key check, so a name already present makes Add
                // throw.
                _fxDB.Add(key, resource);
                resource.LoadSkinImmediate();
            }
        }

        public static ISpineResource GetFxById(string id)
        {
            if (id == null) return null;
            
            if (_fxDB.ContainsKey(id))
            {
                _fxDB[id].LoadSkin();
                return _fxDB[id];
            }

            return null;
        }
    }
}
