/*
 * Thin wrappers that give the cleanup pass its Common names for StringHelper routines, passing
 * their arguments on unchanged. RemoveWhite and the literal checks are the exceptions and hold
 * their own logic. The literal checks trim the text and test that it is exactly one string or
 * character literal, with an optional encoding prefix.
 */
using System.Collections.Generic;

// The string members of Common that the cleanup pass calls.
internal static partial class Common
{
    internal static bool StringStartsWith(string text, int index, string token, bool skipWhitespace, bool matchCase) => StringHelper.StartsAt(text, index, token, skipWhitespace, matchCase);

    internal static bool StringStartsWith(string text, int index, char c, bool skipWhitespace) => StringHelper.StartsAt(text, index, c, skipWhitespace);

    /// <summary>
    /// True when text holds at least one character not in chars; it is the negation of
    /// StringHelper.ContainsOnly.
    /// </summary>
    internal static bool ContainsCharsOtherThan(string text, string chars) => !StringHelper.ContainsOnly(text, chars);

    internal static string ReplaceString(string text, string find, string replacement, bool wholeWord, bool matchCase) => StringHelper.ReplaceText(text, find, replacement, wholeWord, matchCase);

    /// <summary>
    /// Makes the same StringHelper.ReplaceText call as ReplaceString, so a change to that routine
    /// changes both.
    /// </summary>
    internal static string ReplaceStringAll(string text, string find, string replacement, bool wholeWord, bool matchCase) => StringHelper.ReplaceText(text, find, replacement, wholeWord, matchCase);

    // outside string and character literals only
    internal static string ReplaceStringN(string text, string find, string replacement, bool wholeWord, bool matchCase) => StringHelper.ReplaceWordKeepOutsideStrings(text, find, replacement, wholeWord, matchCase);

    internal static string GetIndent(string line) => StringHelper.GetIndentation(line);

    internal static char GetFirstNWSChar(string text, int index) => StringHelper.NextNonSpaceChar(text, index);

    internal static int IndexOf(string text, string find, int start, bool matchCase) => StringHelper.IndexOfUnquoted(text, find, start, matchCase);

    internal static int IndexOf(string text, char find, int start) => StringHelper.IndexOfUnquoted(text, find, start);

    internal static int IndexOfWord(string text, string word, int start, bool matchCase) => StringHelper.IndexOfWord(text, word, start, matchCase);

    internal static bool IsInQuotes(string text, int index) => StringHelper.IsInQuotesOrComment(text, index);

    internal static List<string> ConvertStringToList(string code) => StringHelper.SmartSplit(code);

    // the top-level parts, empty ones included
    internal static List<string> SplitWithAllElements(string text, char separator, bool trimEntries) => StringHelper.SplitTopLevel(text, separator, trimEntries);

    // no trailing white space, and '#  define' -> '#define'
    internal static void RemoveWhite(ref string line)
    {
        // Example: "  #  define X  " loses its trailing spaces, trimmed is "#  define X", and the
        // result is "  #define X". The length test guards trimmed[1], so a lone "#" is left alone.
        line = line.TrimEnd();
        string trimmed = line.TrimStart();
        if (trimmed.Length > 1 && trimmed[0] == '#' && char.IsWhiteSpace(trimmed[1]))
            line = line.Substring(0, line.Length - trimmed.Length) + "#" + trimmed.Substring(1).TrimStart();
    }

    // one string literal, e.g. "text" or L"text"
    internal static bool IsQuoted_String(string text) => IsSingleLiteral(text.Trim(), '"');

    /// <summary>
    /// Character-literal counterpart with the same prefix rules and a single quote, e.g. 'a' or
    /// L'a'.
    /// </summary>
    internal static bool IsSingleQuoted_String(string text) => IsSingleLiteral(text.Trim(), '\'');

    private static bool IsSingleLiteral(string text, char quote)
    {
        int start = text.IndexOf(quote);
        // Rejects text whose first quote is neither at the start nor after one of the prefixes L,
        // u, U or u8, text that does not end with the quote, and one-character text. Otherwise the
        // end that TextUtil.LiteralEnd reports from the first quote must be the last character.
        if (start == -1 || !text.EndsWith(quote) || text.Length < 2 || !(start == 0 || text.Substring(0, start) is "L" or "u" or "U" or "u8"))
            return false;
        return TextUtil.LiteralEnd(text, start) == text.Length - 1;
    }
}
