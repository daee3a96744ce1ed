using UnityEngine;

namespace Extensions
{
	public static class RectTransformExtensions
	{
		public static Vector2 GetSize(this RectTransform rectTransform)
		{
			return rectTransform.rect.size;
		}

		public static float GetWidth(this RectTransform rectTransform)
		{
			return rectTransform.rect.width;
		}

		public static float GetHeight(this RectTransform rectTransform)
		{
			return rectTransform.rect.height;
		}

		/// <summary>
		/// World-space centre of the rect, whatever the pivot.
		/// </summary>
		public static Vector3 GetCenterPosition(this RectTransform rectTransform)
		{
			return rectTransform.TransformPoint(rectTransform.rect.center);
		}

		/// <summary>
		/// Moves the rect vertically in its parent's space so that its top edge sits at the given y.
		/// </summary>
		public static void SetLocalTopPosition(this RectTransform rectTransform, float top)
		{
			Vector3 localPosition = rectTransform.localPosition;
			localPosition.y = top - (1f - rectTransform.pivot.y) * rectTransform.rect.height;
			rectTransform.localPosition = localPosition;
		}
	}
}
