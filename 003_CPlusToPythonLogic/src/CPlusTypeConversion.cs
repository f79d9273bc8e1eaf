/*
 * Provides the text scanning used by the C++ statement converters. Find is the shared search
 * behind the index, replace and word helpers. It tracks the open quote so that literal contents
 * can be skipped, and IsWordAt checks identifier boundaries. CPlus_Split and MatchBracket count
 * bracket depth and ignore the '>' of "->". Every method works only on its arguments, and
 * replacements return or assign new strings.
 */
using System.Collections.Generic;
using System.Text;

// Text scanning helpers of the C++ statement converters (CPlusStatementTypeBase, CPlusFriendBase).
// 'skipLiterals' means that matches inside string and character literals are ignored.
internal static class CPlusTypeConversion
{
    public static string CPlusIndentation => PythonIndentation.IndentUnit;

    internal static bool IsIdentifierChar(char c) => StringHelper.IsWordChar(c);

    // index of the first code position at or after 'start' where 'value' occurs; literals skipped when asked
    internal static int Find(string text, string value, int start, bool skipLiterals, bool wholeWord)
    {
        // A null text or an empty value never matches, so the result is -1.
        if (string.IsNullOrEmpty(value) || text == null)
            return -1;
        // This holds the delimiter of the literal the scan is inside, and '\0' means it is outside
        // any literal.
        char quote = '\0';
        // The scan begins at 0 rather than at start, so a literal opened before start still hides
        // matches that lie after start.
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (skipLiterals && quote != '\0')
            {
                // A backslash skips the next character, so an escaped quote does not close the
                // literal.
                if (c == '\\') i++;
                else if (c == quote) quote = '\0';
                continue;
            }
            if (i >= start && string.CompareOrdinal(text, i, value, 0, value.Length) == 0
                && (!wholeWord || IsWordAt(text, i, value.Length)))
                return i;
            // The opening quote is recorded only after the match test, so a value that begins with
            // a quote can still be found at that quote.
            if (skipLiterals && (c == '"' || c == '\''))
                quote = c;
        }
        return -1;
    }

    internal static bool IsWordAt(string text, int index, int length)
    {
        // A boundary is required only where the matched text itself starts or ends with an
        // identifier character. "int" inside "print" fails, while an operator such as "+=" always
        // passes.
        if (IsIdentifierChar(text[index]) && index > 0 && IsIdentifierChar(text[index - 1]))
            return false;
        int end = index + length;
        return !(IsIdentifierChar(text[end - 1]) && end < text.Length && IsIdentifierChar(text[end]));
    }

    public static int CPlusIndexOfWord(string text, string word, int start, bool skipLiterals) => Find(text, word, start, skipLiterals, true);

    public static int CSharpIndexOf(string text, string value, int start, bool skipLiterals) => Find(text, value, start, skipLiterals, false);

    public static int CSharpIndexOf(string text, char value, int start) => Find(text, value.ToString(), start, true, false);

    public static char CPlusGetChar(string text, int index) => index >= 0 && index < text.Length ? text[index] : '\0';

    // replaces the first (or every) whole-word occurrence
    public static string CPlus_ReplaceWord(string text, string word, string replacement, bool replaceAll, bool skipLiterals) => Replace(text, word, replacement, replaceAll, skipLiterals, true);

    public static string CPlus_Replace(string text, string value, string replacement, bool replaceAll, bool skipLiterals) => Replace(text, value, replacement, replaceAll, skipLiterals, false);

    internal static string Replace(string text, string value, string replacement, bool replaceAll, bool skipLiterals, bool wholeWord)
    {
        int index = 0;
        while ((index = Find(text, value, index, skipLiterals, wholeWord)) > -1)
        {
            text = text.Remove(index, value.Length).Insert(index, replacement);
            // The index moves past the inserted text, so a replacement that contains the value is
            // not matched again. Replacing "a" with "aa" in "a a", with every match, gives "aa aa"
            // and ends.
            index += replacement.Length;
            if (!replaceAll)
                break;
        }
        return text;
    }

    // does the text, from 'start' (after leading white space when asked), begin with 'value'?
    public static bool CPlusStartsWithAny(string text, int start, string value, bool skipLeadingWhitespace, bool wholeWord)
    {
        if (skipLeadingWhitespace)
            while (start < text.Length && char.IsWhiteSpace(text[start]))
                start++;
        // The length check comes before the ordinal compare, so a value longer than the rest of
        // the text simply gives false.
        if (start + value.Length > text.Length || string.CompareOrdinal(text, start, value, 0, value.Length) != 0)
            return false;
        return !wholeWord || IsWordAt(text, start, value.Length);
    }

    // does the text up to 'index' (before trailing white space when asked) end with 'value'?
    public static bool CSharpEndsWith(string text, int index, char value, bool skipTrailingWhitespace) => CSharpEndsWith(text, index, value.ToString(), skipTrailingWhitespace, false);

    public static bool CSharpEndsWith(string text, int index, string value, bool skipTrailingWhitespace, bool wholeWord)
    {
        // Here index is the last character included, and it is clamped to the end of the text. For
        // ("f(x) ", 9, ')', true) it becomes 4, the trailing space is skipped to 3, and the ')'
        // there matches.
        if (index >= text.Length)
            index = text.Length - 1;
        if (skipTrailingWhitespace)
            while (index >= 0 && char.IsWhiteSpace(text[index]))
                index--;
        int start = index + 1 - value.Length;
        if (start < 0 || string.CompareOrdinal(text, start, value, 0, value.Length) != 0)
            return false;
        return !wholeWord || IsWordAt(text, start, value.Length);
    }

    public static string CPlusLeadingWhitespace(string text) => StringHelper.LeadingWhitespace(text);

    // splits at separators that are outside brackets and literals; parts are not trimmed
    public static List<string> CPlus_Split(string text, char separator, bool removeEmpty)
    {
        var parts = new List<string>();
        // depth counts open brackets of every kind, '<' included, and a separator splits only at
        // depth 0. "a, f(b, c), d" gives "a", " f(b, c)" and " d".
        int depth = 0, begin = 0;
        char quote = '\0';
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (quote != '\0')
            {
                if (c == '\\') i++;
                else if (c == quote) quote = '\0';
            }
            else if (c == '"' || c == '\'') quote = c;
            else if (c == '(' || c == '[' || c == '{' || c == '<') depth++;
            else if ((c == ')' || c == ']' || c == '}' || (c == '>' && (i == 0 || text[i - 1] != '-'))) && depth > 0) depth--;
            else if (c == separator && depth == 0)
            {
                parts.Add(text.Substring(begin, i - begin));
                begin = i + 1;
            }
        }
        // The text after the last separator is always added, so an empty text gives one empty part
        // unless removeEmpty drops it.
        parts.Add(text.Substring(begin));
        if (removeEmpty)
            parts.RemoveAll(part => part.Trim().Length == 0);
        return parts;
    }

    public static void CPlusRemoveMultipleSpaces(ref string text)
    {
        var result = new StringBuilder();
        char quote = '\0';
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            // A space is dropped only outside literals, when the previous kept character is a
            // space and the index is past the leading indentation. "    x  =  1" becomes "    x =
            // 1".
            if (quote == '\0' && c == ' ' && result.Length > 0 && result[result.Length - 1] == ' ' && i >= CPlusLeadingWhitespace(text).Length)
                continue;
            // A quote preceded by a backslash does not end the literal.
            if (quote != '\0' && c == quote && text[i - 1] != '\\') quote = '\0';
            else if (quote == '\0' && (c == '"' || c == '\'')) quote = c;
            result.Append(c);
        }
        text = result.ToString();
    }

    public static string CPlusReplaceLeadingText(string text, string oldText, string newText) => text.StartsWith(oldText) ? newText + text.Substring(oldText.Length) : text;
}

internal static class CSharpTypeConversion
{
    // index of the bracket that closes (forward) or opens (backward) the bracket at 'index'
    internal static int MatchBracket(string text, int index, char open, char close, int step)
    {
        // An index outside the text gives -1.
        if (index < 0 || index >= text.Length)
            return -1;
        // Literal positions, quotes included, are marked in a forward pass over the whole text
        // first, so a backward search (step -1) can skip them too.
        bool[] inLiteral = new bool[text.Length];
        char quote = '\0';
        for (int i = 0; i < text.Length; i++)
        {
            inLiteral[i] = quote != '\0' || text[i] == '"' || text[i] == '\'';
            if (quote != '\0') { if (text[i] == '\\') { i++; if (i < text.Length) inLiteral[i] = true; } else if (text[i] == quote) quote = '\0'; }
            else if (text[i] == '"' || text[i] == '\'') quote = text[i];
        }
        int depth = 0;
        for (int i = index; i >= 0 && i < text.Length; i += step)
        {
            // Literal characters and the '>' of "->" are passed over without changing the depth.
            if (inLiteral[i] || (text[i] == '>' && i > 0 && text[i - 1] == '-'))
                continue;
            // In a backward search, 'open' is the closing character, such as ']' or ')'. In
            // "List<Map<int>>" from the '<' at 4, the depth goes 1, 2, 1, 0, and 13 is returned.
            // If text[index] is not 'open', the depth is still 0 after the first step, so index
            // itself is returned.
            if (text[i] == open) depth++;
            else if (text[i] == close) depth--;
            if (depth == 0)
                return i;
        }
        return -1;
    }

    public static int CPlusIndexOfMatchingRightAngleBracket(string text, int leftIndex) => MatchBracket(text, leftIndex, '<', '>', 1);

    public static int CSharpIndexOfMatchingLeftBracket(string text, int rightIndex) => MatchBracket(text, rightIndex, ']', '[', -1);

    // index of the '(' that opens the parenthesis closed at 'closeIndex'
    public static int CSharpLastIndexOf(string text, int closeIndex) => MatchBracket(text, closeIndex, ')', '(', -1);

    // the text between two bracket positions
    public static string CPlusSubstring(string text, int openIndex, int closeIndex) => text.Substring(openIndex + 1, closeIndex - openIndex - 1);
}

internal static class CPlusCharacterSupport
{
    // count -1: removes everything but the last word (the declared name)
    public static string CSharpRemove(string text, int count)
    {
        string words = text.TrimEnd();
        int start = words.Length;
        // '~' is taken as part of the name, so a destructor name stays whole.
        while (start > 0 && (CPlusTypeConversion.IsIdentifierChar(words[start - 1]) || words[start - 1] == '~'))
            start--;
        if (count < 0)
            return words.Substring(start);
        return words.Substring(0, System.Math.Max(0, words.Length - count));
    }

    /// <summary>
    /// An index outside the text gives an empty string instead of throwing.
    /// </summary>
    public static string CPlusGetCharText(string text, int index) => index >= 0 && index < text.Length ? text[index].ToString() : "";

    public static bool IsLetterOrUnderscore(char c) => char.IsLetter(c) || c == '_';
}

internal static class CPlusStringSupport
{
    public static bool StartsWithText(string text, string value) => StringHelper.StartsWithOrdinal(text, value);

    public static bool EndsWithText(string text, string value) => StringHelper.EndsWithOrdinal(text, value);

    /// <summary>
    /// The search starts at 0, matches whole words only and skips string and character literals.
    /// </summary>
    public static int IndexOfWholeWord(string text, string word) => CPlusTypeConversion.CPlusIndexOfWord(text, word, 0, true);
}
