/*
 * Reports whether a string holds any character from the Arabic Unicode script.
 */
using System.Text.RegularExpressions;

public static class LocalizationUtils
{
    private static readonly Regex RtlLanguageRegex = new Regex(@"\p{Arabic}");

    public static bool HaveRtlLanguageSymbol(string source)
    {
        return RtlLanguageRegex.IsMatch(source);
    }
}
