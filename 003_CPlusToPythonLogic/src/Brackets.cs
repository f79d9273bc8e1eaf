/// <summary>
/// Bracket matching for (), [], {} and template &lt;&gt; that skips string and character literals and comments.
/// All searches return -1 when there is no match.
/// </summary>
internal static class Brackets
{
    /// <summary>
    /// Gives the closer of an opening bracket. '\0' marks a character that is not one, and callers
    /// test for it.
    /// </summary>
    private static char ClosingOf(char open) => open switch { '(' => ')', '[' => ']', '{' => '}', '<' => '>', _ => '\0' };

    /// <summary>
    /// The reverse pairing: '\0' means the character is not a closing bracket.
    /// </summary>
    private static char OpeningOf(char close) => close switch { ')' => '(', ']' => '[', '}' => '{', '>' => '<', _ => '\0' };

    /// <summary>
    /// Angle and any other value map to '&lt;'.
    /// </summary>
    private static char OpeningOf(BracketType type) => type switch { BracketType.Round => '(', BracketType.Square => '[', BracketType.Curly => '{', _ => '<' };

    /// <summary>The matching closing bracket of the opening bracket at open ('(', '[', '{' or '&lt;').</summary>
    public static int FindClosingBracket(this string text, int open)
    {
        if (text == null || open < 0 || open >= text.Length)
            return -1;
        // '<' has its own search, because it may also be a less-than.
        if (text[open] == '<')
            return FindClosingAngleBracket(text, open);
        char openChar = text[open], closeChar = ClosingOf(openChar);
        // The character at open is not an opening bracket.
        if (closeChar == '\0')
            return -1;
        // The bracket at open raises depth to 1 on the first pass. The loop returns at the closer
        // that brings depth back to 0.
        int depth = 0, i = open;
        while (i < text.Length)
        {
            // When a literal or comment starts at i, the index past it is returned and brackets
            // inside are ignored.
            int end = StringHelper.SkipLiteralOrComment(text, i);
            if (end > i)
            {
                i = end;
                continue;
            }
            char c = text[i];
            // All three kinds share one depth, so a mismatch is caught only at the closer ending
            // the group. In "([)]" the final ']' reaches depth 0 but is not ')', giving -1.
            if (c == '(' || c == '[' || c == '{')
                depth++;
            else if (c == ')' || c == ']' || c == '}')
            {
                depth--;
                if (depth == 0)
                    return c == closeChar ? i : -1;
            }
            i++;
        }
        return -1;
    }

    /// <summary>The matching '&gt;' of the template '&lt;' at open; nested brackets are skipped and '-&gt;' is not a closing angle.</summary>
    public static int FindClosingAngleBracket(this string text, int open)
    {
        if (text == null || open < 0 || open >= text.Length || text[open] != '<')
            return -1;
        int depth = 0, i = open;
        while (i < text.Length)
        {
            int end = StringHelper.SkipLiteralOrComment(text, i);
            if (end > i)
            {
                i = end;
                continue;
            }
            char c = text[i];
            if (c == '<')
                depth++;
            else if (c == '>' && !(i > 0 && text[i - 1] == '-'))
            {
                if (--depth == 0)
                    return i;
            }
            else if (c == '(' || c == '[')
            {
                // Round and square groups are jumped whole, so a '>' inside "f(a > b)" does not
                // close the angle. After i = close, the i++ moves past the group.
                int close = FindClosingBracket(text, i);
                if (close == -1)
                    return -1;
                i = close;
            }
            else if (c == ';' || c == '{' || c == '}' || c == ')' || c == ']' || (c == '&' && i + 1 < text.Length && text[i + 1] == '&') || (c == '|' && i + 1 < text.Length && text[i + 1] == '|'))
                return -1;
            i++;
        }
        return -1;
    }

    /// <summary>True when the '&lt;' at index opens a template argument list (directly follows a name and has a matching '&gt;').</summary>
    public static bool IsTemplateOpen(string text, int index) => index > 0 && StringHelper.IsWordChar(text[index - 1]) && FindClosingAngleBracket(text, index) > -1;

    /// <summary>The matching opening bracket of the closing bracket at close (')', ']', '}' or '&gt;'); an opening bracket is returned as is.</summary>
    public static int FindMatchingOpen(string text, int close) => text == null ? -1 : FindMatchingOpen(text, close, StringHelper.CodeMask(text));

    /// <summary>
    /// Walks backwards and skips every index whose mask entry is false, so brackets in literals and
    /// comments do not count.
    /// </summary>
    private static int FindMatchingOpen(string text, int close, bool[] code)
    {
        if (close < 0 || close >= text.Length)
            return -1;
        char closeChar = text[close];
        if (ClosingOf(closeChar) != '\0')
            return close;
        char openChar = OpeningOf(closeChar);
        if (openChar == '\0')
            return -1;
        int depth = 0;
        // The scan starts at close itself, so the first step counts it into depth.
        for (int i = close; i >= 0; i--)
        {
            if (!code[i])
                continue;
            char c = text[i];
            // In an angle search only angles change depth. Round and square groups are jumped
            // through recursion, and ';', a brace or an unmatched '(' or '[' gives -1.
            if (closeChar == '>')
            {
                if (c == '>' && !(i > 0 && text[i - 1] == '-'))
                    depth++;
                else if (c == '<' && --depth == 0)
                    return i;
                else if (c == ')' || c == ']')
                {
                    // Recursion returns the group's opener, and the loop's i-- continues just
                    // before it.
                    i = FindMatchingOpen(text, i, code);
                    if (i == -1)
                        return -1;
                }
                else if (c == ';' || c == '{' || c == '}' || c == '(' || c == '[')
                    return -1;
            }
            else if (c == ')' || c == ']' || c == '}')
                depth++;
            else if (c == '(' || c == '[' || c == '{')
            {
                depth--;
                // A mismatch such as "[a)" searched from ')' gives -1.
                if (depth == 0)
                    return c == openChar ? i : -1;
            }
        }
        return -1;
    }

    /// <summary>The first '[' of the run of bracket groups ("[2][3]") that ends at close.</summary>
    public static int FindChainStart(string text, int close)
    {
        // For "x[2] [3]" with close at the last ']', start is the '[' of "[3]". Whitespace is then
        // skipped back to the ']' of "[2]", whose '[' becomes the start. A close that is no
        // bracket gives -1.
        int start = FindMatchingOpen(text, close);
        while (start > 0)
        {
            int previous = start - 1;
            while (previous >= 0 && char.IsWhiteSpace(text[previous]))
                previous--;
            if (previous < 0 || text[previous] != ']')
                break;
            int open = FindMatchingOpen(text, previous);
            if (open == -1)
                break;
            start = open;
        }
        return start;
    }

    /// <summary>The number of bracket groups in a row starting at open ("[2][3]" = 2).</summary>
    public static int CountBracketGroups(string text, int open)
    {
        // Only groups beginning with '[' count, and whitespace between them is allowed. "[2] [3]x"
        // gives 2, while an unclosed '[' ends the count.
        int count = 0;
        while (open > -1 && open < text.Length && text[open] == '[')
        {
            int close = FindClosingBracket(text, open);
            if (close == -1)
                break;
            count++;
            open = close + 1;
            while (open < text.Length && char.IsWhiteSpace(text[open]))
                open++;
        }
        return count;
    }

    /// <summary>The index of the innermost unclosed bracket of the type that encloses index, or -1.</summary>
    public static int FindEnclosingOpen(string text, int index, BracketType type)
    {
        char openChar = OpeningOf(type);
        // The mask is built once and passed to the private FindMatchingOpen, so the backward jumps
        // reuse it.
        bool[] code = StringHelper.CodeMask(text);
        // The scan starts just before index, clamped to the text length.
        for (int i = Math.Min(index, text.Length) - 1; i >= 0; i--)
        {
            if (!code[i])
                continue;
            char c = text[i];
            // A closed group before index is jumped over as a whole, so brackets inside it cannot
            // enclose index. '>' counts only in angle searches.
            if (c == ')' || c == ']' || c == '}' || (c == '>' && openChar == '<' && !(i > 0 && text[i - 1] == '-')))
            {
                int open = FindMatchingOpen(text, i, code);
                if (open > -1)
                    i = open;
                else if (c == '>')
                    continue;
                else
                    return -1;
            }
            else if (c == openChar)
            {
                // An opener encloses index if its match lies at or after index or, for round,
                // square and curly brackets, if it has no match. With index at the end of "f(a,
                // b", the unclosed '(' is returned.
                int close = openChar == '<' ? FindClosingAngleBracket(text, i) : FindClosingBracket(text, i);
                if (close >= index || (close == -1 && openChar != '<'))
                    return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// A negative index is never inside.
    /// </summary>
    public static bool IsInside(string text, int index, BracketType type) => index > -1 && FindEnclosingOpen(text, index, type) > -1;

    /// <summary>The nesting depth of (), [] and {} at index.</summary>
    public static int NestingLevel(string text, int index)
    {
        // Only brackets before index and outside literals and comments count. Surplus closers make
        // the level negative.
        int level = 0, i = 0;
        while (i < text.Length && i < index)
        {
            int end = StringHelper.SkipLiteralOrComment(text, i);
            if (end > i)
            {
                i = end;
                continue;
            }
            char c = text[i];
            if (c == '(' || c == '[' || c == '{')
                level++;
            else if (c == ')' || c == ']' || c == '}')
                level--;
            i++;
        }
        return level;
    }

    /// <summary>The text between the two positions, both excluded.</summary>
    public static string GetTextBetween(this string text, int start, int end)
    {
        // Invalid spans give "" instead of throwing, including end -1 from a failed search. start
        // 3 and end 7 give Substring(4, 3).
        if (start < 0 || end <= start || end > text.Length)
            return "";
        return text.Substring(start + 1, end - start - 1);
    }

    /// <summary>The text inside the bracket at open and its matching closing bracket (found when not given).</summary>
    public static string GetInnerText(string text, int open, int close = -1)
    {
        // -1 means search for the closer. A failed search also leaves -1, so "" is returned.
        if (close == -1)
            close = FindClosingBracket(text, open);
        return GetTextBetween(text, open, close);
    }

    /// <summary>
    /// The remaining members are aliases of the searches above. The Square, Paren and Angle names
    /// do not check the bracket kind at the given position.
    /// </summary>
    public static int FindCloseParen(string text, int open) => FindClosingBracket(text, open);

    public static int FindClosing(string text, int open) => FindClosingBracket(text, open);

    public static int FindCloseSquare(string text, int open) => FindClosingBracket(text, open);

    public static int FindCloseAngle(string text, int open) => FindClosingAngleBracket(text, open);

    public static int FindOpening(string text, int close) => FindMatchingOpen(text, close);

    public static int FindOpenSquare(string text, int close) => FindMatchingOpen(text, close);

    public static int FindOpeningAngleBracket(string text, int close) => FindMatchingOpen(text, close);

    public static string GetParenContents(string text, int open, int close = -1) => GetInnerText(text, open, close);

    public static string GetContents(string text, int open, int close = -1) => GetInnerText(text, open, close);

    public static string GetAngleContents(string text, int open, int close = -1) => GetInnerText(text, open, close);
}
