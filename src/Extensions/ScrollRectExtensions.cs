/*
 * Moves a ScrollRect so a child is in view, either by index along the vertical axis or by the
 * child's transform on both axes. SwitchToRectTransform converts one RectTransform's position into
 * another's anchored-position space.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Extensions
{
	public static class ScrollRectExtensions
	{
		public static void ScrollToChildVertical(this ScrollRect scrollRect, int childIndex, int offset, int? childrenCount = null)
		{
			if (scrollRect.content == null || scrollRect.viewport == null) return;

			int elementsCount   = childrenCount ?? scrollRect.content.childCount;
			if (elementsCount < 2) return;

			// The clamp's upper bound is one past the last index. Index 0 pins the view to the
			// top, since a vertical normalized position of 1 is the top.
			int targetElementIndex  = Mathf.Clamp(childIndex + offset, 0, elementsCount);
			if (targetElementIndex == 0)
			{
				scrollRect.verticalNormalizedPosition = 1;
				return;
			}

			float connectedContentSize = scrollRect.content.GetHeight();

			VerticalLayoutGroup layoutGroup = scrollRect.content.GetComponent<VerticalLayoutGroup>();
			if (layoutGroup != null)
			{
				float targetVerticalPosition = 0f;

				float maxSpacing	= Mathf.Max(0f, layoutGroup.spacing * (elementsCount - 1));
				// Assumes equal-height children: height 500, 4 elements, spacing 10 and padding
				// 20/20 give (500 - 30 - 40) / 4 = 107.5.
				float tileSize		= (connectedContentSize - maxSpacing - layoutGroup.padding.top - layoutGroup.padding.bottom) / elementsCount;
				float spacingHalf	= layoutGroup.spacing / 2;

				// With those numbers and index 2: 215 + 10 + 5 + 20 = 250. This is then clamped so
				// the content never scrolls past its bottom.
				targetVerticalPosition = targetElementIndex * tileSize + layoutGroup.spacing * Mathf.Max(0, targetElementIndex - 1) + spacingHalf;
				targetVerticalPosition += layoutGroup.padding.top;

				targetVerticalPosition = Mathf.Clamp(targetVerticalPosition, 0f, connectedContentSize - scrollRect.viewport.GetHeight());
				
				scrollRect.content.SetLocalTopPosition(targetVerticalPosition);
			}
			else
			{
				// Without a layout group the fraction reduces to (childIndex + offset) /
				// elementsCount, unclamped: index 3 of 10 gives 0.3, so the vertical position is
				// 0.7.
				float newPos = ((childIndex + offset) * (scrollRect.content.GetHeight() / elementsCount));
						newPos = newPos / scrollRect.content.GetHeight();

				scrollRect.verticalNormalizedPosition = 1f - newPos;
			}
		}
		
		public static void ScrollToChild(this ScrollRect scrollRect, Transform target, float offset = 0f)
		{
			float height = scrollRect.content.GetHeight();
			float width = scrollRect.content.GetWidth();

			float scrollRectViewHeight = scrollRect.viewport.GetHeight();

			height -= scrollRectViewHeight / 2; // Offsetting view for creating center of it at correct target position.

			Vector2 tmp;
			Vector2 temp = RectTransformUtility.WorldToScreenPoint(null, target.position);
			RectTransformUtility.ScreenPointToLocalPointInRectangle(scrollRect.content, temp, null, out tmp);
			tmp.y += offset;

			// The local y is negated so points below the content's pivot give positive fractions,
			// clamped to 0..1 and inverted because 1 is the top.
			float normalizedHeightPosition = (-tmp.y) / height;
			float normalizedWidthPosition = (tmp.x) / width;

			normalizedHeightPosition = Mathf.Clamp01(normalizedHeightPosition);
			normalizedWidthPosition = Mathf.Clamp01(normalizedWidthPosition);

			scrollRect.verticalNormalizedPosition = 1f - normalizedHeightPosition;
			scrollRect.horizontalNormalizedPosition = normalizedWidthPosition;
		}

		public static Vector2 SwitchToRectTransform(RectTransform from, RectTransform to)
		{
			Vector2 localPoint;
			// This is the offset from the pivot to the rect's centre; adding it for from and
			// removing it for to maps centre to centre.
			Vector2 fromPivotDerivedOffset = new Vector2(from.rect.width * 0.5f + from.rect.xMin, from.rect.height * 0.5f + from.rect.yMin);
			Vector2 screenP = RectTransformUtility.WorldToScreenPoint(null, from.position);
			screenP += fromPivotDerivedOffset;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(to, screenP, null, out localPoint);
			Vector2 pivotDerivedOffset = new Vector2(to.rect.width * 0.5f + to.rect.xMin, to.rect.height * 0.5f + to.rect.yMin);
			return to.anchoredPosition + localPoint - pivotDerivedOffset;
		}
	}
}
