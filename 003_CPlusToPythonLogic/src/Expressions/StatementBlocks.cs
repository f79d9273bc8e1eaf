// Block ends in a list of code lines: the closing brace of a statement's block (with its else parts),
// the kinds of block line, and C-style casts.
internal static class StatementBlocks
{
    // the text of a line without comments and blanks
    private static string Code(string line)
    {
        string code = line;
        CommentHandling.ExtractEndOfLineComment(ref code, out _);
        return code.Trim();
    }

    // the index of the line with the brace that closes the block opened at or after startIndex
    private static int CloseOfBlock(IReadOnlyList<string> lines, int startIndex)
    {
        int depth = 0;
        bool opened = false;
        for (int i = startIndex; i < lines.Count; i++)
        {
            string code = Code(lines[i]);
            if (i == startIndex)
                code = code.TrimStart('}').TrimStart();
            if (code.StartsWith('#'))
                continue;
            for (int c = 0; c < code.Length; c++)
            {
                char ch = code[c];
                // Braces inside string and character literals are skipped; a backslash skips the
                // escaped character.
                if (ch == '"' || ch == '\'')
                {
                    int end = c + 1;
                    while (end < code.Length && code[end] != ch)
                        end += code[end] == '\\' ? 2 : 1;
                    c = end;
                }
                else if (ch == '{')
                {
                    depth++;
                    opened = true;
                }
                else if (ch == '}' && --depth == 0 && opened)
                    return i;
            }
            // The start line is exempt, so 'if (a) x();' may still find a brace on a following
            // line.
            if (!opened && i > startIndex && code.EndsWith(';'))
                return -1;
        }
        return -1;
    }

    // a line that starts an if statement
    public static bool IsIfLine(string line) => CodeTextScanning.HasTokenAt(line.Trim(), 0, "if", false, true);

    // a line that starts an else-if part ('else if', '} else if')
    public static bool IsElseIfLine(string line)
    {
        string code = line.Trim().TrimStart('}').TrimStart();
        return CodeTextScanning.HasTokenAt(code, 0, "else if", false, true);
    }

    // the closing brace of the statement that starts at startIndex, with the else parts that follow it
    public static int FindIfStatementEnd(IReadOnlyList<string> lines, int startIndex)
    {
        // After each closing brace, an 'else' after the '}' or on the next non-blank line moves
        // the end to that else block's closing brace. 'if {', '} else {', '}' ends at the last
        // '}'.
        int endIndex = CloseOfBlock(lines, startIndex);
        while (endIndex > -1)
        {
            string rest = Code(lines[endIndex]).TrimStart('}').Trim();
            int next = endIndex;
            if (rest.Length == 0)
            {
                next = endIndex + 1;
                while (next < lines.Count && Code(lines[next]).Length == 0)
                    next++;
                if (next >= lines.Count)
                    break;
                rest = Code(lines[next]);
            }
            if (!CodeTextScanning.HasTokenAt(rest, 0, "else", false, true))
                break;
            int elseEnd = CloseOfBlock(lines, next);
            // An else without braces, or one whose block closes on the same line, ends the search;
            // this also keeps the loop from repeating the same line.
            if (elseEnd == -1 || elseEnd == endIndex)
                break;
            endIndex = elseEnd;
        }
        return endIndex;
    }

    // the closing brace of a while loop's body; found: the body has braces
    public static int FindWhileBlockEnd(IReadOnlyList<string> lines, int startIndex, out bool found)
    {
        int endIndex = CloseOfBlock(lines, startIndex);
        found = endIndex > -1;
        return endIndex;
    }

    // the closing brace of a for loop's body
    public static int FindForBlockEnd(IReadOnlyList<string> lines, int startIndex) => CloseOfBlock(lines, startIndex);

    // a line of a do-while loop: 'do', 'do {' (isWhile false) or '} while (...);' (isWhile true);
    // other: a statement follows 'do' on the same line
    public static bool IsDoWhileLine(string line, out bool isWhile, out bool other)
    {
        isWhile = other = false;
        string code = Code(line);
        if (code.StartsWith('}') && CodeTextScanning.HasTokenAt(code.Substring(1).TrimStart(), 0, "while", false, true))
        {
            isWhile = true;
            return true;
        }
        // 'do' must be a whole word, so 'double x;' is not a do line.
        if (!CodeTextScanning.HasTokenAt(code, 0, "do", false, true) || code.Length > 2 && IdentifierScanner.IsIdentifierPartChar(code[2]))
            return false;
        // 'do x++;' leaves text after 'do' and '{', which sets other.
        other = code.Substring(2).Trim().TrimStart('{').Trim().Length > 0;
        return true;
    }

    // a C-style cast '(type)operand' at the parenthesis at parenIndex: its end, the type and the operand start
    public static bool IsCStyleCast(ref string statement, int parenIndex, out int closeIndex, out string typeName, out int operandIndex)
    {
        typeName = "";
        operandIndex = -1;
        closeIndex = BracketMatching.ClosingBracketIndex(statement, parenIndex);
        if (closeIndex == -1)
            return false;
        string inner = statement.Substring(parenIndex + 1, closeIndex - parenIndex - 1).Trim();
        string bareType = inner.TrimEnd('*', '&', ' ');
        int open = bareType.IndexOf('<');
        string name = open > -1 ? bareType.Substring(0, open).TrimEnd() : bareType;
        // Takes a basic type, or a qualified name (const ignored) that ends in '*' or '&', has
        // template arguments, or whose last part starts in upper case. So '(int)x' and
        // '(ns::Foo)x' are casts, but '(a)' is a parenthesized expression.
        if (!(BasicTypeRules.GetBasicType(name) != BasicValueType.None || IdentifierScanner.IsQualifiedIdentifier(name.Replace("const ", "").Trim()) && (inner.EndsWith('*') || inner.EndsWith('&') || open > -1 || char.IsUpper(name[name.LastIndexOf(':') + 1]))))
            return false;
        int next = closeIndex + 1;
        while (next < statement.Length && statement[next] == ' ')
            next++;
        if (next >= statement.Length)
            return false;
        char c = statement[next];
        // The operand must start like a value: an identifier, '(', a quote or a unary operator, as
        // in '(int)-1'. A binary operator after ')' such as '(Foo) + 1' is not a cast.
        if (!(IdentifierScanner.IsIdentifierPartChar(c) || c == '(' || c == '&' || c == '*' || c == '"' || c == '\'' || c == '-' || c == '~' || c == '!'))
            return false;
        typeName = inner;
        operandIndex = next;
        return true;
    }
}
