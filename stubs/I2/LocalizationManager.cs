// Stand-in for the I2 Localization plug-in (package not here).
using System;
using System.Collections.Generic;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public delegate void OnLocalizeCallback();

        /// <summary>Raised after the enabled Localize components were updated to a new language.</summary>
        public static event OnLocalizeCallback OnLocalizeEvent;

        private static readonly List<Localize> _localizes = new List<Localize>();
        private static LanguageSourceData _source;
        private static string _currentLanguage;

        /// <summary>The language source, loaded on first use; its first language is the starting one.</summary>
        private static LanguageSourceData Source
        {
            get
            {
                if (_source == null)
                {
                    _source = LanguageSourceData.LoadFromResources();
                    // This stub always starts on the table's first language; I2 first looks for a
                    // language saved from an earlier run, then for the system language, and uses
                    // the first language only after those.
                    _currentLanguage = _source.Languages[0];
                }

                return _source;
            }
        }

        private static void EnsureLoaded()
        {
            _ = Source;
        }

        /// <summary>Setting a language the source does not have (even discarding the region) leaves it unchanged.</summary>
        public static string CurrentLanguage
        {
            get
            {
                EnsureLoaded();
                return _currentLanguage;
            }
            set
            {
                string supported = GetSupportedLanguage(value, true);
                if (!string.IsNullOrEmpty(supported) && supported != _currentLanguage)
                {
                    // The choice lives only in this static field, whereas I2 also saves it so the
                    // next run starts in it.
                    _currentLanguage = supported;
                    LocalizeAll();
                }
            }
        }

        public static List<string> GetAllLanguages(bool SkipDisabled = true)
        {
            // SkipDisabled is ignored: the JSON table cannot mark a language disabled, while I2
            // leaves disabled ones out when it is true.
            return new List<string>(Source.Languages);
        }

        public static bool HasLanguage(string Language, bool AllowDiscartingRegion = true, bool Initialize = true, bool SkipDisabled = true)
        {
            return GetSupportedLanguage(Language, AllowDiscartingRegion) != null;
        }

        /// <summary>The term's text in the current language, or null when it has none.</summary>
        public static string GetTranslation(string Term)
        {
            TryGetTranslation(Term, out string translation);
            return translation;
        }

        public static string GetTermTranslation(string Term)
        {
            return GetTranslation(Term);
        }

        public static bool TryGetTranslation(string Term, out string Translation)
        {
            LanguageSourceData source = Source;
            return source.TryGetTranslation(Term, source.GetLanguageIndex(_currentLanguage), out Translation);
        }

        internal static void Register(Localize localize)
        {
            if (!_localizes.Contains(localize))
            {
                _localizes.Add(localize);
            }
        }

        internal static void Unregister(Localize localize)
        {
            _localizes.Remove(localize);
        }

        private static void LocalizeAll()
        {
            foreach (Localize localize in _localizes.ToArray())
            {
                if (localize != null)
                {
                    localize.OnLocalize(true);
                }
            }

            OnLocalizeEvent?.Invoke();
        }

        private static string GetSupportedLanguage(string language, bool allowDiscardingRegion)
        {
            if (string.IsNullOrEmpty(language))
            {
                return null;
            }

            List<string> languages = Source.Languages;
            foreach (string candidate in languages)
            {
                if (string.Equals(candidate, language, StringComparison.OrdinalIgnoreCase))
                {
                    return candidate;
                }
            }

            if (allowDiscardingRegion)
            {
                string baseName = WithoutRegion(language);
                foreach (string candidate in languages)
                {
                    if (string.Equals(WithoutRegion(candidate), baseName, StringComparison.OrdinalIgnoreCase))
                    {
                        return candidate;
                    }
                }
            }

            return null;
        }

        private static string WithoutRegion(string language)
        {
            int index = language.IndexOf('(');
            return (index < 0 ? language : language.Substring(0, index)).Trim();
        }
    }
}
