/*
 * Removes the last lengthToTrim characters, doing nothing when the builder is empty or shorter
 * than that count.
 */
using System.Text;

namespace Extensions
{
	public static class StringBuilderExtensions
	{
		public static void TrimEnd(this StringBuilder thisStringBuilder, int lengthToTrim)
		{
			if (thisStringBuilder.Length == 0 || lengthToTrim > thisStringBuilder.Length)
			{
				return;
			}

			thisStringBuilder.Remove(thisStringBuilder.Length - lengthToTrim, lengthToTrim);
		}
	}
}
