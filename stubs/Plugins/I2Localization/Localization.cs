// Stand-in for I2 Localization (I2.Loc): no language source ships, so a term translates to itself; the current
// language is kept.
using UnityEngine;

namespace I2.Loc
{
    public static class ScriptLocalization
    {
        public static string Get(string Term) => Term;
    }

    public static class LocalizationManager
    {
        const string DefaultLanguage = "English";
        static LocalizationManager() { EngineLoop.ResetHooks += () => CurrentLanguage = DefaultLanguage; }
        public static string CurrentLanguage { get; set; } = DefaultLanguage;
    }
}
