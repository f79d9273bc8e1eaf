/*
 * Line-oriented versions of the literal-aware helpers with a simpler scanner than StringHelper.
 * LiteralEnd finds a closing quote, and IndexOf, the replacements and SplitTopLevel jump over
 * quoted text with it, but they treat comments as code. Searches begin at the given start without
 * looking back, so start must not fall inside a literal. Several members forward to StringHelper
 * or CodeAnalysisHelper.
 */
using System.Collections.Generic;

// Line-level text helpers of the passes: they skip string and character literals when asked to.
internal static class TextUtil
{
    internal static List<string> SplitLines(string code) => StringHelper.SmartSplit(code);

    internal static bool IsIdentifierChar(char c) => StringHelper.IsWordChar(c);

    // the end of the string or character literal that starts at index
    internal static int LiteralEnd(string text, int index)
    {
        // Returns the index of the closing quote itself, not past it, so a caller's i++ continues
        // after the literal. A backslash skips one character, newlines do not stop the scan, and
        // an unclosed literal ends at the last index.
        char quote = text[index];
        for (int i = index + 1; i < text.Length; i++)
        {
            if (text[i] == '\\')
                i++;
            else if (text[i] == quote)
                return i;
        }
        return text.Length - 1;
    }

    // the index of text at or after start; codeOnly skips literals, wholeWord needs identifier boundaries
    internal static int IndexOf(string line, string text, int start, bool wholeWord, bool codeOnly)
    {
        if (string.IsNullOrEmpty(text))
            return -1;
        for (int i = System.Math.Max(start, 0); i <= line.Length - text.Length; i++)
        {
            char c = line[i];
            // A quote right after a digit is taken as a digit separator (1'000) and read as code.
            // When text itself starts with the same quote, the opening quote is returned as the
            // match instead of being skipped.
            if (codeOnly && (c == '"' || c == '\'') && !(c == '\'' && i > 0 && char.IsDigit(line[i - 1])))
            {
                if (text[0] == c)
                    return i;
                i = LiteralEnd(line, i);
                continue;
            }
            if (string.CompareOrdinal(line, i, text, 0, text.Length) != 0)
                continue;
            if (wholeWord)
            {
                // Boundaries are checked only at edges of text that are identifier characters, so
                // "+=" needs none while "int" does not match inside "print".
                if (IsIdentifierChar(text[0]) && i > 0 && IsIdentifierChar(line[i - 1]))
                    continue;
                int end = i + text.Length;
                if (IsIdentifierChar(text[^1]) && end < line.Length && IsIdentifierChar(line[end]))
                    continue;
            }
            return i;
        }
        return -1;
    }

    internal static int IndexOfWord(string line, string word, int start, bool codeOnly) => IndexOf(line, word, start, true, codeOnly);

    internal static int IndexOfCode(string line, string text, int start, bool codeOnly) => IndexOf(line, text, start, false, codeOnly);

    internal static string ReplaceAll(string line, string find, string replacement, bool wholeWord, bool codeOnly)
    {
        int pos = 0;
        while ((pos = IndexOf(line, find, pos, wholeWord, codeOnly)) > -1)
        {
            line = line.Substring(0, pos) + replacement + line.Substring(pos + find.Length);
            // Continuing after the inserted replacement keeps a replacement that contains find
            // from matching again: replacing "a" with "aa" finishes after one pass.
            pos += replacement.Length;
        }
        return line;
    }

    internal static string ReplaceFirst(string line, string find, string replacement, bool wholeWord, bool codeOnly)
    {
        int pos = IndexOf(line, find, 0, wholeWord, codeOnly);
        return pos == -1 ? line : line.Substring(0, pos) + replacement + line.Substring(pos + find.Length);
    }

    // whether text stands at index (after any white space when skipWhiteSpace is set)
    internal static bool HasCharAt(string line, int index, string text, bool skipWhiteSpace, bool matchCase = true) => CodeAnalysisHelper.MatchesAt(line, index, text, skipWhiteSpace, matchCase);

    internal static bool HasCharAt(string line, int index, char c, bool skipWhiteSpace) => HasCharAt(line, index, c.ToString(), skipWhiteSpace);

    // a converted line loses its trailing white space and statement terminator
    internal static string TrimLine(string line)
    {
        line = line.TrimEnd();
        // Each trailing ';' and the whitespace before it are removed in turn: "x = 1; ;  " becomes
        // "x = 1".
        while (line.EndsWith(';') && IndexOfCode(line, ";", line.Length - 1, true) == line.Length - 1)
            line = line.Substring(0, line.Length - 1).TrimEnd();
        return line;
    }

    internal static char NextNonSpaceChar(string line, int index) => StringHelper.NextNonSpaceChar(line, index);

    internal static char PreviousNonSpaceChar(string line, int index) => StringHelper.PreviousNonSpaceChar(line, index);

    // '<' opens template arguments when a name stands right before it (a comparison has spaces or no name)
    private static bool IsTemplateOpen(string text, int index)
    {
        // Example: "vector<int" counts as an opening, while "a < b", "a<=b" and "a<<b" do not.
        return index > 0 && IsIdentifierChar(text[index - 1]) && index + 1 < text.Length && text[index + 1] != ' ' && text[index + 1] != '=' && text[index + 1] != '<';
    }

    // splits at the separators that are outside brackets and literals
    internal static List<string> SplitTopLevel(string text, char separator, bool removeEmpty)
    {
        List<string> parts = new List<string>();
        int depth = 0, start = 0;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            // Quotes jump to their closing quote; comments and digit separators are not recognized
            // here.
            if (c == '"' || c == '\'')
                i = LiteralEnd(text, i);
            else if (c == '(' || c == '[' || c == '{' || c == '<' && IsTemplateOpen(text, i))
                depth++;
            else if (c == ')' || c == ']' || c == '}' || c == '>' && depth > 0 && !(i > 0 && text[i - 1] == '-') && !(i + 1 < text.Length && text[i + 1] == '='))
                depth--;
            else if (c == separator && depth <= 0)
            {
                parts.Add(text.Substring(start, i - start));
                start = i + 1;
            }
        }
        parts.Add(text.Substring(start));
        // Parts that are empty or only whitespace are dropped, but the kept parts are not trimmed.
        // Example: "f(a, b), vector<int,int> v," gives "f(a, b)" and " vector<int,int> v".
        if (removeEmpty)
            parts.RemoveAll(part => part.Trim().Length == 0);
        return parts;
    }
}
