/*
 * Asset for checking that the OneLine attribute on a list inherited from an abstract base class is
 * drawn.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "OneLine/ExtendedClassTest")]
public class ExtendedClassTest : ScriptableObject {
	[SerializeField]
	private NestedClass root;

	[System.Serializable]
	public abstract class BaseClass {
		[OneLine.OneLine]
		public List<Vector2> list;
	}

	[System.Serializable]
	public class NestedClass : BaseClass { }
}
