/*
 * Asset for checking that the OneLine attribute on a List<T> inherited from a generic base closed
 * as Vector2 is drawn.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "OneLine/ExtendedGenericTest")]
public class ExtendedGenericTest : ScriptableObject {
	[SerializeField]
	private ChildClass root;

	[System.Serializable]
	public abstract class BaseClass<T> {
		[OneLine.OneLine]
		public List<T> list;
	}

	[System.Serializable]
	public class ChildClass : BaseClass<Vector2> { }
}
