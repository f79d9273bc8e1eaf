/// <summary>Ordinal string tests and edits used by the conversion passes.</summary>
internal static class OrdinalStringExtensions
{
    // starts with
    public static bool StartsWithExact(this string text, string find) => text.StartsWith(find, StringComparison.Ordinal);

    public static bool StartsWithExact(this ReadOnlySpan<char> text, string find) => text.StartsWith(find, StringComparison.Ordinal);

    // ends with
    public static bool EndsWithExact(this string text, string find) => text.EndsWith(find, StringComparison.Ordinal);

    public static bool EndsWithExact(this ReadOnlySpan<char> text, string find) => text.EndsWith(find, StringComparison.Ordinal);

    // index of
    public static int IndexOfExact(this string text, string find) => text.IndexOf(find, StringComparison.Ordinal);

    public static int IndexOfExact(this string text, string find, int start) => text.IndexOf(find, start, StringComparison.Ordinal);

    // last index of, searching backwards from start
    public static int LastIndexOfText(string text, string find) => StringHelper.LastIndexOfOrdinal(text, find);

    public static int LastIndexOfText(string text, string find, int start) => StringHelper.LastIndexOfOrdinal(text, find, start);

    // replace length characters at start
    public static string ReplaceCharactersAt(this string text, int start, int length, string replacement) => StringHelper.ReplaceAt(text, start, length, replacement);

    // without whitespace
    public static string WithoutWhitespace(this string text) => StringHelper.RemoveWhitespace(text);

    // same text ignoring case (file names)
    public static bool EqualsIgnoringCase(string text, string other) => string.Equals(text, other, StringComparison.OrdinalIgnoreCase);

    /// <summary>The index of the last folder separator ('\' or '/') at or before start (-1 = from the end).</summary>
    public static int LastFolderSeparator(string path, int start)
    {
        if (start < 0 || start >= path.Length)
            start = path.Length - 1;
        return start < 0 ? -1 : path.LastIndexOfAny(new[] { '\\', '/' }, start);
    }
}
