using System.Collections.Generic;
using System.Text;

// The last rewrites of a converted line.
internal static class PostProcessor
{
    // c ? a : b -> a if c else b
    internal static void FixOperators(ref string line)
    {
        // only the first '?' outside literals is rewritten; a second conditional on the line needs
        // another call
        int question = TextUtil.IndexOfCode(line, "?", 0, true);
        if (question == -1)
            return;
        int colon = -1, depth = 0;
        // the colon is the first ':' at bracket depth 0 after the '?', so a ':' inside a call or a
        // subscript is passed over; the loop stops as soon as it is found
        for (int i = question + 1; i < line.Length && colon == -1; i++)
        {
            char c = line[i];
            // a literal is skipped whole, so a ':' inside a string or a character never counts
            if (c == '"' || c == '\'')
                i = TextUtil.LiteralEnd(line, i);
            else if (c == '(' || c == '[')
                depth++;
            else if (c == ')' || c == ']')
                depth--;
            else if (c == ':' && depth == 0)
                colon = i;
        }
        // a '?' without a matching ':' leaves the line as it is
        if (colon == -1)
            return;
        // a conditional expression in parentheses ('a + (c ? 1 : 0)') is theirs
        int open = Brackets.FindEnclosingOpen(line, question, BracketType.Round);
        // the later of the expression start and the character after the enclosing '('; with no
        // enclosing '(' open is -1, so open + 1 is 0 and the expression start decides
        int start = System.Math.Max(ExpressionStart(line, question), open + 1);
        // the enclosing ')' ends the conditional only when it closes after the colon; otherwise
        // the conditional runs to the end of the line
        int end = open > -1 && Brackets.FindClosingBracket(line, open) > colon ? Brackets.FindClosingBracket(line, open) : line.Length;
        // one argument of several ('f(a, c ? 1 : 0, b)') ends at the commas around it
        int comma = TopLevelComma(line, start, question, true);
        if (comma > -1)
            start = comma + 1 + (line[comma + 1] == ' ' ? 1 : 0);
        // the first top-level comma after the colon ends the false branch
        comma = TopLevelComma(line, colon + 1, end, false);
        if (comma > -1)
            end = comma;
        string condition = line.Substring(start, question - start).Trim();
        string whenTrue = line.Substring(question + 1, colon - question - 1).Trim();
        string whenFalse = line.Substring(colon + 1, end - colon - 1).Trim();
        // one pair of outer parentheses is dropped only when it encloses the whole condition, so
        // '(a) && (b)' keeps both pairs
        if (condition.StartsWith('(') && StatementConverter.MatchingParen(condition, 0) == condition.Length - 1)
            condition = condition.Substring(1, condition.Length - 2).Trim();
        // 'x = c ? 1 : 0' becomes 'x = 1 if c else 0'
        line = line.Substring(0, start) + whenTrue + " if " + condition + " else " + whenFalse + line.Substring(end);
    }

    /// <summary>
    /// the last (last true) or first comma at depth 0 in [from, to), or -1; literals are skipped
    /// and braces count as brackets here, unlike in the colon search
    /// </summary>
    private static int TopLevelComma(string line, int from, int to, bool last)
    {
        int found = -1, depth = 0;
        for (int i = from; i < to && (last || found == -1); i++)
        {
            char c = line[i];
            if (c == '"' || c == '\'')
                i = TextUtil.LiteralEnd(line, i);
            else if (c == '(' || c == '[' || c == '{')
                depth++;
            else if (c == ')' || c == ']' || c == '}')
                depth--;
            else if (c == ',' && depth == 0)
                found = i;
        }
        return found;
    }

    /// <summary>
    /// where the expression holding the '?' begins: after the nearest plain '=' before it,
    /// otherwise after the indentation and any leading 'return '
    /// </summary>
    private static int ExpressionStart(string line, int before)
    {
        int start = line.Length - line.TrimStart().Length;
        string trimmed = line.TrimStart();
        if (trimmed.StartsWith("return "))
            start += "return ".Length;
        for (int i = before - 1; i > start; i--)
        {
            // '==', '!=', '<=' and '>=' are not assignments, but '+=' and the like are; one space
            // after the '=' is skipped
            if (line[i] == '=' && line[i - 1] != '=' && line[i - 1] != '!' && line[i - 1] != '<' && line[i - 1] != '>' && (i + 1 >= line.Length || line[i + 1] != '='))
                return i + 1 + (i + 1 < line.Length && line[i + 1] == ' ' ? 1 : 0);
        }
        return start;
    }

    /// <summary>
    /// '{0}' receives the whole object text with its dots, so 'self.name.empty()' becomes
    /// 'len(self.name) == 0'
    /// </summary>
    private static readonly (string Method, string Format)[] MemberCalls =
    {
        (".empty()", "len({0}) == 0"), (".c_str()", "{0}")
    };

    // the class and method that the final pass is in (from the Python lines it has converted)
    private static string currentClass = "";
    /// <summary>
    /// -1 means no class or no method is open
    /// </summary>
    private static int classIndent = -1, methodIndent = -1;
    /// <summary>
    /// the classes a nested class interrupted, with their indentations, restored when it ends
    /// </summary>
    private static readonly Stack<(string Class, int Indent)> outerClasses = new Stack<(string, int)>();

    // members of strings and containers (variables declared in the converted lines) are converted by the standard library converter
    internal static void ConvertLibraryMembers(ref string line)
    {
        // 'std::tie(a, b) = pair;' assigns each name in turn
        StringBuilder tieLines = new StringBuilder();
        // when the tie produced assignment lines they replace the whole line; the leading line
        // break is trimmed
        if (StandardLibraryConverter.ConvertTie(ref line, tieLines) && tieLines.Length > 0)
            line = tieLines.ToString().TrimStart('\r', '\n');
        int dot = -1;
        // the scan ends at a '.' at index 0 as well as when no '.' is left
        while ((dot = TextUtil.IndexOfCode(line, ".", dot + 1, true)) > 0)
        {
            int start = dot, end = dot, lineIndex = 0;
            while (start > 0 && TextUtil.IsIdentifierChar(line[start - 1]))
                start--;
            // a field of the class ('self._items.back()') is of the type that the member registry knows for it
            bool isField = start > 5 && line.Substring(start - 5, 5) == "self." && !TextUtil.IsIdentifierChar(line[start - 6]) && line[start - 6] != '.';
            // a name after another '.' ('a.b.c'), or a '.' with no name before it, gets no type
            // and is not converted
            string type = isField ? UserMemberRegistry.Instance.FindVariableType(line.Substring(start, dot - start))
                : start == dot || start > 0 && line[start - 1] == '.' || !DeclarationConverter.DeclaredTypes.TryGetValue(line.Substring(start, dot - start), out string declared) ? "" : declared;
            // the conversion is given the object with its 'self.' prefix
            if (isField)
                start -= 5;
            string pythonType = type == "str" ? "str" : StlTypeNames.PythonTypeOf(type);
            string before = line;
            if (type.StartsWith("std::array") || type.StartsWith("array<"))
                StandardLibraryConverter.ConvertArrayMember(ref line, line.Substring(start, dot - start), start, dot);
            else if (pythonType.Length > 0)
                MemberAccessConverter.ConvertMemberAccess(new MemberAccessConverter(pythonType, false, false, TypeKind.ClassicUserDefinedType, false, type, ""), ref line, false, null, ref lineIndex, ref start, ref end, false, false);
            // after a rewrite the search restarts just past the object start, since the positions
            // after it have moved
            if (line != before)
                dot = start;
        }
    }

    internal static string CurrentClass => currentClass;

    // a line at that indentation is in a class body, outside its methods (as the lines converted so far show)
    internal static bool IsClassLevel(int indent) => classIndent > -1 && (indent > classIndent
        ? methodIndent == -1 || indent <= methodIndent : outerClasses.Count > 0 && outerClasses.Peek().Indent < indent);

    internal static void FixMemberCalls(ref string line)
    {
        // the class tracking follows every line passed here, so each converted line must come
        // through in order
        TrackClassLevel(line);
        line = TextUtil.ReplaceAll(line, ".push_back(", ".append(", false, true);
        // the length of a string or container whose type the converted lines do not show
        PossibleContext.ConvertMethodCallToFunction(ref line, "size", "len", IsObjectOfFileClass);
        PossibleContext.ConvertMethodCallToFunction(ref line, "length", "len", IsObjectOfFileClass);
        // 'v.at(i)' is 'v[i]'
        int at = 0;
        // > 0: a '.at(' at index 0 has no object
        while ((at = TextUtil.IndexOfCode(line, ".at(", at + 1, true)) > 0)
        {
            int start = at;
            while (start > 0 && TextUtil.IsIdentifierChar(line[start - 1]))
                start--;
            // only the name directly before '.at(' is passed: for 'self.v.at(i)' it is 'v'
            if (start < at)
                PossibleContext.ConvertMethodCallToIndexer(ref line, line.Substring(start, at - start), start, "at");
        }
        foreach (var (method, format) in MemberCalls)
        {
            int pos = 0;
            while ((pos = TextUtil.IndexOfCode(line, method, pos + 1, true)) > 0)
            {
                int start = pos;
                // dots are part of the object here, unlike for '.at('
                while (start > 0 && (TextUtil.IsIdentifierChar(line[start - 1]) || line[start - 1] == '.'))
                    start--;
                // no object, or an object of a file class: the call stays and the search goes on
                // from the next character
                if (start == pos || IsObjectOfFileClass(line.Substring(start, pos - start)))
                    continue;
                // 's.empty()' becomes 'len(s) == 0'; 'name.c_str()' becomes 'name'
                line = line.Substring(0, start) + string.Format(format, line.Substring(start, pos - start)) + line.Substring(pos + method.Length);
            }
        }
    }

    // an object of a class of the file ('s.empty()' of a Stack, 'inv.size()' of an Inventory) calls its own method
    private static bool IsObjectOfFileClass(string name) => TypeCache.IsType(DeclarationConverter.DeclaredTypes.GetValueOrDefault(name, ""));

    // a new file: no class is open (the declaration scan converts its fields as declarations outside a class)
    internal static void ResetClassLevel()
    {
        (currentClass, classIndent, methodIndent) = ("", -1, -1);
        // the class state is static and must be reset for each file, or classes of the previous
        // file stay open
        outerClasses.Clear();
    }

    // follows the class and the method of the converted lines (the main pass has reached the members through self)
    private static void TrackClassLevel(string line)
    {
        string text = line.Trim();
        // blank lines close no class or method
        if (text.Length == 0)
            return;
        int indent = line.Length - line.TrimStart().Length;
        // a line at or left of the class indentation closes it; one line can close several nested
        // classes at once
        while (classIndent > -1 && indent <= classIndent)
        {
            // the end of a nested class goes back to its outer class
            (currentClass, classIndent) = outerClasses.Count > 0 ? outerClasses.Pop() : ("", -1);
            methodIndent = -1;
        }
        // a line at the method indentation or left of it (the next 'def', a class-level statement)
        // ends the method
        if (methodIndent > -1 && indent <= methodIndent)
            methodIndent = -1;
        if (text.StartsWith("class ") && text.EndsWith(':'))
        {
            // only a class opened in a class body outside a method is saved as an outer class
            if (classIndent > -1 && methodIndent == -1)
                outerClasses.Push((currentClass, classIndent));
            currentClass = IdentifierParser.ReadIdentifier(text, "class ".Length);
            classIndent = indent;
        }
        else if (currentClass.Length > 0 && text.StartsWith("def ") && text.EndsWith(':'))
            methodIndent = indent;
    }

    // brace initializer lists become Python lists
    internal static void FixCollections(ref string line)
    {
        int open = -1;
        while ((open = TextUtil.IndexOfCode(line, "{", open + 1, true)) > -1)
        {
            char before = TextUtil.PreviousNonSpaceChar(line, open - 1);
            // only braces after '=', '(', ',', '[' or 'return' are value lists; block braces are
            // skipped
            if (before != '=' && before != '(' && before != ',' && before != '[' && !line.Substring(0, open).TrimEnd().EndsWith("return"))
                continue;
            string target = line.Substring(0, open).Trim().TrimEnd('=').Trim();
            // a dict's braces stay (a field's type is the one the member registry knows for it)
            if (before == '=' && (target.StartsWith("self.") ? UserMemberRegistry.Instance.FindVariableType(target.Substring(5)) : DeclarationConverter.DeclaredTypes.GetValueOrDefault(target, "")).StartsWith("dict"))
                continue;
            // the close is found by brace depth, with literals skipped
            int depth = 0, close = -1;
            for (int i = open; i < line.Length && close == -1; i++)
            {
                if (line[i] == '"' || line[i] == '\'')
                    i = TextUtil.LiteralEnd(line, i);
                else if (line[i] == '{')
                    depth++;
                else if (line[i] == '}' && --depth == 0)
                    close = i;
            }
            // an unclosed list stops the scan and leaves the rest of the line unchanged
            if (close == -1)
                break;
            if (TextUtil.SplitTopLevel(line.Substring(open + 1, close - open - 1), ':', false).Count > 1)
                continue; // a dict literal ({key: value}) stays
            // 'v = {1, 2}' becomes 'v = [1, 2]'; the search goes on inside the list, so nested
            // lists are converted too
            line = line.Substring(0, open) + "[" + line.Substring(open + 1, close - open - 1) + "]" + line.Substring(close + 1);
        }
    }

    // x++; ++x; x--; --x as statements
    internal static void FixIncrements(ref string line)
    {
        string indent = StringHelper.LeadingWhitespace(line);
        // the trailing ';' and spaces are dropped before the operator is looked for
        string text = line.Trim().TrimEnd(';').TrimEnd();
        foreach (string op in new[] { "++", "--" })
        {
            string target = text.EndsWith(op) ? text.Substring(0, text.Length - 2) : text.StartsWith(op) ? text.Substring(2) : null;
            // the target must be one token without spaces in code, so 'a + b++' is left alone
            if (target != null && target.Trim().Length > 0 && TextUtil.IndexOfCode(target, " ", 0, true) == -1)
            {
                // 'i++;' becomes 'i += 1'; the whole line is rebuilt from the indentation and the
                // target
                line = indent + target.Trim() + (op == "++" ? " += 1" : " -= 1");
                return;
            }
        }
    }

    // redundant parentheses around a condition: if (a): -> if a:
    internal static void FixConditions(ref string line)
    {
        string indent = StringHelper.LeadingWhitespace(line);
        string text = line.Trim();
        foreach (string keyword in new[] { "if ", "elif ", "while ", "match " })
        {
            // only a line that is a complete header ending in ':' is changed
            if (!text.StartsWith(keyword) || !text.EndsWith(':'))
                continue;
            string condition = text.Substring(keyword.Length, text.Length - keyword.Length - 1).Trim();
            // '(a) and (b)' keeps its parentheses because the first '(' does not match the last
            // character
            if (condition.StartsWith('(') && StatementConverter.MatchingParen(condition, 0) == condition.Length - 1)
                line = indent + keyword + condition.Substring(1, condition.Length - 2).Trim() + ":";
            // the first keyword that fits ends the search whether or not the line changed
            return;
        }
    }

    // converter comments still waiting at the end of the pass are written before the deferred lines
    internal static void WriteDeferred(ConversionContext context, StringBuilder output)
    {
        ConversionProgress.FlushComments(output);
    }

}
