/*
 * Searches and rewrites C++ statement text while ignoring string and character literals.
 * LiteralMap marks each character inside a literal. Find walks the ordinal matches and skips those
 * the map flags and, on request, those inside a longer word; the IndexOf and Replace helpers are
 * built on Find. The list splitter and the space collapsers read the map directly.
 */
using System.Text;

// Text helpers of the C++ statement converter: searches that skip string and character literals, word replacements.
internal static class Conversion
{
    public const char ZeroWidthSpace = '\u200B';

    public static List<string> GetLinesFromCode(string code) => StringHelper.SmartSplit(code);

    public static string GetLeadingWhiteSpace(string text) => StringHelper.LeadingWhitespace(text);

    public static char CharAt(string text, int index) => CPlusTypeConversion.CPlusGetChar(text, index);

    public static char PreviousNonWhiteChar(string text, int index) => StringHelper.PreviousNonSpaceChar(text, index);

    // true for each position inside a string or character literal
    private static bool[] LiteralMap(string text)
    {
        var map = new bool[text.Length];
        char quote = '\0';
        // Single left-to-right pass in which quote holds the open literal's delimiter or '\0'. A
        // backslash inside a literal also marks the next character, so the escaped quote in "a\"b"
        // does not end it. A single quote between a letter or digit and a digit is taken as a
        // C++14 digit separator, as in 1'000, and opens no literal.
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (quote != '\0')
            {
                map[i] = true;
                if (c == '\\' && i + 1 < text.Length) map[++i] = true;
                else if (c == quote) quote = '\0';
            }
            else if (c == '"' || (c == '\'' && !(i > 0 && char.IsLetterOrDigit(text[i - 1]) && i + 1 < text.Length && char.IsDigit(text[i + 1]))))
            {
                quote = c;
                map[i] = true;
            }
        }
        return map;
    }

    private static bool IsWordChar(char c) => StringHelper.IsWordChar(c);

    private static int Find(string text, string value, int start, bool ignoreCase, bool outsideLiterals, bool wholeWord, bool[] map = null)
    {
        if (value.Length == 0 || start < 0) return -1;
        var comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
        // The map is built once per call unless the caller passes one, so Replace can run many
        // searches over one text without rescanning it.
        if (outsideLiterals) map ??= LiteralMap(text);
        // Candidates come from ordinal IndexOf. A rejected match resumes one character later, so
        // overlapping candidates are still tried.
        for (int i = start < text.Length ? text.IndexOf(value, start, comparison) : -1; i > -1;
             i = i + 1 < text.Length ? text.IndexOf(value, i + 1, comparison) : -1)
        {
            if (outsideLiterals && map[i]) continue;
            // Each side is checked only if that end of value is itself a word character. Finding
            // "int" in "uint x" is rejected, while "+" next to letters in "a+b" is accepted.
            if (wholeWord && ((IsWordChar(value[0]) && i > 0 && IsWordChar(text[i - 1])) ||
                              (IsWordChar(value[^1]) && i + value.Length < text.Length && IsWordChar(text[i + value.Length])))) continue;
            return i;
        }
        return -1;
    }

    // position of text outside literals and outside a trailing // comment
    public static int IndexOfTextSection(string text, string value, int start)
    {
        int i = Find(text, value, start, false, true, false);
        // The comment marker is searched from position 0 and outside literals, so a "//" inside a
        // string hides nothing. A match that lies past the marker gives -1.
        int comment = Find(text, "//", 0, false, true, false);
        return comment > -1 && i > comment ? -1 : i;
    }

    public static int IndexOfOutsideLiterals(string text, string value, int start, bool caseSensitive) =>
        Find(text, value, start, !caseSensitive, true, false);

    public static int IndexOfOutsideLiterals(string text, char value, int start) =>
        Find(text, value.ToString(), start, false, true, false);

    public static bool StartsWith(string text, int index, string value, bool ignoreLeadingWhiteSpace)
    {
        if (ignoreLeadingWhiteSpace) while (index < text.Length && char.IsWhiteSpace(text[index])) index++;
        // Ordinal, case-sensitive comparison at index. It is true only if all of value fits inside
        // text.
        return index >= 0 && index <= text.Length && string.CompareOrdinal(text, index, value, 0, value.Length) == 0 && index + value.Length <= text.Length;
    }

    // does value end at index (after skipping white space back from index)?
    public static bool EndsWithAt(string text, int index, string value, bool ignoreCase, bool ignoreWhiteSpace)
    {
        // Example: for text "a == b " with index 6, the loop steps back to 5 and start becomes 5
        // for value "b", so the compare succeeds.
        if (ignoreWhiteSpace) while (index >= 0 && index < text.Length && char.IsWhiteSpace(text[index])) index--;
        int start = index - value.Length + 1;
        return start >= 0 && index < text.Length &&
               string.Compare(text, start, value, 0, value.Length, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) == 0;
    }

    private static string Replace(string text, string find, string replacement, bool ignoreCase, bool outsideLiterals, bool wholeWord)
    {
        // Matches never overlap, because each search restarts after the replaced text. With no
        // match the original string is returned as it is.
        var map = outsideLiterals ? LiteralMap(text) : null;
        var sb = new StringBuilder();
        int last = 0;
        for (int i = Find(text, find, 0, ignoreCase, outsideLiterals, wholeWord, map); i > -1;
             i = Find(text, find, i + find.Length, ignoreCase, outsideLiterals, wholeWord, map))
        {
            sb.Append(text, last, i - last).Append(replacement);
            last = i + find.Length;
        }
        return last == 0 ? text : sb.Append(text, last, text.Length - last).ToString();
    }

    public static string ReplaceAll(string text, string find, string replacement, bool ignoreCase, bool outsideLiterals) =>
        Replace(text, find, replacement, ignoreCase, outsideLiterals, false);

    public static string ReplaceEntireWords(string text, string find, string replacement, bool ignoreCase, bool outsideLiterals) =>
        Replace(text, find, replacement, ignoreCase, outsideLiterals, true);

    // replace until the text no longer occurs ("!!!!x" -> "x")
    public static string ReplaceRepeatedly(string text, string find, string replacement, bool ignoreCase, bool outsideLiterals)
    {
        // If replacement contains find, repeating would never settle, so only one pass is made.
        // Otherwise the loop runs until nothing changes: replacing "  " by " " turns "a    b" into
        // "a  b", then "a b", then stops.
        if (replacement.Contains(find, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal)) return ReplaceAll(text, find, replacement, ignoreCase, outsideLiterals);
        string previous;
        do
        {
            previous = text;
            text = ReplaceAll(text, find, replacement, ignoreCase, outsideLiterals);
        } while (text != previous);
        return text;
    }

    // the items of a list split at separators that are not nested in brackets or literals
    public static List<string> GetSameLevelItemsList(string text, string separator, bool trimItems)
    {
        // Depth counts (, [, { and < outside literals, and a '>' after '-' is an arrow that closes
        // nothing. Example: "map<int, int> m, n" split at ',' gives "map<int, int> m" and " n".
        // The last piece is always added, so empty text gives one empty item and a trailing
        // separator gives a final empty item.
        var items = new List<string>();
        var map = LiteralMap(text);
        int depth = 0, start = 0;
        for (int i = 0; i < text.Length; i++)
        {
            if (map[i]) continue;
            char c = text[i];
            if (c is '(' or '[' or '{' or '<') depth++;
            else if ((c is ')' or ']' or '}' || (c == '>' && !(i > 0 && text[i - 1] == '-'))) && depth > 0) depth--;
            else if (depth == 0 && string.CompareOrdinal(text, i, separator, 0, separator.Length) == 0)
            {
                items.Add(text.Substring(start, i - start));
                start = i + separator.Length;
                // Moves the loop to the first character after the separator, so a multi-character
                // separator is skipped whole.
                i = start - 1;
            }
        }
        items.Add(text.Substring(start));
        return trimItems ? items.Select(s => s.Trim()).ToList() : items;
    }

    public static List<string> GetSameLevelItemsList(string text, char separator, bool trimItems) =>
        GetSameLevelItemsList(text, separator.ToString(), trimItems);

    // remove the white space around each of the given characters: "[ 3 ][ 4 ]" -> "[3][4]"
    public static string NormalizeSpacing(string text, string characters)
    {
        var sb = new StringBuilder(text.Length);
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (char.IsWhiteSpace(c))
            {
                int j = i;
                while (j < text.Length && char.IsWhiteSpace(text[j])) j++;
                bool nextIsMark = j < text.Length && characters.Contains(text[j]);
                bool previousIsMark = sb.Length > 0 && characters.Contains(sb[^1]);
                // A whitespace run is dropped next to a mark character and at the start or end;
                // otherwise it becomes one space. With "+" as the mark, "a  +  b" gives "a+b".
                // Literals are not consulted here.
                if (!nextIsMark && !previousIsMark && sb.Length > 0 && j < text.Length) sb.Append(' ');
                i = j - 1;
            }
            else sb.Append(c);
        }
        return sb.ToString();
    }

    // runs of spaces used to line up columns become one space (indentation and literals are kept)
    public static void RemoveColumnSpacingHack(ref string statement)
    {
        string indent = GetLeadingWhiteSpace(statement);
        string body = statement.Substring(indent.Length);
        var map = LiteralMap(body);
        var sb = new StringBuilder(body.Length);
        for (int i = 0; i < body.Length; i++)
        {
            // A space outside a literal is kept only when the character before it is not a space,
            // so "x    = 1" becomes "x = 1". Tabs are untouched.
            if (!map[i] && body[i] == ' ' && i > 0 && body[i - 1] == ' ' && !map[i - 1]) continue;
            sb.Append(body[i]);
        }
        statement = indent + sb;
    }
}
