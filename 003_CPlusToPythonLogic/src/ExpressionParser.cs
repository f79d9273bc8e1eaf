/*
 * Extracts parts of single C-family statements by scanning text character by character: the
 * operand before a position, the type part of a declaration, and whether an argument, a statement
 * or a position is an expression or a declaration. GetTypeText is the shared step; IsDeclaration
 * and GetVariableType both take the declared type from it. SplitElseIf rewrites a list of lines in
 * place, inserting three lines, and uses NextCodeLine to find a body on a later line. No method
 * keeps state, so calls can come in any order.
 */
using System.Collections.Generic;

// Reads operands, types and declarations out of single statements.
internal static class ExpressionParser
{
    /// <summary>
    /// Besides identifier characters, '.', ':' and '~' keep 'a.b', 'std::x' and '~x' in one
    /// operand.
    /// </summary>
    private static bool IsOperandChar(char c) => CPlusTypeConversion.IsIdentifierChar(c) || c == '.' || c == ':' || c == '~';

    // the operand that ends just before 'index' ("a.b[i]->c" before ".size()"), white space before 'index' skipped
    public static string GetPrecedingExpression(string text, int index, ExpressionOptions options)
    {
        // Scanning starts one character before index, clamped to the text, and trailing white
        // space is skipped first.
        int end = System.Math.Min(index, text.Length) - 1;
        while (end >= 0 && char.IsWhiteSpace(text[end]))
            end--;
        // Trace for "a.b[i]->c.size()" with index at ".size": c is read, "->" skips two
        // characters, ']' jumps to its '[', then b, '.' and a are read, giving "a.b[i]->c".
        int start = end;
        while (start >= 0)
        {
            char c = text[start];
            // The check needs start < end, so a ')' that ends the operand itself, as in 'f(x)', is
            // matched as a call instead.
            if (c == ')' && start < end && CPlusTypeConversion.IsIdentifierChar(text[start + 1]))
                break; // a cast before the operand ('(int)v' before ".size()") is not part of it
            if (c == ')' || c == ']')
            {
                int open = CSharpTypeConversion.MatchBracket(text, start, c, c == ')' ? '(' : '[', -1);
                if (open == -1)
                    break;
                start = open - 1;
            }
            else if (c == '>' && start > 0 && text[start - 1] == '-')
                start -= 2;
            else if (c == '"' || c == '\'')
            {
                // Quotes preceded by a backslash are escaped and skipped; open equals start only
                // when the closing quote is at index 0, leaving no literal to take.
                int open = text.LastIndexOf(c, System.Math.Max(start - 1, 0));
                while (open > 1 && text[open - 1] == '\\')
                    open = text.LastIndexOf(c, open - 2);
                if (open < 0 || open == start)
                    break;
                start = open - 1;
            }
            else if (IsOperandChar(c))
                start--;
            else
                break;
        }
        // When only white space precedes index, end is -1 and the result is empty.
        return end < 0 ? "" : text.Substring(start + 1, end - start);
    }

    public static string GetExpressionBefore(this string text, int index, ExpressionOptions options) => GetPrecedingExpression(text, index, options);

    // the type part of a declaration: everything before the declared name ('end' -1: the whole text)
    public static string GetTypeText(string text, int end, ExpressionOptions options)
    {
        // An end of -1, or one at or past the text's length, uses the whole text.
        string declaration = end > -1 && end < text.Length ? text.Substring(0, end) : text;
        // The initializer from the first '=' and an array size such as "[10]" are cut off before
        // the name is taken.
        int assignment = CPlusTypeConversion.CSharpIndexOf(declaration, '=', 0);
        if (assignment > -1)
            declaration = declaration.Substring(0, assignment);
        declaration = declaration.TrimEnd();
        int bracket = declaration.EndsWith(']') ? declaration.IndexOf('[') : -1;
        if (bracket > -1)
            declaration = declaration.Substring(0, bracket).TrimEnd();
        // When the part CSharpRemove returns is empty or the whole declaration, there is no
        // separate type, so the declaration is returned as it stands.
        string name = CPlusCharacterSupport.CSharpRemove(declaration, -1);
        return name.Length == 0 || name.Length == declaration.Length ? declaration : declaration.Substring(0, declaration.Length - name.Length);
    }

    public static string StripTemplateArguments(string typeName) => Common.GetTypeWithoutArrayAndTemplate(typeName);

    // the declared type split into its name, its template arguments and any array suffix:
    // "const std::vector<int>&" gives "std::vector", "int" and ""
    public static void GetVariableType(string declaration, out string dataType, out string typeArguments, out string arraySuffix)
    {
        string type = GetTypeText(declaration, -1, ExpressionOptions.None).Trim();
        if (type.Length == 0)
            type = declaration.Trim();
        type = CPlusTypeConversion.CPlus_ReplaceWord(type, "const", "", true, true).Trim().TrimEnd('&', '*', ' ');
        // The suffix comes from the declaration, not the type text: "int a[3][4];" gives "[3][4]".
        int bracket = declaration.TrimEnd(';', ' ').EndsWith(']') ? declaration.IndexOf('[') : -1;
        arraySuffix = bracket > -1 ? declaration.TrimEnd(';', ' ').Substring(bracket) : "";
        CPlusGenericSupport.CPlusSeparateBaseClassFromGenericParameters(type, out dataType, out typeArguments);
    }

    // an argument that can only be an expression (a literal, an operation, a call or a member access), not a parameter declaration
    public static bool IsExpression(string text)
    {
        if (text.Length == 0)
            return false;
        // A leading digit, quote, '-', '!' or '(' marks a literal, negation or parenthesised
        // expression.
        if (char.IsDigit(text[0]) || text[0] == '"' || text[0] == '\'' || text[0] == '-' || text[0] == '!' || text[0] == '(')
            return true;
        if (text == "true" || text == "false" || text == "nullptr" || text == "NULL" || text == "this")
            return true;
        // String literals are removed first, so operators inside quotes do not count.
        string code = StringHelper.IndexOfUnquoted(text, "\"", 0, true) > -1 ? StringSearch.WithoutStringLiterals(text) : text;
        // '*', '&', '<' and '>' are not searched for, so 'int* p', 'T& r' and 'vector<int> v' are
        // not taken for expressions; '.' is ignored when "..." appears.
        foreach (string op in new[] { "+", "/", "%", "==", "!=", "<=", ">=", "||", "&&", "->", ".", "?", "|", "^", "=" })
            if (code.Contains(op) && !(op == "." && code.Contains("...")))
                return true;
        // Text ending in ')' is a call unless it holds "(*", as in 'void (*f)(int)'.
        return code.TrimEnd().EndsWith(')') && !code.Contains("(*");
    }

    // "int x = 5;" is a declaration of x with type int
    public static bool IsDeclaration(string text, out string type, out string name)
    {
        type = "";
        name = "";
        string statement = text.Trim().TrimEnd(';').Trim();
        int assignment = CPlusTypeConversion.CSharpIndexOf(statement, '=', 0);
        if (assignment > -1)
        {
            // '==' at the first '=' is a comparison, so nothing is declared.
            if (assignment + 1 < statement.Length && statement[assignment + 1] == '=')
                return false;
            statement = statement.Substring(0, assignment).TrimEnd();
        }
        else
        {
            // Without '=', a brace initializer as in 'int x{5}' is cut at its '{'.
            int brace = CPlusTypeConversion.CSharpIndexOf(statement, '{', 0);
            if (brace > -1)
                statement = statement.Substring(0, brace).TrimEnd();
        }
        string declaredType = GetTypeText(statement, -1, ExpressionOptions.None).Trim();
        string declaredName = statement.Substring(declaredType.Length).Trim().TrimStart('*', '&').Trim();
        if (declaredType.Length == 0 || declaredName.Length == 0 || !CPlusCharacterSupport.IsLetterOrUnderscore(declaredName[0]))
            return false;
        // A '(' in the type part means a call, and '.' or '->' means a member access, so these are
        // rejected, as are statements starting with a keyword, such as 'return x'.
        if (CPlusTypeConversion.CSharpIndexOf(declaredType, '(', 0) > -1 || declaredType.Contains('.') || declaredType.Contains("->"))
            return false;
        foreach (string keyword in new[] { "return", "delete", "throw", "goto", "case", "else", "new", "co_return", "co_yield", "using", "typedef" })
            if (CPlusTypeConversion.CPlusStartsWithAny(declaredType, 0, keyword, false, true))
                return false;
        type = declaredType.TrimEnd();
        name = declaredName;
        return true;
    }

    // the index of the next line with code (not blank, not a line comment), -1 when none
    public static int NextCodeLine(List<string> lines, int start)
    {
        // A negative start is clamped to 0; only lines starting with "//" count as comments.
        for (int i = System.Math.Max(start, 0); i < lines.Count; i++)
        {
            string trimmed = lines[i].Trim();
            if (trimmed.Length > 0 && !trimmed.StartsWith("//"))
                return i;
        }
        return -1;
    }

    // "else if (...)" at 'index' becomes "else", "{", "if (...)" with its statement or block, and "}",
    // so that a statement can be placed before the 'if' (at index + 2)
    public static void SplitElseIf(List<string> lines, int index, string indent)
    {
        string line = lines[index].Trim();
        if (!CPlusTypeConversion.CPlusStartsWithAny(line, 0, "else", false, true))
            return;
        string condition = line.Substring("else".Length).TrimStart();
        lines[index] = indent + "else";
        lines.Insert(index + 1, indent + "{");
        lines.Insert(index + 2, indent + PythonIndentation.IndentUnit + condition);
        int last = index + 2;
        var braces = new CPlusBraceCounter();
        // When CPlusCountBraces returns false for the 'if' line, its body begins at the next code
        // line, and that line's block is followed until complete.
        if (!braces.CPlusCountBraces(condition, out bool complete))
        {
            int next = NextCodeLine(lines, index + 3);
            if (next > -1)
            {
                last = next;
                if (braces.CPlusCountBraces(lines[next], out complete))
                    while (!complete && last + 1 < lines.Count)
                        braces.CPlusCountBraces(lines[++last], out complete);
            }
        }
        else
            while (!complete && last + 1 < lines.Count)
                braces.CPlusCountBraces(lines[++last], out complete);
        // The 'if' line got its extra indent unit when it was inserted, so indenting starts after
        // it.
        for (int i = index + 3; i <= last; i++)
            lines[i] = PythonIndentation.IndentUnit + lines[i];
        lines.Insert(last + 1, indent + "}");
    }

    private static readonly string[] notTypeWords = { "return", "throw", "case", "goto", "delete", "new", "else", "do", "co_return", "co_yield", "sizeof", "typename",
        "if", "elif", "while", "not", "and", "or", "in", "is", "yield", "raise", "del", "assert", "lambda", "await" }; // and the Python words before an expression

    // is the name at 'position' declared there ("int count", "Box* box", "std::vector<int> items") rather than used?
    public static bool DeclaresNameAt(string code, int position)
    {
        string before = code.Substring(0, System.Math.Max(0, position)).TrimEnd();
        // Marks count only when attached to the type word: 'Box* box' passes, while 'a * b' and 'x
        // & y' give false.
        if (before.EndsWith('*') || before.EndsWith('&'))
        {
            string marks = before.TrimEnd('*', '&');
            if (marks.Length == 0 || char.IsWhiteSpace(marks[marks.Length - 1]))
                return false;
            before = marks;
        }
        // Template arguments are skipped by matching '>' back to its '<'; an unmatched '>', or one
        // matching at 0, gives false.
        if (before.EndsWith('>') && !before.EndsWith("->"))
        {
            int open = CSharpTypeConversion.MatchBracket(before, before.Length - 1, '>', '<', -1);
            if (open <= 0)
                return false;
            before = before.Substring(0, open).TrimEnd();
        }
        string word = CPlusCharacterSupport.CSharpRemove(before, -1);
        if (word.Length == 0 || !CPlusCharacterSupport.IsLetterOrUnderscore(word[0]) || System.Array.IndexOf(notTypeWords, word) > -1)
            return false;
        // A word reached through '.' or '->' is a member, not a type.
        string rest = before.Substring(0, before.Length - word.Length);
        return !(rest.EndsWith('.') || rest.EndsWith("->"));
    }
}

