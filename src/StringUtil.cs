/*
 * Small string helpers: splitting a camel-case name with a separator, adding English ordinal
 * suffixes, and a null-or-empty extension method.
 */
using System.Text;

public static class StringUtil {
    private static readonly string UPPERCASE_CHARACTER_SET = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";

    /// <summary>
    /// Only ASCII A to Z count as capitals, and the first character never starts a split. So
    /// "FireRedTank" with " " gives "Fire Red Tank", and each capital in a run splits, so "ABc"
    /// gives "A Bc". An empty string returns empty.
    /// </summary>
    public static string InsertCharacterBeforeCaps(string itemName, string seperator) {
        var resultString = new StringBuilder();
        var lastDivideIndex = 0;
        for (var i = 1; i < itemName.Length; i++) {
            if (UPPERCASE_CHARACTER_SET.Contains(itemName[i])) {
                resultString.Append(itemName.Substring(lastDivideIndex, i - lastDivideIndex));
                resultString.Append(seperator);
                lastDivideIndex = i;
            }
        }

        resultString.Append(itemName.Substring(lastDivideIndex, itemName.Length - lastDivideIndex));
        return resultString.ToString();
    }

    public static string AddOrdinalToNumber(int num) {
        // Zero and negative numbers get no suffix.
        if (num <= 0)
            return num.ToString();

        // Endings 11, 12 and 13 take "th" before the last-digit rule is applied, so 112 gives
        // "112th" while 122 gives "122nd".
        switch (num % 100) {
            case 11:
            case 12:
            case 13:
                return num + "th";
        }

        switch (num % 10) {
            case 1: return num + "st";
            case 2: return num + "nd";
            case 3: return num + "rd";
            default: return num + "th";
        }
    }

    public static bool IsNullOrEmpty(this string text) {
        return string.IsNullOrEmpty(text);
    }
}
