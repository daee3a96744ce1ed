/*
 * Plural categories numbered from Zero at 0 up to Plural at 5.
 */
namespace I2.Loc
{
    public enum ePluralType : int
    {
       Zero	, One, Two, Few, Many, Plural
    }
}
