// Stand-in for the I2 Localization plug-in (package not here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace I2.Loc
{
    /// <summary>
    /// A table of terms by language, read from Resources/I2Languages.json beside the build output:
    /// {"languages": ["English", ...], "terms": {"Category/Term": ["text in English", ...], ...}}.
    /// </summary>
    public class LanguageSourceData
    {
        public const string FileName = "I2Languages.json";

        private readonly List<string> _languages = new List<string>();
        private readonly Dictionary<string, string[]> _terms = new Dictionary<string, string[]>(StringComparer.Ordinal);

        public List<string> Languages => _languages;

        public static LanguageSourceData LoadFromResources()
        {
            var source = new LanguageSourceData();
            string path = Path.Combine(AppContext.BaseDirectory, "Resources", FileName);
            if (File.Exists(path))
            {
                source.Read(File.ReadAllText(path));
            }
            else
            {
                UnityEngine.Debug.LogWarning("I2 Localization: no language source at " + path);
            }

            if (source._languages.Count == 0)
            {
                source._languages.Add("English");
            }

            return source;
        }

        private void Read(string json)
        {
            using JsonDocument document = JsonDocument.Parse(json);
            JsonElement root = document.RootElement;
            if (root.TryGetProperty("languages", out JsonElement languages))
            {
                foreach (JsonElement language in languages.EnumerateArray())
                {
                    _languages.Add(language.GetString());
                }
            }

            if (root.TryGetProperty("terms", out JsonElement terms))
            {
                foreach (JsonProperty term in terms.EnumerateObject())
                {
                    var texts = new string[_languages.Count];
                    int i = 0;
                    foreach (JsonElement text in term.Value.EnumerateArray())
                    {
                        if (i < texts.Length)
                        {
                            texts[i] = text.ValueKind == JsonValueKind.String ? text.GetString() : null;
                        }

                        i++;
                    }

                    _terms[term.Name] = texts;
                }
            }
        }

        public int GetLanguageIndex(string language)
        {
            return _languages.IndexOf(language);
        }

        /// <summary>False with null when the term or its text in that language is missing or empty, as I2 does.</summary>
        public bool TryGetTranslation(string term, int languageIndex, out string translation)
        {
            translation = null;
            if (term == null || languageIndex < 0 || !_terms.TryGetValue(term, out string[] texts))
            {
                return false;
            }

            if (!string.IsNullOrEmpty(texts[languageIndex]))
            {
                translation = texts[languageIndex];
                return true;
            }

            return false;
        }
    }
}
