/// <summary>
/// Thin ordinal wrappers over StringHelper. IndexOfText treats a negative start as 0 and returns -1
/// once start reaches the end. FindText searches backwards, by default from the end, since
/// int.MaxValue is clamped. StartsWithWord requires a word boundary after the word at index 0.
/// </summary>
internal static class StringOps
{
    internal static string ReplaceRange(string text, int start, int length, string replacement) => StringHelper.ReplaceRange(text, start, length, replacement);

    internal static int IndexOfText(string text, string find, int start)
    {
        return start >= text.Length ? -1 : text.IndexOf(find, System.Math.Max(start, 0), System.StringComparison.Ordinal);
    }

    // searches backwards from start (from the end when no start is given)
    internal static int FindText(string text, string find, int start = int.MaxValue) => StringHelper.LastIndexOfOrdinal(text, find, start);

    internal static bool EndsWithText(string text, string ending) => StringHelper.EndsWithOrdinal(text, ending);

    internal static bool StartsWithWord(string text, string word) => StringHelper.StartsAt(text, 0, word, false, true);
}
