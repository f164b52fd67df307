// Stand-in for I2 Localization (I2.Loc): no language source ships, so a term translates to itself; the current
// language is kept in PlayerPrefs, so it lasts across starts.
using UnityEngine;

namespace I2.Loc
{
    public static class ScriptLocalization
    {
        public static string Get(string Term) => Term;
    }

    public static class LocalizationManager
    {
        const string DefaultLanguage = "English", LanguageKey = "I2 CurrentLanguage";
        public static string CurrentLanguage
        {
            get => PlayerPrefs.GetString(LanguageKey, DefaultLanguage);
            set => PlayerPrefs.SetString(LanguageKey, value);
        }
    }
}
