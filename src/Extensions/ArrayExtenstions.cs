/*
 * Provides extension methods for arrays and sequences: log strings with optional alternating color
 * tags, add and remove, random picks with exclusions, set-style differences, slices and
 * wrap-around stepping. Methods that change contents build and return a new array and leave the
 * input as it was. A few no-op cases hand back the same instance instead. GetRandomElements builds
 * on Remove by index and on GetRandomElement, and the two difference methods use this class's
 * IndexOf. Elements are matched by default equality, either through Array.IndexOf or
 * object.Equals, except in Remove of a single value, which calls Equals on each element.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Extensions
{
	public static class ArrayExtenstions
	{
		/// <summary>
		/// Null-safe way of viewing array elements in console log.
		/// </summary>
		public static string ContentsToString<T>( this IEnumerable<T> collection, string delimiter = ", " )
		{
			// Each element is appended with a trailing delimiter, and the last one is trimmed
			// afterwards. For example, [1, 2] builds "1, 2, " and returns "1, 2". An empty
			// collection never reaches the trim, because its length 0 is shorter than the
			// delimiter.
			var output = new System.Text.StringBuilder();
			foreach( var element in collection )
				output.Append( element + delimiter );

			if( output.Length >= delimiter.Length )
				output.Remove( output.Length - delimiter.Length, delimiter.Length );

			return output.ToString();
		}

		/// <summary>
		/// Null-safe (of the collection itself, but NOT of its elements) way of viewing array elements in console log with alternating colors for readability.
		/// </summary>
		public static string ContentsToColorString<T>( this IEnumerable<T> collection, Color[] alternatingColors, string delimiter = ", " )
		{
			var output = new System.Text.StringBuilder();
			// Colors cycle by modulo, so with 3 colors and 5 elements the indexes used are 0, 1,
			// 2, 0, 1. At least one color is needed once the collection has any element.
			int colorTagIndex = 0;
			foreach( var element in collection )
			{
				var color = alternatingColors[colorTagIndex];
				colorTagIndex = ( colorTagIndex + 1 ) % alternatingColors.Length;
				output.Append( element.ToString().WrapInColorTag( color ) + delimiter );
			}

			if( output.Length >= delimiter.Length )
				output.Remove( output.Length - delimiter.Length, delimiter.Length );

			return output.ToString();
		}

		/// <summary>
		/// Null-safe (of the collection itself, but NOT of its elements) way of viewing array elements in console (only visible in Editor) with alternating colors for readability.
		/// </summary>
		public static string ContentsToDebugColorString<T>( this IEnumerable<T> collection, Color[] alternatingColors, string delimiter = ", " )
		{
			var output = new System.Text.StringBuilder();
			// Cycles colors the same way as ContentsToColorString, but wraps each element with
			// WrapInDebugColorTag.
			int colorTagIndex = 0;
			foreach( var element in collection )
			{
				var color = alternatingColors[colorTagIndex];
				colorTagIndex = ( colorTagIndex + 1 ) % alternatingColors.Length;
				output.Append( element.ToString().WrapInDebugColorTag( color ) + delimiter );
			}

			if( output.Length >= delimiter.Length )
				output.Remove( output.Length - delimiter.Length, delimiter.Length );

			return output.ToString();
		}
		
		public static List<T> ToList<T>( this T[] thisArray )
		{
			// Pre-sizing to the array length means the list never grows while it is filled.
			var list = new List<T>( thisArray.Length );
			for( int i = 0; i < thisArray.Length; i++ )
			{
				list.Add( thisArray[i] );
			}

			return list;
		}

		public static T[] Add<T>( this T[] thisArray, T newElement )
		{
			// A null array gives null rather than a one-element array.
			if( thisArray == null )
				return null;

			var newArray = new T[thisArray.Length + 1];
			System.Array.Copy( thisArray, newArray, thisArray.Length );
			newArray[newArray.Length - 1] = newElement;
			return newArray;
		}

		public static T[] Add<T>( this T[] thisArray, params T[] newElements )
		{
			if( thisArray == null )
				return null;

			// The new elements are placed after the copied ones, so [a, b].Add(c, d) gives [a, b,
			// c, d] with c at index 2.
			var newArray = new T[thisArray.Length + newElements.Length];
			System.Array.Copy( thisArray, newArray, thisArray.Length );

			for( int i = 0; i < newElements.Length; i++ )
			{
				newArray[thisArray.Length + i] = newElements[i];
			}

			return newArray;
		}

		public static T[] Remove<T>( this T[] thisArray, int indexToRemove )
		{
			// An index past the end returns the same array instance, not a copy.
			if( indexToRemove >= thisArray.Length )
				return thisArray;

			var newArray = new T[thisArray.Length - 1];
			// Elements before the index keep their slot and later ones shift down by one. Removing
			// index 1 from [a, b, c] writes a to slot 0, skips b and writes c to slot 1.
			for( int i = 0; i < thisArray.Length; i++ )
			{
				if( i < indexToRemove )
					newArray[i] = thisArray[i];
				else if( i > indexToRemove )
					newArray[i - 1] = thisArray[i];
			}

			return newArray;
		}

		public static T[] Remove<T>( this T[] thisArray, T elementToRemove )
		{
			// The array is compacted in place, and each kept element moves down by the number
			// removed so far. Removing a from [a, b, a, c] writes b to 0 and c to 1, then resizes
			// from 4 to 2. Every occurrence is removed and order is kept.
			var newArray = new T[thisArray.Length];
			var timesRemoved = 0;
			for( var i = 0; i < thisArray.Length; i++ )
			{
				if( thisArray[i].Equals( elementToRemove ) )
				{
					timesRemoved++;
					continue;
				}
				newArray[i - timesRemoved] = thisArray[i];
			}
			System.Array.Resize( ref newArray, newArray.Length - timesRemoved );
			return newArray;
		}

		public static T[] Remove<T>( this T[] thisArray, params T[] elementsToRemove )
		{
			// An empty removal list returns the same instance.
			if( elementsToRemove.Length == 0 )
				return thisArray;
			var newArray = new T[thisArray.Length];
			var timesRemoved = 0;
			for( var i = 0; i < thisArray.Length; i++ )
			{
				if( elementsToRemove.Contains( thisArray[i] ) )
				{
					timesRemoved++;
					continue;
				}
				newArray[i - timesRemoved] = thisArray[i];
			}
			System.Array.Resize( ref newArray, newArray.Length - timesRemoved );
			return newArray;
		}

		public static T GetRandomElement<T>( this T[] thisArray, T excludedElement )
		{
			var includedElements = new List<T>( thisArray.Length );
			for( int i = 0; i < thisArray.Length; i++ )
			{
				// object.Equals also copes with null elements or a null excludedElement.
				if( !object.Equals( thisArray[i], excludedElement ) )
					includedElements.Add( thisArray[i] );
			}

			// When every element is excluded, or the array is empty, default(T) is returned.
			if( includedElements.Count == 0 )
				return default( T );

			// The integer Random.Range excludes its upper bound, so the index stays within the
			// list.
			return includedElements[Random.Range( 0, includedElements.Count )];
		}

		public static T GetRandomElement<T>( this T[] thisArray, params T[] excludedElements )
		{
			if( thisArray.Length == 0 )
				return default( T );
			// With no exclusions the pick comes straight from the array, with no filtered copy.
			if( excludedElements.Length == 0 )
				return thisArray[Random.Range( 0, thisArray.Length )];

			var includedElements = new List<T>( thisArray.Length );
			for( int i = 0; i < thisArray.Length; i++ )
			{
				if( !excludedElements.Contains( thisArray[i] ) )
					includedElements.Add( thisArray[i] );
			}

			if( includedElements.Count == 0 )
				return default( T );

			return includedElements[Random.Range( 0, includedElements.Count )];
		}

		public static T[] GetRandomElements<T>( this T[] thisArray, int requestedElementsCount, bool exclusivePicksOnly = true )
		{
			if( thisArray.Length == 0 || requestedElementsCount <= 0 )
				return new T[0];
			// Asking for at least as many unique picks as there are elements returns a shuffled
			// copy of the whole array, so the result can be shorter than requested. Each pick is
			// removed by index, so duplicate values are each kept once.
			if( exclusivePicksOnly && requestedElementsCount >= thisArray.Length )
			{
				// Each pick comes from a shrinking copy made by Remove, so no index is chosen
				// twice. Only the local reference is reassigned, so the caller's array stays
				// unchanged.
				int i = thisArray.Length;
				var selectedElements = new T[i];
				for( int j = 0; j < i; j++ )
				{
					var pickIndex = Random.Range( 0, thisArray.Length );
					selectedElements[j] = thisArray[pickIndex];
					thisArray = thisArray.Remove( pickIndex );
				}
				return selectedElements;
			}

			var splicedArray = new T[requestedElementsCount];
			int randomIndex;
			// Non-exclusive picks may repeat. The no-argument call resolves to the params
			// overload, which picks from the whole array.
			if( !exclusivePicksOnly )
			{
				var k = 0;
				for( ; k < splicedArray.Length; k++ )
				{
					splicedArray[k] = thisArray.GetRandomElement();
				}
				return splicedArray;
			}

			// Rejection sampling runs on indexes, not values. The search covers only the filled
			// prefix, since the unfilled slots hold 0 and would wrongly reject index 0. The loop
			// ends because this branch is reached only when fewer elements are requested than
			// exist. For example, a length of 5 with 3 requested leaves at least 3 free indexes.
			int[] pickedIndexes = new int[requestedElementsCount];
			for( int pickedElementsIndex = 0; pickedElementsIndex < splicedArray.Length; pickedElementsIndex++ )
			{
				do
				{
					randomIndex = Random.Range( 0, thisArray.Length );
				} while( System.Array.IndexOf( pickedIndexes, randomIndex, 0, pickedElementsIndex ) >= 0 );
				pickedIndexes[pickedElementsIndex] = randomIndex;
				splicedArray[pickedElementsIndex] = thisArray[randomIndex];
			}

			return splicedArray;
		}

		public static int IndexOf<T>( this T[] thisArray, T element )
		{
			return System.Array.IndexOf( thisArray, element );
		}

		public static bool Contains<T>( this T[] thisArray, T element )
		{
			return System.Array.IndexOf( thisArray, element ) >= 0;
		}

		public static T[] GetShallowCopy<T>( this T[] thisArray )
		{
			// References are copied, so reference-type elements are shared with the source.
			var shallowCopy = new T[thisArray.Length];
			for( int i = 0; i < thisArray.Length; i++ )
			{
				shallowCopy[i] = thisArray[i];
			}

			return shallowCopy;
		}

		public static T[] GetNewElementsInCollection<T>( this T[] thisArray, T[] previousCollection )
		{
			// Keeps elements of this array that previousCollection lacks, with duplicates and
			// order kept. For example, [a, b, c] against [b] gives [a, c].
			var newElements = new List<T>( thisArray.Length );
			for( int i = 0; i < thisArray.Length; i++ )
			{
				var element = thisArray[i];
				if( previousCollection.IndexOf( element ) == -1 )
					newElements.Add( element );
			}

			return newElements.ToArray();
		}

		public static T[] GetMissingElementsInCollection<T>( this T[] thisArray, T[] previousCollection )
		{
			// This is the reverse direction: it keeps elements of previousCollection that this
			// array lacks. For example, [a, c] against [a, b] gives [b].
			var missingElements = new List<T>( previousCollection.Length );
			for( int i = 0; i < previousCollection.Length; i++ )
			{
				var element = previousCollection[i];
				if( thisArray.IndexOf( element ) == -1 )
					missingElements.Add( element );
			}

			return missingElements.ToArray();
		}

		public static T[] Concat<T>( this T[] thisArray, params T[] newCollection )
		{
			var combinedCollection = new T[thisArray.Length + newCollection.Length];
			for( int i = 0; i < thisArray.Length; i++ )
			{
				combinedCollection[i] = thisArray[i];
			}

			for( int i = 0; i < newCollection.Length; i++ )
			{
				combinedCollection[i + thisArray.Length] = newCollection[i];
			}

			return combinedCollection;
		}

		public static T[] Concat<T>( this T[] thisArray, params T[][] newCollections )
		{
			// The capacity is only an estimate, and the list grows when the added arrays are
			// longer.
			var combinedCollection = new List<T>( ( newCollections.Length + 2 ) * thisArray.Length );

			for( int i = 0; i < thisArray.Length; i++ )
			{
				combinedCollection.Add( thisArray[i] );
			}

			for( int i = 0; i < newCollections.Length; i++ )
			{
				for( int j = 0; j < newCollections[i].Length; j++ )
				{
					combinedCollection.Add( newCollections[i][j] );
				}
			}

			return combinedCollection.ToArray();
		}

		public static T Last<T>( this IList<T> collection )
		{
			// An empty list returns default(T) instead of throwing.
			if( collection.Count <= 0 )
				return default( T );

			return collection[collection.Count - 1];
		}

		/// <summary>
		/// Returns continuous sub-set of the array's elements. 
		/// </summary>
		/// <param name="start">Start index of the sub-set, inclusive.</param>
		/// <param name="count">Number of elements to include starting at start. If left untouched: includes all elements until the end of array.</param>
		public static T[] GetRange<T>( this T[] array, int start, int count = 2147483647 )
		{
			// Count is clamped to the elements left after start, so the default value reads to the
			// end. For example, length 5 with start 2 gives min(2147483647, 3) = 3.
			count = System.Math.Min( count, array.Length - start );

			var subset = new T[count];
			for( int i = 0; i < count; i++ )
			{
				subset[i] = array[start + i];
			}

			return subset;
		}

		public static T GetNextElement<T>( this T[] array, int currentIndex )
		{
			var newIndex = currentIndex + 1;
			// Stepping past the end, or landing below zero, wraps to 0. For example, length 3 with
			// index 2 gives 3, which wraps to 0.
			if( newIndex > array.Length - 1 || newIndex < 0 )
				newIndex = 0;

			return array[newIndex];
		}

		public static T GetNextElement<T>( this T[] array, int currentIndex, out int newIndex )
		{
			newIndex = currentIndex + 1;
			if( newIndex > array.Length - 1 || newIndex < 0 )
				newIndex = 0;

			return array[newIndex];
		}

		public static T GetPreviousElement<T>( this T[] array, int currentIndex )
		{
			// Stepping below zero, or landing past the end, wraps to the last index. For example,
			// length 3 with index 0 gives -1, which becomes 2.
			var newIndex = currentIndex - 1;
			if( newIndex < 0 || newIndex > array.Length - 1 )
				newIndex = array.Length - 1;

			return array[newIndex];
		}

		public static T GetPreviousElement<T>( this T[] array, int currentIndex, out int newIndex )
		{
			newIndex = currentIndex - 1;
			if( newIndex < 0 || newIndex > array.Length - 1 )
				newIndex = array.Length - 1;

			return array[newIndex];
		}

		public static IEnumerable<T> TrimNull<T>( this T[] thisArray )
		{
			// Filtering is deferred, so it reads the array's contents at enumeration time. Because
			// T is unconstrained, the null test ignores any overloaded equality operator.
			// Non-nullable value types always pass.
			var results = thisArray.Where( arrayElement => arrayElement != null );
			foreach( T element in results )
				yield return element;
		}

		public static bool IndexInBounds<T>( this T[] array, int index )
		{
			return index >= 0 && index < array.Length;
		}

		public static bool IndexInBounds<T>( this T[,] array, int index1, int index2 )
		{
			// GetLength(0) gives the first dimension's size and GetLength(1) the second's.
			return index1 >= 0 && index1 < array.GetLength( 0 ) && index2 >= 0 && index2 < array.GetLength( 1 );
		}
	}
}
