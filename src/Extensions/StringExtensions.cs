/*
 * String helpers for capitalising the first character, splitting on string separators and wrapping
 * text in rich-text color tags.
 */
using UnityEngine;

namespace Extensions
{
	public static class StringExtensions
	{
		public static string ToLowerWithFirstUpper(this string thisString)
		{
			// Needs at least one character, as Substring(0, 1) throws on an empty string.
			string firstLetter = thisString.Substring(0, 1).ToUpper();
			string temp = thisString.Substring(1).ToLower();

			return firstLetter + temp;
		}
		
		public static string ToFirstUpper(this string thisString)
		{
			return thisString.Substring(0, 1).ToUpper() + thisString.Substring(1);
		}

		public static string[] Split(this string thisString, params string[] strings)
		{
			// The instance overload with an options argument is chosen here, so this does not
			// recurse; empty pieces are dropped.
			return thisString.Split(strings, System.StringSplitOptions.RemoveEmptyEntries);
		}

		public static string WrapInColorTag(this string text, Color color)
		{
			if (string.IsNullOrEmpty(text))
			{
				return "";
			}

			return "<color=#" + ColorUtility.ToHtmlStringRGB(color) + ">" + text + "</color>";
		}
		
		public static string WrapInDebugColorTag(this string text, Color color)
		{
			if (string.IsNullOrEmpty(text))
			{
				return "";
			}

			// Outside the editor the text comes back untagged.
			if (!Application.isEditor)
			{
				return text;
			}

			return "<color=#" + ColorUtility.ToHtmlStringRGB(color) + ">" + text + "</color>";
		}
	}
}
