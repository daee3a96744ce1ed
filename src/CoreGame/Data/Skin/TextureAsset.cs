/*
 * Reads a PNG from disk and turns it into a Texture2D plus a sprite covering the whole image. Load
 * is a coroutine that reads the file in a thread-pool task, checks each frame until it finishes,
 * then builds the texture on the calling thread. It stops early while a load is running or once a
 * texture exists. LoadImmediate reads and builds synchronously and always replaces any earlier
 * texture.
 */
using System.Collections;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;

namespace CoreGame.Data.Skin
{
    public class TextureAsset : ITextureAsset
    {
        public Texture2D Texture { get; private set; }
        public Sprite Sprite { get; private set; }
        private bool isLoading;
        private string pathToTexture;

        public TextureAsset(string path)
        {
            this.pathToTexture = path;
        }

        public IEnumerator Load()
        {
            if (isLoading)
            {
                yield break;
            }

            if (Texture != null)
            {
                yield break;
            }

            isLoading = true;
            // Only the file read runs off the main thread; the Unity objects are created after the
            // wait.
            Task<byte[]> textureData = Task.Run(() => LoadTexture(pathToTexture));

            while (!textureData.IsCompleted)
            {
                yield return null;
            }

            // If the read failed, Result throws an AggregateException here.
            byte[] textureBytes = textureData.Result;

            // LoadImage replaces the 128 by 128 starting size with the image's own size.
            Texture2D texture2D = new Texture2D(128, 128, TextureFormat.DXT5, true, false);
            texture2D.wrapMode = TextureWrapMode.Clamp;
            texture2D.LoadImage(textureBytes);
            texture2D.name = Path.GetFileNameWithoutExtension(this.pathToTexture);
            Texture = texture2D;
            // The pivot is the center and 100 pixels make one unit, so a 256 by 128 image gives a
            // 2.56 by 1.28 unit sprite.
            Sprite = Sprite.Create(Texture, new Rect(0, 0, texture2D.width, texture2D.height), 0.5f * Vector2.one, 100f, 0, SpriteMeshType.FullRect);
            isLoading = false;
        }

        public void LoadImmediate()
        {
            byte[] textureBytes = LoadTextureImmediate(pathToTexture);

            Texture2D texture2D = new Texture2D(128, 128, TextureFormat.DXT5, true, false);
            texture2D.wrapMode = TextureWrapMode.Clamp;
            texture2D.LoadImage(textureBytes);
            texture2D.name = Path.GetFileNameWithoutExtension(pathToTexture);
            Texture = texture2D;
            Sprite = Sprite.Create(Texture, new Rect(0, 0, texture2D.width, texture2D.height), 0.5f * Vector2.one, 100f, 0, SpriteMeshType.FullRect);
            isLoading = false;
        }

        private async Task<byte[]> LoadTexture(string path)
        {
            byte[] pngBytes;
            using (FileStream SourceStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read,
                bufferSize: 4096, useAsync: true))
            {
                // The whole file goes into one buffer sized from the stream length.
                pngBytes = new byte[SourceStream.Length];
                await SourceStream.ReadAsync(pngBytes, 0, (int) SourceStream.Length);
            }

            return pngBytes;
        }

        private byte[] LoadTextureImmediate(string path)
        {
            byte[] pngBytes;
            using (FileStream SourceStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read,
                bufferSize: 4096, useAsync: true))
            {
                pngBytes = new byte[SourceStream.Length];
                SourceStream.Read(pngBytes, 0, (int) SourceStream.Length);
            }

            return pngBytes;
        }

        /// <summary>
        /// Destroys the texture and the sprite, then drops the references.
        /// </summary>
        public void Unload()
        {
            if (this.Sprite != null) Object.Destroy(this.Sprite);
            if (this.Texture != null) Object.Destroy(this.Texture);
            this.Texture = null;
            this.Sprite = null;
        }
    }
}
