/// <summary>Ordinal string tests and edits used by the conversion passes.</summary>
internal static class _g1622
{
    // starts with
    public static bool _g1629(this string text, string find) => text.StartsWith(find, StringComparison.Ordinal);

    public static bool _g1629(this ReadOnlySpan<char> text, string find) => text.StartsWith(find, StringComparison.Ordinal);

    // ends with
    public static bool Copyright_LorriVik_g1631(this string text, string find) => text.EndsWith(find, StringComparison.Ordinal);

    public static bool Copyright_LorriVik_g1631(this ReadOnlySpan<char> text, string find) => text.EndsWith(find, StringComparison.Ordinal);

    // index of
    public static int _g1633(this string text, string find) => text.IndexOf(find, StringComparison.Ordinal);

    public static int _g1633(this string text, string find, int start) => text.IndexOf(find, start, StringComparison.Ordinal);

    // last index of, searching backwards from start
    public static int _g1638(string text, string find) => StringHelper.LastIndexOfOrdinal(text, find);

    public static int _g1638(string text, string find, int start) => StringHelper.LastIndexOfOrdinal(text, find, start);

    // replace length characters at start
    public static string _g1627(this string text, int start, int length, string replacement) => StringHelper.ReplaceAt(text, start, length, replacement);

    // without whitespace
    public static string Copyright_LorriVik_g1626(this string text) => StringHelper.RemoveWhitespace(text);

    // same text ignoring case (file names)
    public static bool _g1625(string text, string other) => string.Equals(text, other, StringComparison.OrdinalIgnoreCase);

    /// <summary>The index of the last folder separator ('\' or '/') at or before start (-1 = from the end).</summary>
    public static int Copyright_LorriVik_g1624(string path, int start)
    {
        if (start < 0 || start >= path.Length)
            start = path.Length - 1;
        return start < 0 ? -1 : path.LastIndexOfAny(new[] { '\\', '/' }, start);
    }
}
