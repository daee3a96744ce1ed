// Stand-in for the Spine Unity runtime (spine-unity): skeleton and atlas assets.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        public SpineAtlasAsset[] atlasAssets = new SpineAtlasAsset[0];

        private SkeletonData _skeletonData;

        public static SkeletonDataAsset CreateRuntimeInstance(TextAsset skeletonDataFile, SpineAtlasAsset atlasAsset, bool initialize, float scale = 0.01f)
        {
            SkeletonDataAsset asset = CreateInstance<SkeletonDataAsset>();
            asset.atlasAssets = atlasAsset == null ? new SpineAtlasAsset[0] : new[] { atlasAsset };
            if (initialize)
            {
                asset.GetSkeletonData(true);
            }
            return asset;
        }

        /// <summary>Made once; the skeleton's art is not here, so it is a placeholder skeleton.</summary>
        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (_skeletonData == null)
            {
                Material material = atlasAssets != null && atlasAssets.Length > 0 && atlasAssets[0] != null ? atlasAssets[0].PrimaryMaterial : null;
                // Without an atlas (art that is not here) a blank material stands in for its page.
                material ??= new Material(Shader.Find("Spine/Skeleton")) { name = name };
                _skeletonData = new SkeletonData(material);
            }
            return _skeletonData;
        }
    }

    public class SpineAtlasAsset : ScriptableObject
    {
        public Material[] materials = new Material[0];

        public Material PrimaryMaterial => materials != null && materials.Length > 0 ? materials[0] : null;

        /// <summary>One material per atlas page; the pages pair with the textures in order.</summary>
        public static SpineAtlasAsset CreateRuntimeInstance(TextAsset atlasText, Texture2D[] textures, Shader shader, bool initialize)
        {
            SpineAtlasAsset asset = CreateInstance<SpineAtlasAsset>();
            asset.materials = new Material[textures.Length];
            for (int i = 0; i < textures.Length; i++)
            {
                asset.materials[i] = new Material(shader) { mainTexture = textures[i] };
            }
            return asset;
        }
    }
}
