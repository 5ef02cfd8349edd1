// Stand-in for I2 Localization (I2.Loc), the localization package: LocalizationManager knows the languages and
// terms of the small data file that ships with the game (Resources "I2Languages": a JSON file of languages with
// their codes and of terms with one text per language). A missing term has no translation (null), as in I2.
// The chosen language is remembered in PlayerPrefs "I2 Language", as I2 does.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;
using Object = UnityEngine.Object;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public delegate void OnLocalizeCallback();
        public static event OnLocalizeCallback OnLocalizeEvent;

        // No right-to-left language ships with the game; kept for the callers that set it.
        public static bool IsRight2Left = false;

        const string DataFile = "I2Languages";
        const string PrefKey = "I2 Language";

        sealed class Language
        {
            public string Name;
            public string Code;
        }

        static List<Language> s_Languages;
        static Dictionary<string, string[]> s_Terms;
        static string s_CurrentLanguage = string.Empty;
        static string s_CurrentCode = string.Empty;

        public static string CurrentLanguage
        {
            get { Initialize(); return s_CurrentLanguage; }
            set
            {
                Initialize();
                Language lang = Find(value, true);
                if (lang != null && lang.Name != s_CurrentLanguage) SetLanguageAndCode(lang);
            }
        }

        public static string CurrentLanguageCode
        {
            get { Initialize(); return s_CurrentCode; }
            set
            {
                Initialize();
                if (value == s_CurrentCode) return;
                Language lang = FindByCode(value, true);
                if (lang != null) SetLanguageAndCode(lang);
            }
        }

        public static List<string> GetAllLanguages(bool SkipDisabled = true)
        {
            Initialize();
            var names = new List<string>();
            // SkipDisabled is ignored and every language in the data file is listed, whereas I2
            // leaves out disabled languages when it is true.
            foreach (Language lang in s_Languages) names.Add(lang.Name);
            return names;
        }

        // The language name for a code ("en-US"); without exactMatch a code of another region ("en-GB") matches too.
        public static string GetLanguageFromCode(string Code, bool exactMatch = true)
        {
            Initialize();
            Language lang = FindByCode(Code, exactMatch);
            return lang != null ? lang.Name : null;
        }

        public static string GetLanguageCode(string Language)
        {
            Initialize();
            Language lang = Find(Language, false);
            return lang != null ? lang.Code : string.Empty;
        }

        // AllowDiscartingRegion: "English (Canada)" matches "English".
        public static bool HasLanguage(string Language, bool AllowDiscartingRegion = true, bool Initialize = true, bool SkipDisabled = true)
        {
            // The Initialize and SkipDisabled arguments are ignored: the data is loaded and every
            // language counts, unlike in I2.
            LocalizationManager.Initialize();
            return Find(Language, AllowDiscartingRegion) != null;
        }

        public static string GetTermTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true,
            bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
        {
            return GetTranslation(Term, FixForRTL, maxLineLengthForRTL, ignoreRTLnumbers, applyParameters, localParametersRoot, overrideLanguage);
        }

        public static string GetTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true,
            bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
        {
            string translation;
            // The right-to-left arguments are passed on but unused, so the text is never reordered
            // for a right-to-left language, unlike in I2.
            TryGetTranslation(Term, out translation, FixForRTL, maxLineLengthForRTL, ignoreRTLnumbers, applyParameters, localParametersRoot, overrideLanguage);
            return translation;
        }

        // False, with a null translation, when the data file has no such term.
        public static bool TryGetTranslation(string Term, out string Translation, bool FixForRTL = true, int maxLineLengthForRTL = 0,
            bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
        {
            Initialize();
            Translation = null;
            string[] texts;
            if (string.IsNullOrEmpty(Term) || !s_Terms.TryGetValue(Term, out texts)) return false;
            Language lang = string.IsNullOrEmpty(overrideLanguage) ? Find(s_CurrentLanguage, false) : Find(overrideLanguage, true);
            int index = lang != null ? s_Languages.IndexOf(lang) : 0;
            if (index >= 0 && index < texts.Length && !string.IsNullOrEmpty(texts[index])) Translation = texts[index];
            else Translation = texts.Length > 0 ? texts[0] : string.Empty; // untranslated: the first language's text
            if (applyParameters && localParametersRoot != null) Translation = ApplyLocalizationParams(Translation, localParametersRoot);
            return true;
        }

        // Updates every active Localize component, then raises OnLocalizeEvent.
        public static void LocalizeAll(bool Force = false)
        {
            foreach (Localize loc in Object.FindObjectsOfType<Localize>()) loc.OnLocalize(Force);
            OnLocalizeEvent?.Invoke();
        }

        // Replaces each {[NAME]} with the value that a LocalizationParamsManager on root holds for NAME.
        internal static string ApplyLocalizationParams(string translation, GameObject root)
        {
            if (string.IsNullOrEmpty(translation) || root == null || translation.IndexOf("{[", StringComparison.Ordinal) < 0) return translation;
            foreach (ILocalizationParamsManager manager in root.GetComponents<ILocalizationParamsManager>())
            {
                int start = 0;
                while ((start = translation.IndexOf("{[", start, StringComparison.Ordinal)) >= 0)
                {
                    int end = translation.IndexOf("]}", start, StringComparison.Ordinal);
                    if (end < 0) break;
                    string value = manager.GetParameterValue(translation.Substring(start + 2, end - start - 2));
                    if (value == null) { start = end + 2; continue; }
                    translation = translation.Substring(0, start) + value + translation.Substring(end + 2);
                    start += value.Length;
                }
            }
            return translation;
        }

        static void SetLanguageAndCode(Language lang)
        {
            s_CurrentLanguage = lang.Name;
            s_CurrentCode = lang.Code;
            PlayerPrefs.SetString(PrefKey, lang.Name);
            LocalizeAll(true);
        }

        static Language Find(string name, bool allowDiscardingRegion)
        {
            if (string.IsNullOrEmpty(name)) return null;
            foreach (Language lang in s_Languages)
                if (string.Equals(lang.Name, name, StringComparison.OrdinalIgnoreCase)) return lang;
            if (!allowDiscardingRegion) return null;
            string bare = WithoutRegion(name);
            foreach (Language lang in s_Languages)
                if (string.Equals(WithoutRegion(lang.Name), bare, StringComparison.OrdinalIgnoreCase)) return lang;
            return null;
        }

        static Language FindByCode(string code, bool exactMatch)
        {
            if (string.IsNullOrEmpty(code)) return null;
            foreach (Language lang in s_Languages)
                if (string.Equals(lang.Code, code, StringComparison.OrdinalIgnoreCase)) return lang;
            if (exactMatch) return null;
            string bare = code.Split('-')[0];
            foreach (Language lang in s_Languages)
                if (string.Equals(lang.Code.Split('-')[0], bare, StringComparison.OrdinalIgnoreCase)) return lang;
            return null;
        }

        static string WithoutRegion(string name)
        {
            int i = name.IndexOfAny(new[] { '(', '[' });
            return (i < 0 ? name : name.Substring(0, i)).Trim();
        }

        // Loads the data file once; the start language is the remembered one, else the device's, else the first.
        static void Initialize()
        {
            if (s_Languages != null) return;
            s_Languages = new List<Language>();
            s_Terms = new Dictionary<string, string[]>();
            var asset = Resources.Load<TextAsset>(DataFile);
            if (asset == null)
            {
                Debug.LogWarning("I2 Localization: no Resources/" + DataFile + " data file; no language is known");
                return;
            }
            using (JsonDocument doc = JsonDocument.Parse(asset.text))
            {
                foreach (JsonElement l in doc.RootElement.GetProperty("languages").EnumerateArray())
                    s_Languages.Add(new Language { Name = l.GetProperty("name").GetString(), Code = l.GetProperty("code").GetString() });
                foreach (JsonProperty term in doc.RootElement.GetProperty("terms").EnumerateObject())
                {
                    var texts = new List<string>();
                    foreach (JsonElement text in term.Value.EnumerateArray()) texts.Add(text.GetString());
                    s_Terms[term.Name] = texts.ToArray();
                }
            }
            if (s_Languages.Count == 0) return;
            Language start = Find(PlayerPrefs.GetString(PrefKey, string.Empty), false) ?? Find(SystemLanguageName(), true) ?? s_Languages[0];
            s_CurrentLanguage = start.Name;
            s_CurrentCode = start.Code;
        }

        static string SystemLanguageName()
        {
            switch (Application.systemLanguage)
            {
                case SystemLanguage.ChineseSimplified: return "Chinese (Simplified)";
                case SystemLanguage.ChineseTraditional: return "Chinese (Traditional)";
                default: return Application.systemLanguage.ToString();
            }
        }
    }
}
