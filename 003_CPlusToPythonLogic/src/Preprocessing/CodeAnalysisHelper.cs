using System.Collections.Generic;

// Code-aware searches used by the macro and typedef replacers: string and character literals (and comments)
// are skipped, identifiers are matched as whole words. The scanning itself is StringHelper's.
internal static class CodeAnalysisHelper
{
    internal static bool IsIdentifierChar(char c) => IdentifierHelper.IsIdentifierChar(c);

    // an unqualified identifier: an occurrence after '::' names something else
    public static int IndexOfIdentifier(string text, string identifier, int start, bool caseSensitive)
    {
        int index = start - 1;
        while ((index = StringHelper.IndexOfWord(text, identifier, index + 1, caseSensitive)) > 1 && text[index - 1] == ':' && text[index - 2] == ':')
        {
        }
        return index;
    }

    public static int NextIndexOfIdentifier(string text, string identifier, int start, bool caseSensitive) => IndexOfIdentifier(text, identifier, start, caseSensitive);

    public static int NextIndexOfCode(string text, string find, int start, bool caseSensitive) => StringHelper.IndexOfUnquoted(text, find, start, caseSensitive);

    public static string ReplaceIdentifier(string text, string identifier, string replacement, bool caseSensitive, bool codeOnly) => StringHelper.ReplaceWord(text, identifier, replacement, true, caseSensitive);

    public static string ReplaceInCode(string text, string find, string replacement, bool caseSensitive, bool codeOnly) => StringHelper.ReplaceWord(text, find, replacement, true, caseSensitive);

    public static string ReplaceTextInCode(string text, string find, string replacement, bool caseSensitive, bool codeOnly) => StringHelper.ReplaceText(text, find, replacement, false, caseSensitive);

    // text starts with find at index (after any whitespace there when skipWhitespace)
    public static bool MatchesAt(string text, int index, string find, bool skipWhitespace, bool caseSensitive)
    {
        if (skipWhitespace)
            while (index >= 0 && index < text.Length && char.IsWhiteSpace(text[index]))
                index++;
        return index >= 0 && index + find.Length <= text.Length && string.Compare(text, index, find, 0, find.Length, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase) == 0;
    }

    // text ends with find at endIndex (before any whitespace there when skipWhitespace)
    public static bool MatchesBefore(string text, int endIndex, string find, bool skipWhitespace, bool caseSensitive) => StringHelper.EndsAt(text, endIndex, find, skipWhitespace, caseSensitive);

    public static bool IsStandaloneIdentifier(string text, string identifier, int index, int length) =>
        index >= 0 && index + length <= text.Length && (index == 0 || !IsIdentifierChar(text[index - 1])) && (index + length == text.Length || !IsIdentifierChar(text[index + length]));

    public static char NextNonSpaceChar(string text, int index) => StringHelper.NextNonSpaceChar(text, index);

    public static char PreviousNonSpaceChar(string text, int index) => StringHelper.PreviousNonSpaceChar(text, index);

    public static string GetIndentation(string line) => StringHelper.GetIndentation(line);

    // splits at the delimiter where it stands outside brackets and literals
    public static List<string> SplitCode(string text, char delimiter, bool trimEntries) => StringHelper.SplitTopLevel(text, delimiter, trimEntries);
}
