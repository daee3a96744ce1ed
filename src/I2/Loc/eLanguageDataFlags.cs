/*
 * Bit values 1, 2 and 4 for language data states, combinable by bitwise OR.
 */
namespace I2.Loc
{
    public enum eLanguageDataFlags                     { DISABLED=(1<<0), KEEP_LOADED=(1<<1), NOT_LOADED=(1<<2) }
}
