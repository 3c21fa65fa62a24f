/*
 * Reads the device language and region; every language other than Japanese maps to English.
 */
using System.Globalization;
using UnityEngine;

// 端末の言語と国を調べる
public class LanguageChecker
{
    //言語データのある言語のコード。日本語以外は英語
    public static string CurrentLanguage()
    {
        if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            return LanguageCode.ja.ToString();
        }
        return LanguageCode.en.ToString();
    }

    //端末の国コード (JP, US...)。分からなければ_UNKNOWN
    public static string CurrentCountry()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        // Neutral cultures such as plain "en", and the invariant culture with its empty name,
        // carry no region to report.
        if (culture.IsNeutralCulture || culture.Name == "")
        {
            return "_UNKNOWN";
        }
        return new RegionInfo(culture.Name).TwoLetterISORegionName;
    }
}
