/*
 * Turns Spine data held in memory (a skeleton JSON string, an atlas text and PNG textures) into
 * runtime atlas and skeleton assets. LoadSkin yields each texture load in turn inside a coroutine,
 * while LoadSkinImmediate loads them synchronously. Both then build the atlas, and the skeleton
 * from it. GetSkeleton stays null until one of them finishes, and UnloadSkin unloads the textures
 * and destroys both assets.
 */
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

namespace CoreGame.Data.Skin
{
    public class FileBaseSpineResource : ISpineResource
    {
        private static Shader skeletonShader;

        private string _json;
        private string _atlasTXT;
        public TextureAsset[] textureAssets;

        private SpineAtlasAsset _atlasAsset;
        private SkeletonDataAsset _skeletonAsset;

        static FileBaseSpineResource()
        {
            // Looked up once for all instances; Shader.Find returns null when the shader is not in
            // the build.
            skeletonShader = Shader.Find("Universal Render Pipeline/Spine/Skeleton Lit");
        }

        public SkeletonDataAsset GetSkeleton => _skeletonAsset;


        public FileBaseSpineResource(string json, string txt, TextureAsset[] textureAssets)
        {
            _json = json;
            _atlasTXT = txt;
            this.textureAssets = textureAssets;
        }

        public IEnumerator LoadSkin()
        {
            TextAsset atlasTXTAsset = new TextAsset(_atlasTXT);
            TextAsset jsonAsset = new TextAsset(_json);

            for (int i = 0; i < textureAssets.Length; i++)
            {
                yield return textureAssets[i].Load();
            }

            // Gathered only after every load, since Texture is null until a load sets it.
            Texture2D[] texturesArray = new Texture2D[textureAssets.Length];

            for (int i = 0; i < textureAssets.Length; i++)
            {
                texturesArray[i] = textureAssets[i].Texture;
            }

            _atlasAsset = SpineAtlasAsset.CreateRuntimeInstance(atlasTXTAsset, texturesArray, skeletonShader, true);
            // The 0.01 scale shrinks skeleton units, so 100 units in the JSON become 1 world unit.
            _skeletonAsset =
                SkeletonDataAsset.CreateRuntimeInstance(jsonAsset, _atlasAsset, true, 0.01f);
        }

        public void LoadSkinImmediate()
        {
            TextAsset atlasTXTAsset = new TextAsset(_atlasTXT);
            TextAsset jsonAsset = new TextAsset(_json);

            for (int i = 0; i < textureAssets.Length; i++)
            {
                textureAssets[i].LoadImmediate();
            }

            Texture2D[] texturesArray = new Texture2D[textureAssets.Length];

            for (int i = 0; i < textureAssets.Length; i++)
            {
                texturesArray[i] = textureAssets[i].Texture;
            }

            _atlasAsset = SpineAtlasAsset.CreateRuntimeInstance(atlasTXTAsset, texturesArray, skeletonShader, true);
            _skeletonAsset = SkeletonDataAsset.CreateRuntimeInstance(jsonAsset, _atlasAsset, true, 0.01f);
        }

        public void UnloadSkin()
        {
            foreach (TextureAsset asset in textureAssets)
            {
                asset.Unload();
                
                Object.Destroy(_atlasAsset);
                Object.Destroy(_skeletonAsset);
            }
        }
    }
}
