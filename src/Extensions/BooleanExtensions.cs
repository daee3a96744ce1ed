/*
 * Converts a bool to 1 for true and 0 for false.
 */
namespace Extensions
{
	public static class BooleanExtensions
	{
		public static int ToInt( this bool thisBool )
		{
			return thisBool ? 1 : 0;
		}
	}
}
