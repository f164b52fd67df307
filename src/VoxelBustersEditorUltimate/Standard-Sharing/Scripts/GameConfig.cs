using System.Globalization;
using UnityEngine;

public static class GameConfig
{
    /// <summary>The two-letter code of the device language, as the feedback mail reports it.</summary>
    public static string ToCountryCode(SystemLanguage language)
    {
        foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.NeutralCultures))
        {
            if (culture.EnglishName == language.ToString())
            {
                return culture.TwoLetterISOLanguageName.ToUpper();
            }
        }
        return "";
    }
}
