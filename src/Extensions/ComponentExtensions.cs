/*
 * Fetches a component of type T from a GameObject, adding one when none is present, and searches a
 * transform's descendants for the first T. Both public search overloads share one recursive
 * helper. The search is depth-first: each child is checked before its own subtree, and that
 * subtree before the next sibling. The starting object itself is never checked.
 */
using UnityEngine;

namespace Extensions
{
	public static class ComponentExtensions
	{
		public static T GetOrAddComponent<T>( this Component component ) where T : Component
		{
			T requestedComponent = component.GetComponent<T>();
			// GetComponent yields null when the object has no T, and then AddComponent creates one
			// on the same GameObject.
			if( requestedComponent == null && component.gameObject != null )
			{
				requestedComponent = component.gameObject.AddComponent<T>();
			}

			return requestedComponent;
		}

		public static T GetOrAddComponent<T>( this GameObject component ) where T : Component
		{
			T requestedComponent = component.GetComponent<T>();
			// On a GameObject, .gameObject refers to itself, so the check tests the object's own
			// existence.
			if( requestedComponent == null && component.gameObject != null )
			{
				requestedComponent = component.AddComponent<T>();
			}

			return requestedComponent;
		}

		public static T GetOrAddComponent<T>( this Transform component ) where T : Component
		{
			T requestedComponent = component.GetComponent<T>();
			if( requestedComponent == null && component.gameObject != null )
			{
				requestedComponent = component.gameObject.AddComponent<T>();
			}

			return requestedComponent;
		}

		public static T GetOrAddComponent<T>( this MonoBehaviour component ) where T : Component
		{
			T requestedComponent = component.GetComponent<T>();
			if( requestedComponent == null && component.gameObject != null )
			{
				requestedComponent = component.gameObject.AddComponent<T>();
			}

			return requestedComponent;
		}

		public static T GetComponentInAllChildren<T>( this Component component ) where T : Component
		{
			T requestedComponent = null;

			// Given root children A, which holds A1, and B, the visit order is A, A1, B. Null
			// comes back when no descendant has a T.
			foreach( Transform child in component.transform )
			{
				requestedComponent = child.GetComponent<T>();
				if( requestedComponent != null )
					return requestedComponent;

				requestedComponent = GetComponentInAllChildrenOfTransform<T>( child );
				if( requestedComponent != null )
					return requestedComponent;
			}

			return requestedComponent;
		}

		public static T GetComponentInAllChildren<T>( this GameObject component ) where T : Component
		{
			T requestedComponent = null;

			foreach( Transform child in component.transform )
			{
				requestedComponent = child.GetComponent<T>();
				if( requestedComponent != null )
					return requestedComponent;

				requestedComponent = GetComponentInAllChildrenOfTransform<T>( child );
				if( requestedComponent != null )
					return requestedComponent;
			}

			return requestedComponent;
		}

		private static T GetComponentInAllChildrenOfTransform<T>( Transform parentTransform ) where T : Component
		{
			T requestedComponent = null;

			// A match found deeper in the tree returns at once, so later siblings are not visited.
			foreach( Transform child in parentTransform )
			{
				requestedComponent = child.GetComponent<T>();
				if( requestedComponent != null )
					return requestedComponent;

				requestedComponent = GetComponentInAllChildrenOfTransform<T>( child );
				if( requestedComponent != null )
					return requestedComponent;
			}

			return requestedComponent;
		}
	}
}
