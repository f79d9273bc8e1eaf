internal static class StringOps
{
    internal static string ReplaceRange(string text, int start, int length, string replacement)
    {
        return text.Substring(0, start) + replacement + text.Substring(start + length);
    }

    internal static int IndexOfText(string text, string find, int start)
    {
        return start >= text.Length ? -1 : text.IndexOf(find, System.Math.Max(start, 0), System.StringComparison.Ordinal);
    }

    // searches backwards from start (from the end when no start is given)
    internal static int FindText(string text, string find, int start = int.MaxValue)
    {
        if (text.Length == 0)
            return -1;
        int from = System.Math.Min(start, text.Length - 1);
        return from < 0 ? -1 : text.LastIndexOf(find, from, System.StringComparison.Ordinal);
    }

    internal static bool EndsWithText(string text, string ending) => text.EndsWith(ending, System.StringComparison.Ordinal);

    internal static bool StartsWithWord(string text, string word)
    {
        if (!text.StartsWith(word, System.StringComparison.Ordinal))
            return false;
        return !TextUtil.IsIdentifierChar(word[^1]) || text.Length == word.Length || !TextUtil.IsIdentifierChar(text[word.Length]);
    }
}
