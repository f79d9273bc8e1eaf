/*
 * Searches the code lines after a given index for patterns, and wraps single-statement bodies in
 * braces. Following yields line indices while counting braces, so a search stays inside the
 * enclosing block unless extendedCheck is set. It stops early at a line holding stopText or when
 * AppCore.CancelFlag is set. Find compacts both patterns and lines with Searchable, so spacing
 * differences do not matter, then tests each line with Matches. AddBracesToSingleStatementBlock
 * edits the list in place, recursing into nested headers and using StatementBlocks to find where a
 * nested statement ends.
 */
using System.Text;

// Searches of the lines that follow in the same function, and braces for single-statement blocks.
internal static class FollowingLineSearch
{
    // the code of a line for searching: comments removed unless wanted, blanks outside strings removed
    // except for one blank that keeps two words apart
    private static string Searchable(string line, bool withComments)
    {
        string code = line;
        if (!withComments)
            CommentHandling.ExtractEndOfLineComment(ref code, out _);
        var compact = new StringBuilder(code.Length);
        char quote = '\0';
        for (int i = 0; i < code.Length; i++)
        {
            char c = code[i];
            if (quote != '\0')
            {
                compact.Append(c);
                // A backslash copies the next character too, so an escaped quote such as \" does
                // not end the string.
                if (c == '\\' && i + 1 < code.Length)
                    compact.Append(code[++i]);
                else if (c == quote)
                    quote = '\0';
            }
            else if (c == '"' || c == '\'')
            {
                quote = c;
                compact.Append(c);
            }
            else if (!char.IsWhiteSpace(c))
                compact.Append(c);
            else if (compact.Length > 0 && IdentifierScanner.IsIdentifierPartChar(compact[^1]))
            {
                int j = i + 1;
                while (j < code.Length && char.IsWhiteSpace(code[j]))
                    j++;
                if (j < code.Length && IdentifierScanner.IsIdentifierPartChar(code[j]))
                    compact.Append(' ');
            }
        }
        return compact.ToString();
    }

    private static bool Matches(string code, string pattern, bool wholeWord, bool atStart)
    {
        int index = -1;
        // Every occurrence is tried in turn, because an early one may fail the word-boundary test
        // while a later one passes.
        while ((index = code.IndexOf(pattern, index + 1, StringComparison.Ordinal)) > -1)
        {
            // The first occurrence is found first, so if it is not at position 0, a start match
            // has already failed.
            if (atStart && index > 0)
                return false;
            if (!wholeWord)
                return true;
            int after = index + pattern.Length;
            // A boundary is checked only where the pattern's own edge is an identifier character:
            // pattern 'x' fails inside 'max', but a pattern starting with '(' needs no left
            // boundary.
            bool startOk = index == 0 || !IdentifierScanner.IsIdentifierPartChar(pattern[0]) || !IdentifierScanner.IsIdentifierPartChar(code[index - 1]);
            bool endOk = after >= code.Length || !IdentifierScanner.IsIdentifierPartChar(pattern[^1]) || !IdentifierScanner.IsIdentifierPartChar(code[after]);
            if (startOk && endOk)
                return true;
        }
        return false;
    }

    // the lines from startIndex to the end of the enclosing block (or of all lines when extendedCheck is set),
    // up to a line that holds stopText
    private static IEnumerable<int> Following(List<string> lines, int startIndex, string stopText, bool extendedCheck)
    {
        int depth = 0;
        // A negative start index is clamped to the first line.
        for (int i = Math.Max(0, startIndex); i < lines.Count; i++)
        {
            if (AppCore.CancelFlag)
                yield break;
            string line = lines[i];
            // The line holding stopText is not yielded, so it is never searched itself.
            if (stopText.Length > 0 && line.Contains(stopText, StringComparison.Ordinal))
                yield break;
            // Each line is yielded before its braces are counted, so the line holding the
            // enclosing block's closing brace is still searched; depth below zero then ends the
            // walk.
            yield return i;
            foreach (char c in Searchable(line, false))
            {
                if (c == '{')
                    depth++;
                else if (c == '}')
                    depth--;
            }
            if (depth < 0 && !extendedCheck)
                yield break;
        }
    }

    private static bool Find(List<string> lines, IReadOnlyList<string> patterns, int startIndex, bool withComments, bool wholeWord, bool atStart, out int foundIndex, string stopText, bool extendedCheck)
    {
        foundIndex = -1;
        // For a start match, patterns are only trimmed at the start and lines are compared trimmed
        // as they are, comments included; otherwise both are compacted.
        List<string> compactPatterns = patterns.Select(pattern => atStart ? pattern.TrimStart() : Searchable(pattern, true)).ToList();
        foreach (int i in Following(lines, startIndex, stopText, extendedCheck))
        {
            string code = atStart ? lines[i].Trim() : Searchable(lines[i], withComments);
            // Empty patterns are skipped and never match.
            if (compactPatterns.Any(pattern => pattern.Length > 0 && Matches(code, pattern, wholeWord, atStart)))
            {
                foundIndex = i;
                return true;
            }
        }
        return false;
    }

    // a following line that contains one of the patterns (blanks are ignored)
    public static bool FindInFollowingLines(List<string> lines, List<string> patterns, int startIndex, bool withComments, bool wholeWord, out int foundIndex, bool extendedCheck) =>
        Find(lines, patterns, startIndex, withComments, wholeWord, false, out foundIndex, "", extendedCheck);

    public static bool FindInFollowingLines(List<string> lines, string pattern, int startIndex, bool withComments, bool wholeWord, out int foundIndex, string stopText = "", bool extendedCheck = false) =>
        Find(lines, [pattern], startIndex, withComments, wholeWord, false, out foundIndex, stopText, extendedCheck);

    // a following line that starts with the pattern
    public static bool FindFollowingLineStartingWith(List<string> lines, string pattern, int startIndex, bool withComments, bool wholeWord, out int foundIndex, string stopText = "", bool extendedCheck = false) =>
        Find(lines, [pattern], startIndex, withComments, wholeWord, true, out foundIndex, stopText, extendedCheck);

    // all following lines that contain the pattern
    public static void CollectFollowingLinesContaining(List<string> lines, string pattern, int startIndex, bool withComments, bool wholeWord, List<string> foundLines)
    {
        string compactPattern = Searchable(pattern, true);
        foreach (int i in Following(lines, startIndex, "", false))
        {
            // Lines are appended to the caller's list, and a line whose text is already there is
            // not added again.
            if (Matches(Searchable(lines[i], withComments), compactPattern, wholeWord, false) && !foundLines.Contains(lines[i]))
                foundLines.Add(lines[i]);
        }
    }

    // gives the block that the line at index starts braces when its body is a single statement without them
    public static void AddBracesToSingleStatementBlock(List<string> lines, int index)
    {
        // An index outside the list is ignored.
        if (index < 0 || index >= lines.Count)
            return;
        string header = lines[index];
        string code = header;
        CommentHandling.ExtractEndOfLineComment(ref code, out _);
        // A header ending in '{' already has braces; one ending in ';' is a complete statement
        // with no body to wrap.
        if (code.TrimEnd().EndsWith('{') || code.TrimEnd().EndsWith(';'))
            return;
        int next = index + 1;
        while (next < lines.Count && lines[next].Trim().Length == 0)
            next++;
        // Nothing is done when only blank lines follow, or when the body already starts with a
        // brace.
        if (next >= lines.Count || lines[next].TrimStart().StartsWith('{'))
            return;
        // Both inserted braces take the header's indentation.
        string indent = CodeTextScanning.IndentationWithCommentSlashes(header);
        int last = next;
        string nested = lines[next].Trim();
        // When the body is itself a block header, it is braced first. The outer closing brace then
        // goes after the nested statement's end, including its else parts.
        if (!nested.EndsWith(';') && new[] { "if", "for", "while", "do", "switch" }.Any(word => CodeTextScanning.HasTokenAt(nested, 0, word, false, true)))
        {
            AddBracesToSingleStatementBlock(lines, next);
            int end = StatementBlocks.FindIfStatementEnd(lines, next);
            if (end > -1)
                last = end;
        }
        // The closing brace is inserted first so that index next stays valid. Example: header at
        // 5, body at 6 puts '}' at 7, then '{' at 6, moving the body to 7 and '}' to 8.
        lines.Insert(last + 1, indent + "}");
        lines.Insert(next, indent + "{");
    }
}
