/*
 * Whole seconds of a TimeSpan, truncated toward zero, so -1.7 s gives -1.
 */
using System;

namespace Extensions
{
	public static class TimeSpanExtensions
	{
		public static int TotalSecondsInt(this TimeSpan span)
		{
			var totalSeconds = span.TotalSeconds;
			return (int) Math.Truncate(totalSeconds);
		}
	}
}
