using System.Text;

/// <summary>
/// C++-aware string scanning: searches and replacements that skip string and character literals
/// and comments ("unquoted", "NPC" = not in quotes or comments), whole-word matching and splitting.
/// </summary>
internal static class StringHelper
{
    #region literal and comment scanning

    /// <summary>
    /// Letters, digits and underscore: the set that the whole-word tests of the searches and
    /// replacements use for word boundaries.
    /// </summary>
    public static bool IsWordChar(char c) => char.IsLetterOrDigit(c) || c == '_';

    /// <summary>Returns the index just past the literal or comment that starts at index, or index when none starts there.</summary>
    public static int SkipLiteralOrComment(string text, int index)
    {
        char c = text[index];
        // A '/' not followed by '/' or '*' (division), and a '/' that is the last character, both
        // return index unchanged.
        if (c == '/' && index + 1 < text.Length)
        {
            if (text[index + 1] == '/')
            {
                // A line comment ends at its newline, which is not skipped, so the newline is
                // still seen as code. With no newline the comment runs to the end of the text.
                int end = text.IndexOf('\n', index);
                return end == -1 ? text.Length : end;
            }
            if (text[index + 1] == '*')
            {
                int end = text.IndexOf("*/", index + 2, StringComparison.Ordinal);
                return end == -1 ? text.Length : end + 2;
            }
            return index;
        }
        if (c == '"')
        {
            // raw string literal: R"delimiter( ... )delimiter"
            if (index > 0 && text[index - 1] == 'R')
            {
                // Only a directly preceding 'R' marks a raw literal, and the delimiter is the text
                // between the quote and '('. Example: R"x(a")x" has delimiter x, closing sequence
                // )x", and the result is 9, just past it, so the inner quote does not end the
                // literal.
                int open = text.IndexOf('(', index);
                if (open > -1)
                {
                    string close = ")" + text.Substring(index + 1, open - index - 1) + "\"";
                    int end = text.IndexOf(close, open, StringComparison.Ordinal);
                    return end == -1 ? text.Length : end + close.Length;
                }
            }
            // With no '(' anywhere after the quote, the raw prefix is ignored and the literal is
            // read as an ordinary quoted string.
            return SkipQuoted(text, index, '"');
        }
        if (c == '\'')
        {
            // digit separator (1'000'000) is not a character literal
            if (index > 0 && char.IsDigit(text[index - 1]) && index + 1 < text.Length && char.IsLetterOrDigit(text[index + 1]))
                return index;
            return SkipQuoted(text, index, '\'');
        }
        return index;
    }

    /// <summary>
    /// Returns the index just past the closing quote; a backslash skips the next character, so \"
    /// does not close. An unterminated literal stops at its newline (returned, not skipped) or at
    /// the end of the text.
    /// </summary>
    private static int SkipQuoted(string text, int index, char quote)
    {
        for (int i = index + 1; i < text.Length; i++)
        {
            if (text[i] == '\\')
                i++;
            else if (text[i] == quote)
                return i + 1;
            else if (text[i] == '\n')
                return i;
        }
        return text.Length;
    }

    /// <summary>True for each position that is code (not inside a literal or comment); opening delimiters count as outside.</summary>
    public static bool[] CodeMask(string text)
    {
        var mask = new bool[text.Length];
        int i = 0;
        while (i < text.Length)
        {
            int end = SkipLiteralOrComment(text, i);
            if (end > i)
            {
                mask[i] = true;
                i = end;
                continue;
            }
            mask[i] = true;
            i++;
        }
        return mask;
    }

    /// <summary>True when the position lies inside a string or character literal or a comment.</summary>
    public static bool IsInQuotesOrComment(string text, int index)
    {
        // Walks from the start of the text with the same skips as CodeMask and stops once past
        // index, so each call costs up to index steps. A position on a literal's first character
        // gives false, matching the mask.
        int i = 0;
        while (i < text.Length && i <= index)
        {
            int end = SkipLiteralOrComment(text, i);
            if (end > i)
            {
                if (index > i && index < end)
                    return true;
                i = end;
            }
            else
                i++;
        }
        return false;
    }

    /// <summary>
    /// Gives false instead of throwing when find is empty, index is negative or find would run past
    /// the end; matchCase picks Ordinal or OrdinalIgnoreCase.
    /// </summary>
    private static bool MatchesAt(ReadOnlySpan<char> text, int index, string find, bool matchCase)
    {
        if (index < 0 || find.Length == 0 || index + find.Length > text.Length)
            return false;
        return text.Slice(index, find.Length).Equals(find, matchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// A boundary is required only at an edge that is a word character, so "+=" matches inside
    /// "a+=b" while "int" does not match inside "print" or "int32". A zero length is never a whole
    /// word.
    /// </summary>
    private static bool IsWholeWordAt(ReadOnlySpan<char> text, int index, int length)
    {
        if (length == 0)
            return false;
        if (IsWordChar(text[index]) && index > 0 && IsWordChar(text[index - 1]))
            return false;
        int after = index + length;
        return !(IsWordChar(text[after - 1]) && after < text.Length && IsWordChar(text[after]));
    }

    /// <summary>Index of find from start; skipLiterals skips string and character literals and comments.</summary>
    public static int Search(string text, string find, int start, bool matchCase, bool wholeWord, bool skipLiterals)
    {
        if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(find))
            return -1;
        if (start < 0)
            start = 0;
        // Scanning begins at 0, not at start, so a literal that opens before start is still
        // skipped; positions before start are walked but never matched.
        int i = 0;
        while (i < text.Length)
        {
            // The match test comes before the literal skip, so a find beginning with '"' or "//"
            // matches at the opening delimiter itself.
            if (i >= start && MatchesAt(text, i, find, matchCase) && (!wholeWord || IsWholeWordAt(text, i, find.Length)))
                return i;
            // With skipLiterals false, every position is tested, including those inside literals
            // and comments.
            int end = SkipLiteralOrComment(text, i);
            if (end > i && skipLiterals)
            {
                i = end;
                continue;
            }
            i++;
        }
        return -1;
    }

    #endregion

    #region searching

    public static int IndexOfUnquoted(this string text, string find, int start, bool matchCase) => Search(text, find, start, matchCase, false, true);

    /// <summary>
    /// Always case-sensitive; the character becomes a one-character find.
    /// </summary>
    public static int IndexOfUnquoted(this string text, char find, int start) => Search(text, find.ToString(), start, true, false, true);

    /// <summary>
    /// Repeats the forward search from just past each hit and keeps the last hit at or before
    /// start, so a match may begin exactly at start and run past it; a negative start means the
    /// whole text. Example: "a.a.a" with "a" and start 3 finds 0, 2 and 4; 4 is past 3, so the
    /// result is 2. Each forward call rescans from the start of the text.
    /// </summary>
    public static int LastIndexOfUnquoted(string text, string find, int start, bool matchCase)
    {
        int found = -1, index = -1;
        if (start < 0)
            start = text.Length - 1;
        while ((index = IndexOfUnquoted(text, find, index + 1, matchCase)) > -1 && index <= start)
            found = index;
        return found;
    }

    /// <summary>Index of the whole word outside literals and comments.</summary>
    public static int IndexOfWord(this string text, string word, int start, bool matchCase) => Search(text, word, start, matchCase, true, true);

    /// <summary>
    /// These ordinal helpers, unlike the Unquoted ones, also look inside literals and comments.
    /// </summary>
    public static int IndexOf(string text, string find) => text.IndexOf(find, StringComparison.Ordinal);

    public static int IndexOfOrdinal(string text, string find) => text.IndexOf(find, StringComparison.Ordinal);

    public static int IndexOfOrdinal(string text, string find, int start) => text.IndexOf(find, start, StringComparison.Ordinal);

    public static int LastIndexOfOrdinal(string text, string find) => text.LastIndexOf(find, StringComparison.Ordinal);

    /// <summary>
    /// Start is clamped to the last index, so int.MaxValue searches the whole text; a negative
    /// start or an empty text gives -1.
    /// </summary>
    public static int LastIndexOfOrdinal(string text, string find, int start)
    {
        if (start < 0 || text.Length == 0)
            return -1;
        return text.LastIndexOf(find, Math.Min(start, text.Length - 1), StringComparison.Ordinal);
    }

    public static bool StartsWith(string text, string find) => text.StartsWith(find, StringComparison.Ordinal);

    public static bool StartsWithOrdinal(string text, string find) => text.StartsWith(find, StringComparison.Ordinal);

    public static bool EndsWith(string text, string find) => text.EndsWith(find, StringComparison.Ordinal);

    public static bool EndsWithOrdinal(string text, string find) => text.EndsWith(find, StringComparison.Ordinal);

    public static bool Contains(string text, string find) => text.Contains(find, StringComparison.Ordinal);

    public static bool ContainsOrdinal(string text, string find) => text.Contains(find, StringComparison.Ordinal);

    /// <summary>
    /// True when the token starts at index (after any whitespace when skipWhitespace);
    /// a token edge that is a word character must not run on into another word character.
    /// </summary>
    public static bool StartsAt(ReadOnlySpan<char> text, int index, string token, bool skipWhitespace, bool matchCase)
    {
        // Whitespace is skipped forward before matching. Example: "  return x" at 0 with "return"
        // is true, but "  returned" is false because 'e' runs on after the word.
        if (index < 0)
            return false;
        if (skipWhitespace)
            while (index < text.Length && char.IsWhiteSpace(text[index]))
                index++;
        return MatchesAt(text, index, token, matchCase) && IsWholeWordAt(text, index, token.Length);
    }

    public static bool StartsAt(this string text, int index, string token, bool skipWhitespace, bool matchCase) => StartsAt(text.AsSpan(), index, token, skipWhitespace, matchCase);

    /// <summary>
    /// Only the single character is compared, after any whitespace, with no word-boundary test; an
    /// index outside the text gives false.
    /// </summary>
    public static bool StartsAt(string text, int index, char c, bool skipWhitespace)
    {
        if (skipWhitespace)
            while (index < text.Length && index >= 0 && char.IsWhiteSpace(text[index]))
                index++;
        return index >= 0 && index < text.Length && text[index] == c;
    }

    /// <summary>True when the token ends at index (before any trailing whitespace when skipWhitespace).</summary>
    public static bool EndsAt(ReadOnlySpan<char> text, int index, string token, bool skipWhitespace, bool matchCase)
    {
        // An index at or past the end gives false instead of being clamped. Whitespace is skipped
        // backwards, then the token must end on that character; if it would start before 0,
        // MatchesAt gives false. Example: "x = foo  " at index 8 with "foo" backs up to 6, starts
        // at 4, and is true.
        if (index >= text.Length)
            return false;
        if (skipWhitespace)
            while (index >= 0 && char.IsWhiteSpace(text[index]))
                index--;
        int start = index - token.Length + 1;
        return MatchesAt(text, start, token, matchCase) && IsWholeWordAt(text, start, token.Length);
    }

    public static bool EndsAt(string text, int index, string token, bool skipWhitespace, bool matchCase) => EndsAt(text.AsSpan(), index, token, skipWhitespace, matchCase);

    /// <summary>
    /// Same backward whitespace skip as the string EndsAt, but with no boundary test.
    /// </summary>
    public static bool EndsAt(string text, int index, char c, bool skipWhitespace)
    {
        if (index >= text.Length)
            return false;
        if (skipWhitespace)
            while (index >= 0 && char.IsWhiteSpace(text[index]))
                index--;
        return index >= 0 && text[index] == c;
    }

    public static bool EndsWithAt(string text, int index, string token, bool skipWhitespace, bool matchCase) => EndsAt(text, index, token, skipWhitespace, matchCase);

    public static bool StartsWithWord(this string text, int index, string word, bool skipWhitespace, bool matchCase) => StartsAt(text, index, word, skipWhitespace, matchCase);

    /// <summary>The first character at or after index that is not whitespace, or '\0'.</summary>
    public static char NextNonSpaceChar(string text, int index)
    {
        // A negative index is clamped to 0.
        for (int i = Math.Max(index, 0); i < text.Length; i++)
            if (!char.IsWhiteSpace(text[i]))
                return text[i];
        return '\0';
    }

    /// <summary>The last character at or before index that is not whitespace, or '\0'.</summary>
    public static char PreviousNonSpaceChar(string text, int index)
    {
        // An index past the end is clamped to the last character.
        for (int i = Math.Min(index, text.Length - 1); i >= 0; i--)
            if (!char.IsWhiteSpace(text[i]))
                return text[i];
        return '\0';
    }

    /// <summary>
    /// Counts every occurrence, including those inside literals and comments.
    /// </summary>
    public static int CountOf(string text, char c)
    {
        int count = 0;
        foreach (char ch in text)
            if (ch == c)
                count++;
        return count;
    }

    public static int CountOf(string text, string find)
    {
        // Starting at -find.Length makes the first search begin at 0, and each later search starts
        // after the previous hit, so matches don't overlap: "aaaa" with "aa" gives 2.
        int count = 0, index = -find.Length;
        while ((index = text.IndexOf(find, index + find.Length, StringComparison.Ordinal)) > -1)
            count++;
        return count;
    }

    /// <summary>Number of the character in a row from start (whitespace between them allowed).</summary>
    public static int CountRun(string text, char c, int start)
    {
        // Example: "* * *x" from 0 counts 3 and stops at 'x'; a first non-white character other
        // than c gives 0.
        int count = 0;
        for (int i = start; i < text.Length; i++)
        {
            if (text[i] == c)
                count++;
            else if (!char.IsWhiteSpace(text[i]))
                break;
        }
        return count;
    }

    /// <summary>Index of the first declarator character after the type in a declaration.</summary>
    public static int IndexOfFirstYummyChar(string text, string type)
    {
        // The type is found as a whole word outside literals; when it is empty or not found, the
        // scan starts at 0. Example: "int  *p" with "int" moves to 3, skips two spaces and returns
        // 5, the '*'.
        int index = type.Length == 0 ? -1 : IndexOfWord(text, type, 0, true);
        index = index == -1 ? 0 : index + type.Length;
        while (index < text.Length && char.IsWhiteSpace(text[index]))
            index++;
        return index;
    }

    #endregion

    #region replacing

    private static string ReplaceCore(string text, string find, string replacement, bool wholeWord, bool matchCase, bool standardToken)
    {
        if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(find))
            return text;
        // The builder is created only at the first replacement, so with no match the same text
        // instance is returned.
        StringBuilder result = null;
        int copied = 0, i = 0;
        while (i < text.Length)
        {
            // As in Search, matching is tried before the literal skip. With standardToken, a
            // whole-word hit reached through '.', '::' or '->' is left alone; without wholeWord
            // the member test is not applied.
            if (MatchesAt(text, i, find, matchCase) && (!wholeWord || (IsWholeWordAt(text, i, find.Length) && !(standardToken && IsMemberAccessBefore(text, i, find)))))
            {
                result ??= new StringBuilder(text.Length + replacement.Length);
                result.Append(text, copied, i - copied).Append(replacement);
                // Resuming after the match keeps hits from overlapping: "aaa" with find "aa" is
                // replaced once, and the last 'a' is copied unchanged.
                i += find.Length;
                copied = i;
                continue;
            }
            int end = SkipLiteralOrComment(text, i);
            i = end > i ? end : i + 1;
        }
        return result == null ? text : result.Append(text, copied, text.Length - copied).ToString();
    }

    // a name reached through '.', '::' or '->' is a member, not a standalone token
    private static bool IsMemberAccessBefore(string text, int index, string find)
    {
        // Only names (finds starting with a word character) are tested, and only spaces, not tabs,
        // are skipped backwards. Example: "std::vector" with "vector" sees "::", and "p -> size"
        // with "size" sees "->", so both count as member access.
        if (!IsWordChar(find[0]))
            return false;
        int i = index - 1;
        while (i >= 0 && text[i] == ' ')
            i--;
        return i >= 0 && (text[i] == '.' || (i > 0 && text[i] == ':' && text[i - 1] == ':') || (i > 0 && text[i] == '>' && text[i - 1] == '-'));
    }

    /// <summary>Replaces every occurrence outside literals and comments.</summary>
    public static string ReplaceText(string text, string find, string replacement, bool wholeWord, bool matchCase) => ReplaceCore(text, find, replacement, wholeWord, matchCase, false);

    /// <summary>
    /// Replaces a name outside literals and comments; with wholeWord only standalone occurrences
    /// (not part of a longer word, not reached through '.', '::' or '->').
    /// </summary>
    public static string ReplaceWord(this string text, string find, string replacement, bool wholeWord, bool matchCase) => ReplaceCore(text, find, replacement, wholeWord, matchCase, true);

    public static string ReplaceWordKeepOutsideStrings(string text, string find, string replacement, bool wholeWord, bool matchCase) => ReplaceWord(text, find, replacement, wholeWord, matchCase);

    public static string ReplaceStandardTokenWithPipes(string text, string find, string replacement, bool matchCase) => ReplaceWord(text, find, replacement, true, matchCase);

    /// <summary>
    /// A plain positional splice with no literal or word checks; start and length must lie within
    /// the text.
    /// </summary>
    public static string ReplaceAt(string text, int start, int length, string replacement) => text.Substring(0, start) + replacement + text.Substring(start + length);

    public static string ReplaceRange(string text, int start, int length, string replacement) => ReplaceAt(text, start, length, replacement);

    #endregion

    #region whitespace, repeat, split

    public static string LeadingWhitespace(string text)
    {
        int i = 0;
        while (i < text.Length && char.IsWhiteSpace(text[i]))
            i++;
        return text.Substring(0, i);
    }

    public static string GetIndentation(string text) => LeadingWhitespace(text);

    /// <summary>The leading whitespace plus a leading "//" when the line is commented out.</summary>
    public static string GetSpacingPlusAnyForwardSlashComments(string line)
    {
        string spacing = LeadingWhitespace(line);
        // Example: "  // x" gives "  //", while "  x // y" gives just "  ".
        return line.AsSpan(spacing.Length).StartsWith("//") ? spacing + "//" : spacing;
    }

    public static string RemoveWhitespace(string text)
    {
        var sb = new StringBuilder(text.Length);
        foreach (char c in text)
            if (!char.IsWhiteSpace(c))
                sb.Append(c);
        return sb.ToString();
    }

    public static string RemoveWhite(string text) => RemoveWhitespace(text);

    public static string KeepOnlyChars(string text, string chars)
    {
        var sb = new StringBuilder();
        foreach (char c in text)
            if (chars.IndexOf(c) > -1)
                sb.Append(c);
        return sb.ToString();
    }

    public static bool ContainsOnly(string text, string chars)
    {
        foreach (char c in text)
            if (chars.IndexOf(c) == -1)
                return false;
        return true;
    }

    public static string Repeat(int count, string text) => count <= 0 ? "" : new StringBuilder(text.Length * count).Insert(0, text, count).ToString();

    public static string RepeatToLength(int count, string text) => Repeat(count, text);

    /// <summary>Collapses runs of spaces and tabs outside literals and comments to one space, keeping the indentation.</summary>
    public static void SimplifyMacroDefinitionSpacing(ref string line)
    {
        string indent = LeadingWhitespace(line);
        // The indentation is copied as it is, so only the spacing after it is collapsed.
        var sb = new StringBuilder(indent, line.Length);
        int i = indent.Length;
        while (i < line.Length)
        {
            // Literals and comments are copied unchanged, so spacing inside them is kept.
            int end = SkipLiteralOrComment(line, i);
            if (end > i)
            {
                sb.Append(line, i, end - i);
                i = end;
            }
            else if (line[i] == ' ' || line[i] == '\t')
            {
                while (i < line.Length && (line[i] == ' ' || line[i] == '\t'))
                    i++;
                // A run of spaces at the end of the line adds nothing, so trailing blanks are
                // dropped. Example: "  #define  A\t 1  " becomes "  #define A 1".
                if (i < line.Length)
                    sb.Append(' ');
            }
            else
                sb.Append(line[i++]);
        }
        line = sb.ToString();
    }

    /// <summary>
    /// Prepares code for the line-by-line preprocessing: a preprocessor directive continued with '\\' is joined
    /// into one line (an empty line stays for each joined line, so line numbers keep their place).
    /// </summary>
    public static void PreProcessCodeToIdentifyNextBlockOfIncludesAndNamespaces(ref string code)
    {
        List<string> lines = SmartSplit(code);
        bool changed = false;
        for (int i = 0; i < lines.Count; i++)
        {
            // Only lines whose first non-white character is '#' are joined; a backslash ending any
            // other line is left alone.
            if (!lines[i].TrimStart().StartsWith('#'))
                continue;
            int joined = 0;
            // Each trailing backslash pulls in the next line and blanks it. The loop stops at the
            // last line, where a trailing backslash stays. Example: "#define A \" followed by "
            // 1" becomes "#define A 1" followed by "".
            while (lines[i].TrimEnd().EndsWith('\\') && i + joined + 1 < lines.Count)
            {
                joined++;
                lines[i] = lines[i].TrimEnd().TrimEnd('\\').TrimEnd() + " " + lines[i + joined].Trim();
                lines[i + joined] = "";
                changed = true;
            }
            // Steps past the blanked lines so they are not tested again.
            i += joined;
        }
        // Lines are rejoined with "\r\n" only when something was joined, so unchanged code keeps
        // its original line endings.
        if (changed)
            code = string.Join("\r\n", lines);
    }

    /// <summary>Splits the text into lines ("\r\n", "\n" or "\r").</summary>
    public static List<string> SmartSplit(string text)
    {
        // A "\r\n" pair counts as one break. The part after the last break is always added, so
        // "a\nb\n" gives "a", "b" and "", an empty text gives one empty line, and null gives an
        // empty list.
        var lines = new List<string>();
        if (text == null)
            return lines;
        int start = 0;
        for (int i = 0; i < text.Length; i++)
        {
            if (text[i] == '\r' || text[i] == '\n')
            {
                lines.Add(text.Substring(start, i - start));
                if (text[i] == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                    i++;
                start = i + 1;
            }
        }
        lines.Add(text.Substring(start));
        return lines;
    }

    /// <summary>
    /// Splits at the separator where it is outside brackets ((), [], {}, template &lt;&gt;), literals and comments;
    /// trimEntries trims each part.
    /// </summary>
    public static List<string> SplitTopLevel(this string text, char separator, bool trimEntries)
    {
        var parts = new List<string>();
        if (text == null)
            return parts;
        // Literals and comments are jumped over, so separators inside them never split. A closer
        // lowers depth only above zero, so a stray ')' cannot block later splits.
        int depth = 0, start = 0, i = 0;
        while (i < text.Length)
        {
            char c = text[i];
            int end = SkipLiteralOrComment(text, i);
            if (end > i)
            {
                i = end;
                continue;
            }
            if (c == separator && depth == 0)
            {
                parts.Add(text.Substring(start, i - start));
                start = i + 1;
            }
            else if (c == '(' || c == '[' || c == '{')
                depth++;
            else if ((c == ')' || c == ']' || c == '}') && depth > 0)
                depth--;
            else if (c == '<' && separator != '<' && Brackets.IsTemplateOpen(text, i))
            {
                // When Brackets takes the '<' as a template opening and finds its close, the scan
                // jumps past it and separators inside stay in one part. With no close found, the
                // '<' is ordinary text. Splitting on '<' turns this handling off.
                int close = Brackets.FindClosingAngleBracket(text, i);
                if (close > -1)
                {
                    i = close + 1;
                    continue;
                }
            }
            i++;
        }
        // The text after the last separator is always added, so a trailing separator yields an
        // empty last part and an empty text yields one empty part. Example: "f(a, b), c" split at
        // ',' gives "f(a, b)" and " c", or "c" when trimmed.
        parts.Add(text.Substring(start));
        if (trimEntries)
            for (int p = 0; p < parts.Count; p++)
                parts[p] = parts[p].Trim();
        return parts;
    }

    #endregion
}
