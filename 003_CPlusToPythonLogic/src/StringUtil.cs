// Ordinal string tests of the statement helpers (Common).
internal static class StringUtil
{
    internal static bool StartsWithOrdinal(string text, string value) => text.StartsWith(value, System.StringComparison.Ordinal);

    internal static bool EndsWithOrdinal(string text, string value) => text.EndsWith(value, System.StringComparison.Ordinal);

    internal static int IndexOfOrdinal(string text, string value, int startIndex = 0)
    {
        return startIndex > text.Length ? -1 : text.IndexOf(value, startIndex, System.StringComparison.Ordinal);
    }

    // backwards from startIndex (from the end when none is given), like string.LastIndexOf
    internal static int LastIndexOfOrdinal(string text, string value, int startIndex = int.MaxValue)
    {
        if (text.Length == 0)
            return value.Length == 0 ? 0 : -1;
        return text.LastIndexOf(value, System.Math.Min(startIndex, text.Length - 1), System.StringComparison.Ordinal);
    }

    internal static string RemoveWhitespace(string text)
    {
        System.Text.StringBuilder result = new System.Text.StringBuilder(text.Length);
        foreach (char c in text)
        {
            if (!char.IsWhiteSpace(c))
                result.Append(c);
        }
        return result.ToString();
    }
}
