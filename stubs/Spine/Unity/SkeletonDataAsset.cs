// Stand-in for the Spine Unity runtime (spine-unity): skeleton and atlas assets.
using System.Text.Json;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        public SpineAtlasAsset[] atlasAssets = new SpineAtlasAsset[0];
        public float scale = 0.01f;
        public TextAsset skeletonJSON;

        private SkeletonData _skeletonData;

        public static SkeletonDataAsset CreateRuntimeInstance(TextAsset skeletonDataFile, SpineAtlasAsset atlasAsset, bool initialize, float scale = 0.01f)
        {
            SkeletonDataAsset asset = CreateInstance<SkeletonDataAsset>();
            asset.skeletonJSON = skeletonDataFile;
            asset.atlasAssets = atlasAsset == null ? new SpineAtlasAsset[0] : new[] { atlasAsset };
            asset.scale = scale;
            if (initialize)
            {
                asset.GetSkeletonData(true);
            }
            return asset;
        }

        /// <summary>Reads the skeleton JSON once; an asset without one is a placeholder skeleton. Null when the JSON is broken.</summary>
        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (_skeletonData == null)
            {
                Material material = atlasAssets != null && atlasAssets.Length > 0 && atlasAssets[0] != null ? atlasAssets[0].PrimaryMaterial : null;
                // Without an atlas (art that is not here) a blank material stands in for its page.
                material ??= new Material(Shader.Find("Spine/Skeleton")) { name = name };
                try
                {
                    _skeletonData = new SkeletonData(skeletonJSON == null ? null : skeletonJSON.text, scale, material);
                }
                catch (JsonException e)
                {
                    Debug.LogError("Error reading skeleton JSON file for SkeletonData asset: " + name + "\n" + e.Message);
                }
            }
            return _skeletonData;
        }
    }

    public class SpineAtlasAsset : ScriptableObject
    {
        public TextAsset atlasFile;
        public Material[] materials = new Material[0];

        public Material PrimaryMaterial => materials != null && materials.Length > 0 ? materials[0] : null;

        /// <summary>One material per atlas page; the pages pair with the textures in order.</summary>
        public static SpineAtlasAsset CreateRuntimeInstance(TextAsset atlasText, Texture2D[] textures, Shader shader, bool initialize)
        {
            SpineAtlasAsset asset = CreateInstance<SpineAtlasAsset>();
            asset.atlasFile = atlasText;
            asset.materials = new Material[textures.Length];
            for (int i = 0; i < textures.Length; i++)
            {
                asset.materials[i] = new Material(shader) { mainTexture = textures[i] };
            }
            return asset;
        }
    }
}
