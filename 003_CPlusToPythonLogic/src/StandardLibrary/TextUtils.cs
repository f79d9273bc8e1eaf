using System.Collections.Generic;

/// <summary>The code text scanning of the standard library conversions, on top of StringHelper and Brackets.</summary>
internal static class TextUtils
{
    public static string IndentUnit => OutputFormatting.IndentText;

    internal static bool IsWordChar(char c) => StringHelper.IsWordChar(c);

    /// <summary>Index of the closing quote of the literal opening at index, or index itself when no literal opens there.</summary>
    internal static int SkipLiteral(string text, int index) => text[index] != '"' && text[index] != '\'' ? index : TextUtil.LiteralEnd(text, index);

    internal static bool IsInsideLiteral(string text, int index) => StringHelper.IsInQuotesOrComment(text, index);

    internal static int FindClosing(string text, int open) => Brackets.FindClosingBracket(text, open);

    internal static int FindOpening(string text, int close) => Brackets.FindOpening(text, close);

    public static int IndexOfWord(string text, string word, int start, bool matchCase) => StringHelper.IndexOfWord(text, word, start, matchCase);

    /// <summary>Index of value outside literals; a whole word is not matched as the last part of a qualified name (printf in std::printf).</summary>
    public static int IndexOfOutsideStrings(string text, string value, int start, bool wholeWord) => wholeWord && value.Length > 0 && IsWordChar(value[0]) ? CodeAnalysisHelper.IndexOfIdentifier(text, value, start, true) : StringHelper.Search(text, value, start, true, wholeWord, true);

    public static int IndexOfOutsideStrings(string text, char value, int start) => StringHelper.IndexOfUnquoted(text, value, start);

    /// <summary>
    /// ReplaceAll and ReplaceWord both make the same StringHelper.ReplaceWord call.
    /// </summary>
    public static string ReplaceAll(string text, string find, string replacement, bool wholeWord, bool matchCase) => StringHelper.ReplaceWord(text, find, replacement, wholeWord, matchCase);

    public static string ReplaceWord(string text, string find, string replacement, bool wholeWord, bool matchCase) => StringHelper.ReplaceWord(text, find, replacement, wholeWord, matchCase);

    public static char NextNonSpaceChar(string text, int index) => StringHelper.NextNonSpaceChar(text, index);

    public static char PreviousNonSpaceChar(string text, int index) => StringHelper.PreviousNonSpaceChar(text, index);

    public static bool StartsWithAt(string text, int index, string value, bool skipSpaces, bool matchCase) => StringHelper.StartsAt(text, index, value, skipSpaces, matchCase);

    public static bool StartsWithAt(string text, int index, char value, bool skipSpaces) => StringHelper.StartsAt(text, index, value, skipSpaces);

    public static bool EndsWithAt(string text, int index, string value, bool skipSpaces, bool matchCase) => StringHelper.EndsAt(text, index, value, skipSpaces, matchCase);

    public static bool EndsWithAt(string text, int index, char value, bool skipSpaces) => StringHelper.EndsAt(text, index, value, skipSpaces);

    public static List<string> SplitOutsideBrackets(string text, char separator, bool trimItems) => StringHelper.SplitTopLevel(text, separator, trimItems);

    public static string GetIndentation(string line) => StringHelper.GetIndentation(line);

    public static int CountOccurrences(string text, string value) => StringHelper.CountOf(text, value);

    public static string Repeat(int count, string text) => StringHelper.Repeat(count, text);
}

internal static class StringUtils
{
    public static string ReplaceRange(string text, int start, int length, string replacement) => StringHelper.ReplaceRange(text, start, length, replacement);
    public static string ReplaceCharAt(string text, int index, char replacement) => StringHelper.ReplaceRange(text, index, 1, replacement.ToString());
    public static bool StartsWithOrdinal(string text, string value) => StringHelper.StartsWithOrdinal(text, value);
    public static bool EndsWithOrdinal(string text, string value) => StringHelper.EndsWithOrdinal(text, value);
    public static int IndexOfOrdinal(string text, string value) => StringHelper.IndexOfOrdinal(text, value);
    /// <summary>
    /// A start past the end gives -1, and a negative start is taken as 0.
    /// </summary>
    public static int IndexOfOrdinal(string text, string value, int start) => start > text.Length ? -1 : StringHelper.IndexOfOrdinal(text, value, System.Math.Max(start, 0));
    public static int LastIndexOfOrdinal(string text, string value) => StringHelper.LastIndexOfOrdinal(text, value);
    public static int LastIndexOfOrdinal(string text, string value, int start) => StringHelper.LastIndexOfOrdinal(text, value, start);
    public static string RemoveWhitespace(string text) => StringHelper.RemoveWhitespace(text);
}
