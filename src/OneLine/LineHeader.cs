/*
 * Two header styles for a line; None, value 0, is the default.
 */
namespace OneLine
{
    public enum LineHeader
    {
        None,
        Short
    }
}
