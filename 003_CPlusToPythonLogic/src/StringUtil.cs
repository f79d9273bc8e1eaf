// Ordinal string tests of the statement helpers (Common).
internal static class StringUtil
{
    internal static bool StartsWithOrdinal(string text, string value) => StringHelper.StartsWithOrdinal(text, value);

    internal static bool EndsWithOrdinal(string text, string value) => StringHelper.EndsWithOrdinal(text, value);

    internal static int IndexOfOrdinal(string text, string value, int startIndex = 0) => startIndex > text.Length ? -1 : StringHelper.IndexOfOrdinal(text, value, startIndex);

    // backwards from startIndex (from the end when none is given), like string.LastIndexOf
    internal static int LastIndexOfOrdinal(string text, string value, int startIndex = int.MaxValue)
    {
        if (text.Length == 0)
            return value.Length == 0 ? 0 : -1;
        return text.LastIndexOf(value, System.Math.Min(startIndex, text.Length - 1), System.StringComparison.Ordinal);
    }

    internal static string RemoveWhitespace(string text) => StringHelper.RemoveWhitespace(text);
}
