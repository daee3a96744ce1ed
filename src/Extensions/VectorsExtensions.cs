/*
 * Math helpers on Unity vectors: conversions between Vector2 and Vector3, axis sums, minima and
 * maxima, component-wise products and rotation. They also treat a Vector2 or Vector2Int as an
 * inclusive x..y range for random picks and membership tests.
 */
using UnityEngine;

namespace Extensions
{
	public static class VectorsExtensions
	{
		public static Vector2 ToVector2(this Vector3 thisVector)
		{
			return new Vector2(thisVector.x, thisVector.y);
		}

		public static Vector3 ToVector3(this Vector2 thisVector, float zAxisValue = 0f)
		{
			return new Vector3(thisVector.x, thisVector.y, zAxisValue);
		}

		public static float GetSummedAxes(this Vector3 vector)
		{
			return vector.x + vector.y + vector.z;
		}

		public static float GetAbsoluteAxesLength(this Vector3 vector)
		{
			return Mathf.Abs(vector.x) + Mathf.Abs(vector.y) + Mathf.Abs(vector.z);
		}

		public static float GetMaxAxeValue(this Vector3 vector)
		{
			return Mathf.Max(vector.x, vector.y, vector.z);
		}

		public static float GetMinAxeValue(this Vector3 vector)
		{
			return Mathf.Min(vector.x, vector.y, vector.z);
		}
		
		public static float GetMaxAxeValue(this Vector2 vector)
		{
			return Mathf.Max(vector.x, vector.y);
		}

		public static float GetMinAxeValue(this Vector2 vector)
		{
			return Mathf.Min(vector.x, vector.y);
		}
		
		public static Vector3 Multiply(this Vector3 thisVector, Vector3 vectorMultiplier)
		{
			return new Vector3(thisVector.x * vectorMultiplier.x, thisVector.y * vectorMultiplier.y, thisVector.z * vectorMultiplier.z);
		}

		public static float GetRandomValueFromCurrentRange(this Vector2 vector)
		{
			// The float overload of Random.Range can return either end.
			return Random.Range(vector.x, vector.y);
		}
		
		public static int GetRandomValueFromCurrentRange(this Vector2Int vector)
		{
			// The int overload of Random.Range excludes its max, so y + 1 makes y reachable: (1,
			// 3) yields 1, 2 or 3.
			return Random.Range(vector.x, vector.y + 1);
		}
		
		public static Vector2 Rotate(this Vector2 vector, float angle)
		{
			// Rotating about Vector3.back turns positive angles clockwise in the XY plane: (1, 0)
			// by 90 gives (0, -1).
			return Quaternion.AngleAxis(angle, Vector3.back) * vector;
		}
		
		public static Vector2 MapToSquare(this Vector2 input)
		{
			// Each axis is scaled by a factor from the other: (1, 1) becomes about (0.707, 0.707),
			// while (1, 0) stays (1, 0).
			return new Vector2(input.x * Mathf.Sqrt(1f - (input.y * input.y * 0.5f)),
							   input.y * Mathf.Sqrt(1f - (input.x * input.x * 0.5f)));
		}

		public static bool IsInRange(this Vector2 vector, float value)
		{
			return value >= vector.x && value <= vector.y;
		}
		
		/// <summary>
		/// Takes a float even for integer bounds, so 2.5 lies in (2, 3); both ends are included.
		/// </summary>
		public static bool IsInRange(this Vector2Int vector, float value)
		{
			return value >= vector.x && value <= vector.y;
		}
		public static Vector3 WithZ(this Vector3 thisVector, float zValue)
		{
			return new Vector3(thisVector.x, thisVector.y, zValue);
		}
	}
}
