/// <summary>Reading words, identifiers and qualified names (a::b, a.b) out of code.</summary>
internal static class WordHelper
{
    public static bool IsWordChar(char c) => StringHelper.IsWordChar(c);

    /// <summary>
    /// The underscore counts as a letter, so identifiers such as "_x" are valid.
    /// </summary>
    public static bool IsLetter(char c) => char.IsLetter(c) || c == '_';

    /// <summary>
    /// The first character must be a letter or an underscore, and every character after it must be
    /// a word character.
    /// </summary>
    public static bool IsIdentifier(string text) => !string.IsNullOrEmpty(text) && IsLetter(text[0]) && text.All(IsWordChar);

    /// <summary>The identifier that starts at index (empty when none).</summary>
    public static string GetIdentifierAt(string text, int index)
    {
        int end = index;
        while (end < text.Length && IsWordChar(text[end]))
            end++;
        // The scan runs first, and a start at a non-word char or a digit then yields "". For
        // example, in "a 9b" index 2 gives "".
        return index < 0 || end == index || char.IsDigit(text[index]) ? "" : text.Substring(index, end - index);
    }

    public static string GetTokenAt(string text, int index) => GetIdentifierAt(text, index);

    /// <summary>The word at or after start, skipping whitespace.</summary>
    public static string GetNextWord(string text, int start)
    {
        // Whitespace is skipped forward before the identifier is read, so GetNextWord("  foo(", 0)
        // gives "foo".
        while (start < text.Length && start >= 0 && char.IsWhiteSpace(text[start]))
            start++;
        return start < 0 || start >= text.Length ? "" : GetIdentifierAt(text, start);
    }

    /// <summary>The word ending at end (-1 = end of text), skipping trailing whitespace.</summary>
    public static string GetLastWord(string text, int end)
    {
        // Any out-of-range end, including -1, means the last character.
        if (end < 0 || end >= text.Length)
            end = text.Length - 1;
        while (end >= 0 && char.IsWhiteSpace(text[end]))
            end--;
        int start = end;
        // This walks back over word characters only. If text ends with "foo  ", the result is
        // "foo". If the last non-blank character is ")", the result is empty.
        while (start >= 0 && IsWordChar(text[start]))
            start--;
        return text.Substring(start + 1, end - start);
    }

    public static string GetWordEndingAt(string text, int end) => GetLastWord(text, end);

    /// <summary>
    /// Returns 2 for "::", 1 for ".", and 0 otherwise.
    /// </summary>
    private static int QualifierLength(string text, int index) =>
        index + 1 < text.Length && text[index] == ':' && text[index + 1] == ':' ? 2 : index < text.Length && text[index] == '.' ? 1 : 0;

    /// <summary>The qualified name (a::b.c) at or after start, skipping whitespace.</summary>
    public static string GetFirstQualifiedWord(string text, int start)
    {
        while (start < text.Length && start >= 0 && char.IsWhiteSpace(text[start]))
            start++;
        if (start < 0 || start >= text.Length)
            return "";
        int end = start;
        while (end < text.Length)
        {
            // A qualifier is taken only when a word character follows it. So "a::b." gives "a::b",
            // and "a::" gives "a".
            if (IsWordChar(text[end]))
                end++;
            else if (QualifierLength(text, end) > 0 && end + QualifierLength(text, end) < text.Length && IsWordChar(text[end + QualifierLength(text, end)]))
                end += QualifierLength(text, end);
            else
                break;
        }
        // A leading global qualifier is kept. For example, "::std::x" gives "::" followed by the
        // recursive result "std::x".
        if (end == start && QualifierLength(text, start) == 2)
            return "::" + GetFirstQualifiedWord(text, start + 2);
        return text.Substring(start, end - start);
    }

    /// <summary>The qualified name ending at end (-1 = end of text), skipping trailing whitespace.</summary>
    public static string GetLastQualifiedWord(string text, int end)
    {
        if (end < 0 || end >= text.Length)
            end = text.Length - 1;
        while (end >= 0 && char.IsWhiteSpace(text[end]))
            end--;
        int start = end;
        while (start >= 0)
        {
            // The backward walk accepts "." only after a word character and "::" only as a pair.
            // For example, "x = ns::a.b" with end -1 gives "ns::a.b".
            if (IsWordChar(text[start]))
                start--;
            else if (text[start] == '.' && start > 0 && IsWordChar(text[start - 1]))
                start--;
            else if (text[start] == ':' && start > 0 && text[start - 1] == ':')
                start -= 2;
            else
                break;
        }
        // When the character at end is not part of a name, start equals end and the result is
        // empty.
        return text.Substring(start + 1, end - start);
    }
}
