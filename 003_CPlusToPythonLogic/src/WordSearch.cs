/*
 * Gives clearer names to helpers elsewhere by forwarding to CPlusTypeConversion,
 * CSharpTypeConversion and StringHelper unchanged. There are three groups: word and prefix/suffix
 * searches, parenthesis matching, and small string edits. Beyond choosing fixed arguments, none of
 * them adds logic.
 */
using System.Collections.Generic;

// Word and bracket searches of the declaration classes (ClassDeclaration, GlobalMember); string and
// character literals are skipped, 'wholeWord' needs identifier boundaries around the match.
internal static class WordSearch
{
    public static int IndexOfWord(string text, string word, int start, bool skipLiterals) => CPlusTypeConversion.CPlusIndexOfWord(text, word, start, skipLiterals);

    /// <summary>
    /// This makes the same call as IndexOfWord, so keywords and ordinary words are searched alike.
    /// </summary>
    public static int IndexOfKeyword(string text, string keyword, int start, bool skipLiterals) => CPlusTypeConversion.CPlusIndexOfWord(text, keyword, start, skipLiterals);

    public static bool EndsWithAt(string text, int index, char value, bool skipWhitespace) => CPlusTypeConversion.CSharpEndsWith(text, index, value, skipWhitespace);

    public static bool EndsWithAt(string text, int index, string value, bool skipWhitespace, bool wholeWord) => CPlusTypeConversion.CSharpEndsWith(text, index, value, skipWhitespace, wholeWord);

    public static bool StartsWithAt(string text, int index, string value, bool skipWhitespace, bool wholeWord) => CPlusTypeConversion.CPlusStartsWithAny(text, index, value, skipWhitespace, wholeWord);

    public static char NextNonBlankChar(string text, int index) => StringHelper.NextNonSpaceChar(text, index);

    public static List<string> SplitOutsideBrackets(string text, char separator, bool removeEmpty) => CPlusTypeConversion.CPlus_Split(text, separator, removeEmpty);
}

internal static class ParenthesisMatcher
{
    /// <summary>
    /// FindClosing passes the pair in order with step 1. FindOpening passes it reversed with -1, so
    /// it walks back from a ')'.
    /// </summary>
    public static int FindClosing(string text, int openIndex) => CSharpTypeConversion.MatchBracket(text, openIndex, '(', ')', 1);

    public static int FindOpening(string text, int closeIndex) => CSharpTypeConversion.MatchBracket(text, closeIndex, ')', '(', -1);

    public static string GetContents(string text, int openIndex, int closeIndex) => CSharpTypeConversion.CPlusSubstring(text, openIndex, closeIndex);
}

internal static class StringEdit
{
    public static int FindWord(string text, string word) => FindWord(text, word, 0);

    /// <summary>
    /// FindWord always passes true, so it skips literals.
    /// </summary>
    public static int FindWord(string text, string word, int start) => CPlusTypeConversion.CPlusIndexOfWord(text, word, start, true);

    /// <summary>
    /// The match is tested at index 0 without skipping whitespace, and it must be a whole word. So
    /// "newX" does not start with "new".
    /// </summary>
    public static bool StartsWithWord(string text, string word) => CPlusTypeConversion.CPlusStartsWithAny(text, 0, word, false, true);

    public static string Replace(string text, int index, int length, string replacement) => StringHelper.ReplaceAt(text, index, length, replacement);
}
