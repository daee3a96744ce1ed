/*
 * Texture asset contract: enumerator-driven load, unload, plus texture and sprite access.
 */
using System.Collections;
using UnityEngine;

public interface ITextureAsset
{
    Texture2D Texture { get; }

    Sprite Sprite { get; }

    IEnumerator Load();

    void Unload();
}
