/*
 * Marks whether a translation is normal or auto-translated, stored in one byte.
 */
namespace I2.Loc
{
    public enum TranslationFlag : byte
    {
        Normal = 1,
        AutoTranslated = 2
    }
}
