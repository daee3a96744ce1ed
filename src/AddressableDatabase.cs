/*
 * Holds lists of named addressable references to Spine skeleton data, one list for skins and one
 * for visual effects. The lists are filled in the inspector and read through getters that return
 * the lists themselves.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Spine.Unity;

/// <summary>
/// Serializable so Unity stores each Name and Reference pair as an element of the database's lists.
/// </summary>
[System.Serializable]
public class AssetReferenceWithName<T> where T : Object
{
    public string Name;
    public AssetReferenceT<T> Reference;
}

[CreateAssetMenu(fileName = "Addressable Database", menuName = "AddressableDatabase", order = 1288)]
public class AddressableDatabase : ScriptableObject {

	[SerializeField]
	private List<AssetReferenceWithName<SkeletonDataAsset>> _skins;

	[SerializeField]
	private List<AssetReferenceWithName<SkeletonDataAsset>> _vfx;
	
	public List<AssetReferenceWithName<SkeletonDataAsset>> Skins { get { return _skins; } }

	public List<AssetReferenceWithName<SkeletonDataAsset>> Vfx { get { return _vfx; } }
}
