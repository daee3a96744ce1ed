/*
 * Modes for a spreadsheet update; None is 0, the default value.
 */
namespace I2.Loc
{
    public enum eSpreadsheetUpdateMode { None, Replace, Merge, AddNewTerms }
}
