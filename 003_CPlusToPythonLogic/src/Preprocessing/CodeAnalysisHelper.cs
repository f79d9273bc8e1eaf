using System.Collections.Generic;

// Code-aware searches used by the macro and typedef replacers: text inside string and
// character literals is skipped, identifiers are matched as whole words.
internal static class CodeAnalysisHelper
{
    internal static bool IsIdentifierChar(char c) => char.IsLetterOrDigit(c) || c == '_';

    // index of the literal end when index starts a string or character literal, otherwise -1
    private static int LiteralEnd(string text, int index)
    {
        char quote = text[index];
        if (quote != '"' && quote != '\'')
            return -1;
        for (int i = index + 1; i < text.Length; i++)
        {
            if (text[i] == '\\')
                i++;
            else if (text[i] == quote)
                return i;
        }
        return text.Length - 1;
    }

    private static bool IsWordAt(string text, int index, int length)
    {
        string word = text.Substring(index, length);
        if (IsIdentifierChar(word[0]) && index > 0 && IsIdentifierChar(text[index - 1]))
            return false;
        return !(IsIdentifierChar(word[^1]) && index + length < text.Length && IsIdentifierChar(text[index + length]));
    }

    private static int Find(string text, string find, int start, bool caseSensitive, bool codeOnly, bool wholeWord)
    {
        if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(find))
            return -1;
        var comparison = caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
        for (int i = 0; i <= text.Length - find.Length; i++)
        {
            if (codeOnly && (find[0] != '"' && find[0] != '\''))
            {
                int end = LiteralEnd(text, i);
                if (end > -1)
                {
                    i = end;
                    continue;
                }
            }
            if (i >= start && string.Compare(text, i, find, 0, find.Length, comparison) == 0 && (!wholeWord || IsWordAt(text, i, find.Length)))
                return i;
        }
        return -1;
    }

    private static string ReplaceAll(string text, string find, string replacement, bool caseSensitive, bool codeOnly, bool wholeWord)
    {
        int index = -1;
        while ((index = Find(text, find, index + 1, caseSensitive, codeOnly, wholeWord)) > -1)
        {
            text = text.Substring(0, index) + replacement + text.Substring(index + find.Length);
            index += replacement.Length - 1;
        }
        return text;
    }

    // an unqualified identifier: an occurrence after '::' names something else
    public static int IndexOfIdentifier(string text, string identifier, int start, bool caseSensitive)
    {
        int index = start - 1;
        while ((index = Find(text, identifier, index + 1, caseSensitive, true, true)) > -1 && index > 1 && text[index - 1] == ':' && text[index - 2] == ':')
        {
        }
        return index;
    }

    public static int NextIndexOfIdentifier(string text, string identifier, int start, bool caseSensitive) => IndexOfIdentifier(text, identifier, start, caseSensitive);

    public static int NextIndexOfCode(string text, string find, int start, bool caseSensitive) => Find(text, find, start, caseSensitive, true, false);

    public static string ReplaceIdentifier(string text, string identifier, string replacement, bool caseSensitive, bool codeOnly) => ReplaceAll(text, identifier, replacement, caseSensitive, codeOnly, true);

    public static string ReplaceInCode(string text, string find, string replacement, bool caseSensitive, bool codeOnly) => ReplaceAll(text, find, replacement, caseSensitive, codeOnly, true);

    public static string ReplaceTextInCode(string text, string find, string replacement, bool caseSensitive, bool codeOnly) => ReplaceAll(text, find, replacement, caseSensitive, codeOnly, false);

    // text starts with find at index (after any whitespace there when skipWhitespace)
    public static bool MatchesAt(string text, int index, string find, bool skipWhitespace, bool caseSensitive)
    {
        if (skipWhitespace)
            while (index < text.Length && char.IsWhiteSpace(text[index]))
                index++;
        return index >= 0 && index + find.Length <= text.Length && string.Compare(text, index, find, 0, find.Length, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase) == 0;
    }

    // text ends with find at endIndex (before any whitespace there when skipWhitespace), find being a whole word
    public static bool MatchesBefore(string text, int endIndex, string find, bool skipWhitespace, bool caseSensitive)
    {
        if (skipWhitespace)
            while (endIndex >= 0 && char.IsWhiteSpace(text[endIndex]))
                endIndex--;
        int start = endIndex - find.Length + 1;
        return start >= 0 && endIndex < text.Length && MatchesAt(text, start, find, false, caseSensitive) && IsWordAt(text, start, find.Length);
    }

    public static bool IsStandaloneIdentifier(string text, string identifier, int index, int length) => index >= 0 && index + length <= text.Length && IsWordAt(text, index, length);

    public static char NextNonSpaceChar(string text, int index)
    {
        for (int i = Math.Max(index, 0); i < text.Length; i++)
            if (!char.IsWhiteSpace(text[i]))
                return text[i];
        return '\0';
    }

    public static char PreviousNonSpaceChar(string text, int index)
    {
        for (int i = Math.Min(index, text.Length - 1); i >= 0; i--)
            if (!char.IsWhiteSpace(text[i]))
                return text[i];
        return '\0';
    }

    public static string GetIndentation(string line) => line.Substring(0, line.Length - line.TrimStart().Length);

    // splits at the delimiter where it stands outside brackets and literals
    public static List<string> SplitCode(string text, char delimiter, bool keepDelimiter)
    {
        var parts = new List<string>();
        int depth = 0, angles = 0, start = 0;
        for (int i = 0; i < text.Length; i++)
        {
            int end = LiteralEnd(text, i);
            if (end > -1 && text[i] != delimiter)
            {
                i = end;
                continue;
            }
            char c = text[i];
            if (c == '(' || c == '[' || c == '{')
                depth++;
            else if ((c == ')' || c == ']' || c == '}') && depth > 0)
                depth--;
            else if (c == '<' && delimiter == ',' && IsTemplateOpen(text, i))
                angles++;
            else if (c == '>' && angles > 0)
                angles--;
            else if (c == delimiter && depth == 0 && angles == 0)
            {
                parts.Add(text.Substring(start, i - start + (keepDelimiter ? 1 : 0)));
                start = i + 1;
            }
        }
        parts.Add(text.Substring(start));
        return parts;
    }

    // '<' directly after an identifier and closed by '>' before any ';' : a template argument list
    private static bool IsTemplateOpen(string text, int index)
    {
        if (!IsIdentifierChar(PreviousNonSpaceChar(text, index - 1)))
            return false;
        int level = 0;
        for (int i = index; i < text.Length; i++)
        {
            if (text[i] == '<') level++;
            else if (text[i] == '>' && --level == 0) return true;
            else if (text[i] == ';' || text[i] == '&' && i + 1 < text.Length && text[i + 1] == '&') return false;
        }
        return false;
    }
}
