/*
 * Registers an addressable Spine resource for each skin name in the settings, keeping the first
 * entry for a repeated name, and calls no load method. GetSkinById returns the stored resource, or
 * null for a null, empty or unknown id.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CoreGame.Data.Skin
{
    public static class SkinDatabase
    {
        private static Dictionary<string, ISpineResource> _skinDB = new Dictionary<string, ISpineResource>();

        public static void InitSkinDatabase()
        {
            foreach (var skin in GameSettings.AddressableDatabase.Skins)
            {
                if (!_skinDB.ContainsKey(skin.Name))
                {
                    _skinDB.Add(skin.Name, new AddressableSpineResource(skin.Reference));
                }
            }

            Debug.Log($"SkinDatabase: {_skinDB.Count} skins");
        }

        public static ISpineResource GetSkinById(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }
            
            if (_skinDB.ContainsKey(id))
            {
                return _skinDB[id];
            }

            return null;
        }
    }
}
