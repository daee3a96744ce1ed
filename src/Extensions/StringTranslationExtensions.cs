/*
 * Looks up localized text for a term through LocalizationManager. The non-empty variants fall back
 * to the term itself when the lookup is null or empty, and TranslateAndReplace then fills its
 * {0}-style placeholders.
 */
using I2.Loc;

namespace Extensions
{
	public static class StringTranslationExtensions
	{
		public static string Translate(this string thisString, bool keepEmpty = true)
		{
			string translated = LocalizationManager.GetTranslation(thisString);

			if (keepEmpty == false && string.IsNullOrEmpty(translated))
			{
				return thisString;
			}

			return translated;
		}

		public static string TranslateNonEmpty(this string thisString)
		{
			return Translate(thisString, false);
		}

		public static string TranslateAndReplace(this string thisString, params string[] replacements)
		{
			return string.Format(Translate(thisString,false), replacements);
		}
	}
}
