/*
 * Loads a sprite through Addressables and exposes it with its texture. Load is a coroutine and
 * must finish before Sprite or Texture are read; Unload releases the asset reference.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AddressableAssets;

public class AddressableTextureAsset : ITextureAsset
{
    private AssetReferenceT<Sprite> _assetReference = default;

    public Texture2D Texture { get; private set; } = default;
    public Sprite Sprite { get; private set; } = default;

    public AddressableTextureAsset(AssetReferenceT<Sprite> assetReference)
    {
        _assetReference = assetReference;
    }

    public IEnumerator Load()
    {
        var handle = _assetReference.LoadAssetAsync();
        yield return handle;

        // Yielding the handle first means Result is read only after loading completes, and Texture
        // is taken from that sprite.
        Sprite = handle.Result;
        Texture = Sprite.texture;
    }

    public void Unload()
    {
        _assetReference.ReleaseAsset();
    }
}
