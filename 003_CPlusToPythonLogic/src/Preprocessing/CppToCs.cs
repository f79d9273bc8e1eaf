/*
 * Gives the translator short string operations, most of which forward to CodeAnalysisHelper,
 * StringHelper or the bracket helpers under the names the translator uses. A few do their own
 * scanning: the bounds-checked IndexOfEx overloads, GetLastWord, GetNextWord and the quote
 * matchers. None of the methods keeps state.
 */
using System.Collections.Generic;

// Text scanning of the C++ translator (Translator.cs); also called as string extensions there.
internal static class CppToCs
{
    public const string CppObscuredBoolName = "DorbevoObscuredBool";

    /// <summary>
    /// This overloads string.StartsWith through its index parameter. With skipWhitespace,
    /// whitespace at index is passed over before the comparison.
    /// </summary>
    public static bool StartsWith(this string text, int index, string find, bool skipWhitespace, bool caseSensitive) => CodeAnalysisHelper.MatchesAt(text, index, find, skipWhitespace, caseSensitive);

    // find ends at endIndex
    public static bool IsString(string text, int endIndex, string find, bool skipWhitespace, bool caseSensitive) => CodeAnalysisHelper.MatchesAt(text, endIndex - find.Length + 1, find, skipWhitespace, caseSensitive);

    /// <summary>
    /// Every part is trimmed afterwards, so the result is trimmed even when trimEntries is false.
    /// </summary>
    public static List<string> DelimitStringAndTrim(string text, char delimiter, bool trimEntries) => CodeAnalysisHelper.SplitCode(text, delimiter, trimEntries).Select(part => part.Trim()).ToList();

    /// <summary>
    /// A start below zero, or at or past the end, gives -1 instead of reaching string.IndexOf. When
    /// caseSensitive is false, the comparison uses OrdinalIgnoreCase.
    /// </summary>
    public static int IndexOfEx(this string text, string find, int start = 0, bool caseSensitive = true) =>
        start < 0 || start >= text.Length ? -1 : text.IndexOf(find, start, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);

    public static int IndexOfEx(this string text, char find, int start) => start < 0 || start >= text.Length ? -1 : text.IndexOf(find, start);

    /// <summary>
    /// A whole-word search that skips occurrences preceded by "::".
    /// </summary>
    public static int IndexOfWholeWord(this string text, string word, int start, bool caseSensitive) => CodeAnalysisHelper.IndexOfIdentifier(text, word, start, caseSensitive);

    public static char GetCharAt(this string text, int index) => CPlusTypeConversion.CPlusGetChar(text, index);

    // the last non-blank character at or before index
    public static char GetPrecedingCharAt(this string text, int index) => CodeAnalysisHelper.PreviousNonSpaceChar(text, index);

    public static bool IsLetter(char c) => char.IsLetter(c);

    /// <summary>
    /// Unlike IsLetter, this counts '_' as well.
    /// </summary>
    public static bool IsAlpha(char c) => char.IsLetter(c) || c == '_';

    /// <summary>
    /// The trimmed text needs at least two characters, so a lone '"' is not quoted.
    /// </summary>
    public static bool IsQuoted(string text) => text.Trim().Length > 1 && text.Trim()[0] == '"' && text.Trim()[^1] == '"';

    // the text found at index starts a word
    public static bool IsValidPartRemaining(string text, int index) => index == 0 || !CodeAnalysisHelper.IsIdentifierChar(text[index - 1]);

    // the opening bracket of the one closing at index
    public static int ReverseIndexOfEx(string text, int index) => text.MatchingOpenParen(index);

    // the last word ending at or before endIndex (-1: the end of the text)
    public static string GetLastWord(string text, int endIndex)
    {
        // A negative endIndex means the end of the text.
        int end = endIndex < 0 ? text.Length - 1 : endIndex;
        // Walks back over non-identifier characters to the word's last character, then back to its
        // first. For "foo(bar) " with -1 the result is "bar", and text with no identifier
        // character gives "".
        while (end >= 0 && !CodeAnalysisHelper.IsIdentifierChar(text[end]))
            end--;
        int start = end;
        while (start > 0 && CodeAnalysisHelper.IsIdentifierChar(text[start - 1]))
            start--;
        return end < 0 ? "" : text.Substring(start, end + 1 - start);
    }

    public static string GetNextWord(string text, int start)
    {
        // Skips forward to the first identifier character and takes the run that follows. "  (x1 +
        // y" from 0 gives "x1", and with no word left the result is "".
        while (start < text.Length && !CodeAnalysisHelper.IsIdentifierChar(text[start]))
            start++;
        int end = start;
        while (end < text.Length && CodeAnalysisHelper.IsIdentifierChar(text[end]))
            end++;
        return start < text.Length ? text.Substring(start, end - start) : "";
    }

    /// <summary>
    /// Replaces whole words only, through StringHelper.ReplaceWord.
    /// </summary>
    public static string ReplaceEx(this string text, string find, string replacement, bool caseSensitive, bool codeOnly) => CodeAnalysisHelper.ReplaceIdentifier(text, find, replacement, caseSensitive, codeOnly);

    public static string ReplaceSubstring(this string text, int index, int length, string replacement) => StringHelper.ReplaceAt(text, index, length, replacement);

    public static string GetFrontSpaces(this string text) => CodeAnalysisHelper.GetIndentation(text);

    /// <summary>
    /// Takes the first space- or tab-separated word after the leading whitespace. "  int x" gives
    /// "int", and blank text gives "".
    /// </summary>
    public static string GetFirstWord(this string text) => text.TrimStart().Split(' ', '\t')[0];

    public static int MatchingCloseParen(this string text, int openIndex) => CPlusToPythonLogic.BracketHelperFunctions.indexOfClosingBracket(text, openIndex);

    /// <summary>
    /// Both closing-bracket searches call the same helper, so the two names behave alike.
    /// </summary>
    public static int MatchingCloseAngle(this string text, int openIndex) => CPlusToPythonLogic.BracketHelperFunctions.indexOfClosingBracket(text, openIndex);

    // the bracket opening the one closing at closeIndex
    public static int MatchingOpenParen(this string text, int closeIndex) => Brackets.FindMatchingOpen(text, closeIndex);

    private static int MatchingQuote(string text, int index, char quote)
    {
        // Gives -1 unless index holds the quote character itself.
        if (index < 0 || index >= text.Length || text[index] != quote)
            return -1;
        for (int i = index + 1; i < text.Length; i++)
        {
            // A backslash skips the character after it, so an escaped quote does not close the
            // literal. In the six characters quote, a, backslash, quote, b, quote, the call from 0
            // skips the quote at 3 and returns 5.
            if (text[i] == '\\')
                i++;
            else if (text[i] == quote)
                return i;
        }
        // An unterminated literal gives -1.
        return -1;
    }

    public static int MatchingDoubleQuote(this string text, int index) => MatchingQuote(text, index, '"');

    public static int MatchingSingleQuote(this string text, int index) => MatchingQuote(text, index, '\'');

    public static string InnerTextInsideBracesRaw(this string text, int openIndex, int closeIndex) => CPlusToPythonLogic.BracketHelperFunctions.getStringBetweenIndexes(text, openIndex, closeIndex);

    /// <summary>
    /// The same text as the raw form, trimmed.
    /// </summary>
    public static string InnerTextInsideBraces(this string text, int openIndex, int closeIndex) => text.InnerTextInsideBracesRaw(openIndex, closeIndex).Trim();

    public static string InnerTextInsideBraces(this string text, int openIndex) => text.InnerTextInsideBraces(openIndex, text.MatchingCloseParen(openIndex));
}
