/*
 * Works out Bounds for a transform from what it carries, checked in order: a RectTransform's rect,
 * a Renderer's or Collider's bounds, a Camera's view size, or else its scale as a box at its
 * position. GetLocalBounds uses local position and local scale where GetBounds uses world position
 * and lossy scale. The Renderer and Collider branches of both return the same component bounds.
 * The remaining methods walk the hierarchy: up to the root, up to a given ancestor, or down
 * through every descendant.
 */
using UnityEngine;

namespace Extensions
{
	public static class TransformExtensions
	{
		public static Bounds GetLocalBounds(this Transform targetTransform)
		{
			Bounds transformBounds;

			if (targetTransform is RectTransform)
			{
				var position = targetTransform.localPosition;
				var rectTransform = (RectTransform) targetTransform;
				// Size is the rect's width and height with z from local scale. The shift below
				// moves from the pivot to the rect's centre, so width 100 with pivot x 0 adds 50
				// to x.
				var bndsSize = new Vector3(rectTransform.rect.width, rectTransform.rect.height, rectTransform.localScale.z);

				// Moving to top-left corner of object without any pivot offset
				position.x += bndsSize.x * (0.5f - rectTransform.pivot.x);
				position.y += bndsSize.y * (0.5f - rectTransform.pivot.y);

				transformBounds = new Bounds(position, bndsSize);
			}
			else if (targetTransform.GetComponent<Renderer>() != null)
			{
				// Renderer and Collider bounds are world-space axis-aligned boxes, so this branch
				// does not give local coordinates.
				transformBounds = targetTransform.GetComponent<Renderer>().bounds;
			}
			else if (targetTransform.GetComponent<Collider>() != null)
			{
				transformBounds = targetTransform.GetComponent<Collider>().bounds;
			}
			else if (targetTransform.GetComponent<Camera>() != null)
			{
				var position = targetTransform.position;
				var targetTransformCamera = targetTransform.GetComponent<Camera>();
				Vector3 size;
                if(targetTransformCamera.orthographic){
					// View height is twice orthographicSize and width that times aspect: size 5 at
					// aspect 16/9 gives about 17.8 by 10.
					size = new Vector3(targetTransformCamera.orthographicSize * 2.0f * targetTransformCamera.aspect
									 , targetTransformCamera.orthographicSize * 2.0f
									 , targetTransform.lossyScale.z);
				}else{
					size = new Vector3(targetTransformCamera.orthographicSize * 2.0f * targetTransformCamera.aspect
									 , targetTransformCamera.orthographicSize * 2.0f
									 , targetTransform.lossyScale.z);
				}
				
				transformBounds = new Bounds(position, size);
			}
			else
			{
				// Fallback box at the world position whose size is the local scale, so an unscaled
				// empty object gets a 1 by 1 by 1 box.
				transformBounds = new Bounds(targetTransform.position
											 , new Vector3(targetTransform.localScale.x
														, targetTransform.localScale.y
														, targetTransform.localScale.z));
			}

			return transformBounds;
		}

		public static Bounds GetBounds(this Transform targetTransform)
		{
			Bounds transformBounds;

			if (targetTransform is RectTransform)
			{
				var position = targetTransform.position;
				var rectTransform = (RectTransform) targetTransform;
				var bndsSize = new Vector3(rectTransform.rect.width, rectTransform.rect.height, rectTransform.lossyScale.z);

				// Moving to top-left corner of object without any pivot offset
				position.x += bndsSize.x * (0.5f - rectTransform.pivot.x);
				position.y += bndsSize.y * (0.5f - rectTransform.pivot.y);

				transformBounds = new Bounds(position, bndsSize);
			}
			else if (targetTransform.GetComponent<Renderer>() != null)
			{
				transformBounds = targetTransform.GetComponent<Renderer>().bounds;
			}
			else if (targetTransform.GetComponent<Collider>() != null)
			{
				transformBounds = targetTransform.GetComponent<Collider>().bounds;
			}
			else if (targetTransform.GetComponent<Camera>() != null)
			{
				var position = targetTransform.position;
				var targetTransformCamera = targetTransform.GetComponent<Camera>();
				Vector3 size;
                if (targetTransformCamera.orthographic)
                {
                    size = new Vector3(targetTransformCamera.orthographicSize * 2.0f * targetTransformCamera.aspect
                        , targetTransformCamera.orthographicSize * 2.0f
                        , targetTransform.lossyScale.z);
                }
                else
                {
                    size = new Vector3(targetTransformCamera.orthographicSize * 2.0f * targetTransformCamera.aspect
                        , targetTransformCamera.orthographicSize * 2.0f
                        , targetTransform.lossyScale.z);
                }

                transformBounds = new Bounds(position, size);
			}
			else
			{
				transformBounds = new Bounds(targetTransform.position
											 , new Vector3(targetTransform.lossyScale.x
														, targetTransform.lossyScale.y
														, targetTransform.lossyScale.z));
			}

			return transformBounds;
		}

		public static Transform GetTopParent(this Transform thisTransform)
		{
			Transform currentlyCheckedTransform = thisTransform;
			// A transform with no parent is its own top parent.
			while (currentlyCheckedTransform.parent != null)
			{
				currentlyCheckedTransform = currentlyCheckedTransform.parent;
			}

			return currentlyCheckedTransform;
		}

		public static bool IsChildOf(this Transform thisTransform, Transform targetParent)
		{
			Transform currentlyCheckedParent = thisTransform;
			// The start transform itself counts, so a transform is a child of itself here;
			// reaching past the root without a match gives false.
			while (currentlyCheckedParent != null && currentlyCheckedParent != targetParent)
			{
				currentlyCheckedParent = currentlyCheckedParent.parent;
			}

			return currentlyCheckedParent != null;
		}

		public static void ChangeLayerRecursively(this Transform trans, int layer)
		{
			trans.gameObject.layer = layer;
			// Enumerating a Transform yields its direct children, and each call recurses, so every
			// descendant gets the layer.
			foreach (Transform child in trans)
			{
				ChangeLayerRecursively(child, layer);
			}
		}

		/// <summary>
		/// Depth-first search by name below the transform (itself excluded); null when nothing
		/// matches.
		/// </summary>
		public static Transform RecursiveFindChild(this Transform parent, string childName)
		{
			foreach (Transform child in parent)
			{
				if (child.name == childName)
				{
					return child;
				}

				Transform found = RecursiveFindChild(child, childName);
				if (found != null)
				{
					return found;
				}
			}

			return null;
		}
	}
}
