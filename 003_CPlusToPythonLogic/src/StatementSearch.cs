/*
 * Finds statements in a list of code lines by comparing them with all white space removed. Every
 * public search passes through the private FindStatement. That method scans forward from start and
 * can end early at a stopAt text, or at the closing brace of the block around start, which it
 * tracks with a brace-depth count. RemoveMethodAt uses the same kind of brace counting to work out
 * how many lines to delete.
 */
using System.Collections.Generic;

// Searches of the statement list for statements that contain a text (white space is ignored).
internal static class StatementSearch
{
    internal static bool FindStatement(IReadOnlyList<string> list, string search, int start, bool stopAtBlockEnd, bool wholeWord, out int foundIndex, string stopAt = "", bool isBlockStatement = false)
    {
        // isBlockStatement only widens stopAtBlockEnd; there is no other block-specific behaviour.
        return FindStatement(list, new List<string> { search }, start, stopAtBlockEnd || isBlockStatement, wholeWord, out foundIndex, stopAt);
    }

    internal static bool FindStatement(IReadOnlyList<string> list, List<string> searches, int start, bool stopAtBlockEnd, bool wholeWord, out int foundIndex, bool isBlockStatement)
    {
        return FindStatement(list, searches, start, stopAtBlockEnd || isBlockStatement, wholeWord, out foundIndex, "");
    }

    internal static bool ContainsStatement(IReadOnlyList<string> list, string search, int start, bool stopAtBlockEnd, bool wholeWord, out int foundIndex, string stopAt, bool isBlockStatement)
    {
        return FindStatement(list, search, start, stopAtBlockEnd, wholeWord, out foundIndex, stopAt, isBlockStatement);
    }

    internal static void FindAllStatements(IReadOnlyList<string> list, string search, int start, bool stopAtBlockEnd, bool wholeWord, List<string> found)
    {
        int index = start;
        // Each pass resumes one line after the last match, so a line is added at most once. Depth
        // also restarts at zero, so block ends are counted from that line.
        while (FindStatement(list, new List<string> { search }, index, stopAtBlockEnd, wholeWord, out int foundIndex, ""))
        {
            found.Add(list[foundIndex]);
            index = foundIndex + 1;
        }
    }

    // removes the method (its header and its braced body) that starts at index
    internal static void RemoveMethodAt(List<string> list, int index)
    {
        // Header lines without braces keep depth at 0 but contain no '}', so removal continues.
        // For "void f()", "{", "x;", "}" the depths are 0,1,1,0 and four lines go. If the braces
        // never balance, everything to the end of the list is removed.
        int depth = 0;
        int end = index;
        for (int i = index; i < list.Count; i++)
        {
            foreach (char c in list[i])
            {
                if (c == '{')
                    depth++;
                else if (c == '}')
                    depth--;
            }
            end = i;
            if (depth == 0 && list[i].Contains('}'))
                break;
        }
        list.RemoveRange(index, end - index + 1);
    }

    private static bool FindStatement(IReadOnlyList<string> list, List<string> searches, int start, bool stopAtBlockEnd, bool wholeWord, out int foundIndex, string stopAt)
    {
        int depth = 0;
        for (int i = System.Math.Max(start, 0); i < list.Count; i++)
        {
            string compact = StringUtil.RemoveWhitespace(list[i]);
            // This runs before matching, so a line containing stopAt is never itself reported.
            if (stopAt.Length > 0 && compact.Contains(StringUtil.RemoveWhitespace(stopAt)))
                break;
            foreach (string search in searches)
            {
                string target = StringUtil.RemoveWhitespace(search);
                for (int pos = compact.IndexOf(target, System.StringComparison.Ordinal); pos > -1; pos = compact.IndexOf(target, pos + 1, System.StringComparison.Ordinal))
                {
                    // A boundary is required only where the target's own edge is an identifier
                    // character. A trailing space in the search waives the right edge: "int "
                    // matches the compact "intx=1".
                    if (!wholeWord || ((pos == 0 || !TextUtil.IsIdentifierChar(compact[pos - 1]) || !TextUtil.IsIdentifierChar(target[0]))
                        && (target.Length == 0 || pos + target.Length >= compact.Length || !TextUtil.IsIdentifierChar(compact[pos + target.Length]) || !TextUtil.IsIdentifierChar(target[target.Length - 1]) || char.IsWhiteSpace(search[search.Length - 1]))))
                    {
                        foundIndex = i;
                        return true;
                    }
                }
            }
            // Braces are counted after matching, so the closing-brace line can still match before
            // the search stops.
            foreach (char c in compact)
            {
                if (c == '{')
                    depth++;
                else if (c == '}')
                    depth--;
            }
            if (stopAtBlockEnd && depth < 0)
                break;
        }
        foundIndex = -1;
        return false;
    }
}
