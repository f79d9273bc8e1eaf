/*
 * Turns one C++ control-statement line at a time into a Python header ending in ':', and adds
 * helpers that work on the line list while braces are still present. For loops that are not
 * counting loops become their initialisations and a while loop, do loops become a flag-driven
 * while loop, multi-line headers are joined, and match blocks have their breaks and body-less
 * cases rewritten. CountingLoop turns simple three-part loops into range() calls for
 * ConvertStatement and TryConvertForLoop. MethodConverter keeps prototypes that have a definition
 * and comments out the rest, using MemberCache so each name is searched for only once.
 * MatchingParen and TopLevelColon are the shared scanning helpers.
 */
using System.Collections.Generic;

// Control statements of the final pass: C++ headers become Python headers ending in ':'.
internal static class StatementConverter
{
    /// <summary>
    /// Only these keywords take a parenthesised condition that ConvertStatement rewrites or that
    /// TryHandleBlockStart joins across lines.
    /// </summary>
    private static readonly string[] ConditionKeywords = { "if", "while", "switch", "for", "catch" };

    internal static void ConvertStatement(ref string line)
    {
        string indent = StringHelper.LeadingWhitespace(line);
        string text = line.Trim();
        Common.ClassifyKeywordStatement(text, false, out _, out _, out _, out _, out _, out _, out bool isOpeningBrace, out bool isClosingBrace);
        // A trailing '{' and a leading '}' are removed, so "} else {" is handled as "else".
        bool opensBlock = text.EndsWith('{');
        if (opensBlock)
            text = text.Substring(0, text.Length - 1).TrimEnd();
        if (text.StartsWith('}'))
            text = text.Substring(1).TrimStart();
        if (text.Length == 0 || isOpeningBrace || isClosingBrace)
        {
            // A line that was only braces becomes empty. An empty line that had no brace is left
            // as it is.
            if (opensBlock || isOpeningBrace || isClosingBrace)
                line = "";
            return;
        }
        // 'else', 'try' and 'do' (Common.ClassifyKeywordStatement): a do-while loop is a 'while True' loop left at its end
        Common.ClassifyKeywordStatement(text, false, out _, out bool isTry, out bool isElse, out bool isDo, out _, out _, out _, out _);
        if (isElse || isTry || isDo)
        {
            // "do" becomes "while True:", and the loop is left at its end by the 'while (c);' case
            // below.
            line = indent + (isDo ? "while True" : text) + ":";
            return;
        }
        if (text.StartsWith("delete[]") || text.StartsWith("delete []"))
        {
            // the elements of a deleted array are closed by the array helper class, which is then written after the code
            string array = text.Substring(text.IndexOf(']') + 1).Trim().TrimEnd(';').Trim();
            // "delete[] arr;" becomes a call of the array helper's delete method on "arr".
            // MarkUsed makes sure the helper class is written.
            line = indent + HelperClasses.ArrayHelperClassName + "." + HelperClasses.ArrayDeleteMethodName + "(" + array + ")";
            HelperClassRegistry.MarkUsed(HelperClassKind.ArrayHelper);
            return;
        }
        if (text == "default:")
        {
            line = indent + "case _:";
            return;
        }
        // "else if (c)" is read as an if statement and becomes "elif c:" below.
        bool isElseIf = StringOps.StartsWithWord(text, "else") && StringOps.StartsWithWord(text.Substring(4).TrimStart(), "if");
        if (isElseIf)
            text = text.Substring(4).TrimStart();
        string keyword = IdentifierParser.ReadIdentifier(text, 0);
        if (System.Array.IndexOf(ConditionKeywords, keyword) == -1 || TextUtil.NextNonSpaceChar(text, keyword.Length) != '(')
        {
            // Braces are removed from other lines only when they began with '}' or have no ')':
            // "struct S {" gives "struct S". Lines such as "void f() {" are kept as they were.
            if (opensBlock && (line.Trim().StartsWith('}') || TextUtil.IndexOfCode(text, ")", 0, true) == -1))
                line = indent + text;
            return;
        }
        int open = text.IndexOf('(', keyword.Length);
        int close = MatchingParen(text, open);
        // The line is left alone when its ')' is unmatched, when code other than ';' follows the
        // ')' of a switch, for or catch, or when a trailing ':' is not right after the ')'.
        if (close == -1 || text.Substring(close + 1).Trim().Length > 0 && !text.Substring(close + 1).Trim().StartsWith(';') && keyword != "if" && keyword != "while"
            || text.EndsWith(':') && text.Substring(close + 1).Trim() != ":")
            return;
        string condition = text.Substring(open + 1, close - open - 1).Trim();
        string body = text.Substring(close + 1).Trim().TrimEnd(';');
        // A header that already ends in "):" has no body after it.
        if (body == ":")
            body = "";
        // the end of a do-while loop: 'while (c);' leaves the 'while True:' loop when c is false
        if (keyword == "while" && body.Length == 0 && text.EndsWith(';'))
        {
            // "while (x < 3);" with no indent gives "    if not (x < 3):" and, one level deeper,
            // "break". Both sit one level in, because that line closes the do loop's body.
            line = indent + OutputFormatting.IndentText + "if not (" + condition + "):\r\n" + indent + OutputFormatting.IndentText + OutputFormatting.IndentText + "break";
            return;
        }
        string header;
        switch (keyword)
        {
            case "if":
                header = (isElseIf ? "elif " : "if ") + condition + ":";
                break;
            case "while":
                header = "while " + condition + ":";
                break;
            case "switch":
                header = "match " + condition + ":";
                break;
            case "catch":
                if (condition == "...")
                    header = "except:";
                else
                {
                    // For "const std::exception& e", '&' and '*' become spaces and "const" is
                    // removed, leaving "std::exception e".
                    string declaration = TextUtil.ReplaceAll(condition.Replace("&", " ").Replace("*", " "), "const", " ", true, true).Trim();
                    string name = IdentifierParser.GetWord(declaration, -1);
                    string type = declaration.Substring(0, declaration.Length - name.Length).Trim();
                    // Here "e" is the name and "std::exception" the type, which gives "except
                    // std.exception as e:". When the rest ends in "." or "::", the last word
                    // belongs to a qualified type with no variable, so the whole text is the
                    // exception.
                    header = type.Length > 0 && !type.EndsWith('.') && !type.EndsWith("::") ? "except " + type.Replace("::", ".") + " as " + name + ":" : "except " + (type + name).Replace("::", ".") + ":";
                }
                break;
            default:
                // A range-based loop has no ';' and one top-level ':': "for (auto& x : v)" gives
                // variable x and "for x in v:".
                int colon = TextUtil.SplitTopLevel(condition, ';', false).Count == 1 ? TopLevelColon(condition) : -1;
                if (colon == -1)
                {
                    header = CountingLoop(condition);
                    // A three-part loop that is not a counting loop is left unchanged here.
                    if (header.Length == 0)
                        return;
                    break;
                }
                string variable = IdentifierParser.GetWord(condition.Substring(0, colon).Replace("&", " ").Replace("*", " "), -1);
                header = "for " + variable + " in " + condition.Substring(colon + 1).Trim() + ":";
                break;
        }
        // A statement after the ')' stays on the header: "if (x) y = 1;" becomes "if x: y = 1".
        line = indent + header + (body.Length > 0 ? " " + body : "");
    }

    // for (int i = a; i < b; i++) -> for i in range(a, b): (other three-part loops are left as they are)
    private static string CountingLoop(string condition)
    {
        List<string> parts = TextUtil.SplitTopLevel(condition, ';', false);
        if (parts.Count != 3)
            return "";
        string init = parts[0].Trim();
        int equals = init.IndexOf('=');
        // An initialisation with ',' declares several variables, which is not a counting loop.
        if (equals < 1 || init.Contains(','))
            return "";
        string variable = IdentifierParser.GetIdentifierBefore(init, equals - 1);
        string start = init.Substring(equals + 1).Trim();
        string test = parts[1].Trim();
        string step = parts[2].Trim().Replace(" ", "");
        int stepValue;
        if (step == variable + "++" || step == "++" + variable)
            stepValue = 1;
        else if (step == variable + "--" || step == "--" + variable)
            stepValue = -1;
        else if (step.StartsWith(variable + "+=") && int.TryParse(step.Substring(variable.Length + 2), out stepValue) || step.StartsWith(variable + "-=") && int.TryParse(step.Substring(variable.Length + 2), out stepValue) && (stepValue = -stepValue) != 0)
        {
        }
        else
            return "";
        // The test must start with the loop variable, so "n > i" is rejected, and a zero step
        // never becomes a range.
        if (variable.Length == 0 || !test.StartsWith(variable) || stepValue == 0)
            return "";
        string comparison = test.Substring(variable.Length).TrimStart();
        string op = comparison.StartsWith("<=") || comparison.StartsWith(">=") ? comparison.Substring(0, 2) : comparison.StartsWith('<') || comparison.StartsWith('>') ? comparison.Substring(0, 1) : "";
        // '<' and '<=' need a rising step, and '>' and '>=' a falling one. Otherwise the loop is
        // left as it is.
        if (op.Length == 0 || (op[0] == '<') != (stepValue > 0))
            return "";
        string end = comparison.Substring(op.Length).Trim();
        if (System.Array.Exists(new[] { "&&", "||", "and", "or" }, logical => TextUtil.IndexOfWord(end, logical, 0, true) > -1))
            return ""; // more than one comparison ('i < 5 && i < n') is no counting loop
        // range() excludes its end, so "<=" adds 1 and ">=" subtracts 1. Example: "int i = 0; i <=
        // n; i += 2" gives "for i in range(0, n + 1, 2):".
        if (op == "<=")
            end += " + 1";
        else if (op == ">=")
            end += " - 1";
        string range = stepValue == 1 ? start + ", " + end : start + ", " + end + ", " + stepValue;
        return "for " + variable + " in range(" + range + "):";
    }

    // a three-part 'for' loop that is not a counting loop ('for (int i = 0, j = 2; i < x; i++, j++)') becomes its
    // initialisations and a 'while' loop whose body ends with the increments (the first commit's WriteBlockStart puts them there);
    // an iterator loop becomes 'for x in v' (Common.ConvertIteratorForLoop). The main pass calls this while the loop
    // body still has its braces.
    internal static bool TryConvertForLoop(ref string line, List<string> lines, int lineIndex, System.Text.StringBuilder output)
    {
        string text = line.Trim();
        int open = text.IndexOf('(');
        int close = open > -1 ? MatchingParen(text, open) : -1;
        // Only for-block headers qualify, and only when nothing but '{' follows their ')'.
        if (CPlusToPythonLogic.ExpressionHelper.GetBlockType(line) != BlockStartKind.ForBlock || close == -1 || text.Substring(close + 1).Trim() is not ("" or "{"))
            return false;
        string condition = text.Substring(open + 1, close - open - 1);
        List<string> parts = StringHelper.SplitTopLevel(condition, ';', false);
        // Counting loops return false here and are converted later by ConvertStatement.
        if (parts.Count != 3 || CountingLoop(condition).Length > 0)
            return false;
        string indent = StringHelper.LeadingWhitespace(line);
        if (Common.ConvertIteratorForLoop(line, parts, lineIndex, lines, lineIndex, out bool isIterator, out string header, out _) || isIterator)
        {
            // An iterator loop's header replaces the line and keeps any '{'. The method still
            // returns false.
            line = header + (text.EndsWith('{') ? " {" : "");
            return false;
        }
        foreach (string initialization in StringHelper.SplitTopLevel(parts[0], ',', false))
        {
            int equals = initialization.IndexOf('=');
            // "int i=0" is written "int i = 0". A '=' followed by '=' is a comparison and is kept
            // as it is.
            string statement = equals > 0 && initialization[equals + 1] != '=' ? initialization.Substring(0, equals).Trim() + " = " + initialization.Substring(equals + 1).Trim() : initialization.Trim();
            if (statement.Length > 0)
                output.Append((output.Length == 0 ? "" : "\r\n") + indent + statement + ";");
        }
        List<string> increments = StringHelper.SplitTopLevel(parts[2], ',', false).FindAll(increment => increment.Trim().Length > 0).ConvertAll(increment => increment.Trim() + ";");
        // An empty test, as in "for (;;)", becomes "true".
        string test = parts[1].Trim().Length > 0 ? parts[1].Trim() : "true";
        CPlusToPythonLogic.ExpressionHelper.WriteBlockStart(ref line, BlockStartKind.ForBlock, output, "while (" + test + ")" + (text.EndsWith('{') ? " {" : ""), lines, lineIndex, out _, new FunctionBodyState(),
            string.Join("\r\n" + indent + OutputFormatting.IndentText, increments));
        // This removes a "\r\n" that leads the output, for example when nothing was written before
        // WriteBlockStart.
        if (output.Length > 0 && output[0] == '\r')
            output.Remove(0, 2);
        return true;
    }

    // 'do { ... } while (c);' becomes 'loop_condition = True' and a 'while loop_condition' loop whose body ends with
    // 'loop_condition = c' (put there by the first commit's WriteBlockStart, as for the increments of a for loop)
    internal static bool TryConvertDoLoop(string line, List<string> lines, int lineIndex, System.Text.StringBuilder output)
    {
        string text = line.Trim();
        // Only a bare "do" or "do {" line is a do loop.
        if (CPlusToPythonLogic.ExpressionHelper.GetBlockType(line) != BlockStartKind.DoWhileBlock || text.TrimEnd('{').Trim() != "do")
            return false;
        FollowingLineSearch.AddBracesToSingleStatementBlock(lines, lineIndex);
        int close = StatementBlocks.FindWhileBlockEnd(lines, lineIndex, out _), conditionIndex = close;
        string closing = close > -1 ? lines[close].Trim().TrimStart('}').Trim() : "";
        // The condition is either after the '}' on the closing line ("} while (c);") or on the
        // next non-empty line.
        while (close > -1 && closing.Length == 0 && ++conditionIndex < lines.Count)
            closing = lines[conditionIndex].Trim();
        int open = closing.IndexOf('('), end = open > -1 ? MatchingParen(closing, open) : -1;
        if (close == -1 || !StringOps.StartsWithWord(closing, "while") || end == -1 || closing.Substring(end + 1).Trim() != ";")
            return false;
        // Once the condition is used, its line is reduced to its '}' when they share a line, and
        // dropped otherwise.
        lines[conditionIndex] = conditionIndex == close ? StringHelper.LeadingWhitespace(lines[close]) + "}" : "ignore";
        // The flag starts true, so the body runs once before the condition is first tested.
        output.Append((output.Length == 0 ? "" : "\r\n") + StringHelper.LeadingWhitespace(line) + "loop_condition = true;");
        CPlusToPythonLogic.ExpressionHelper.WriteBlockStart(ref line, BlockStartKind.WhileBlock, output, "while (loop_condition)" + (text.EndsWith('{') ? " {" : ""), lines, lineIndex, out _, new FunctionBodyState(),
            "loop_condition = " + closing.Substring(open + 1, end - open - 1).Trim() + ";");
        return true;
    }

    // a match block: 'break' ends a case by itself in Python, and cases without a body share the next case's body
    internal static void CleanUpMatch(List<string> lines, int matchIndex)
    {
        string matchIndent = StringHelper.LeadingWhitespace(lines[matchIndex]);
        int caseIndent = -1;
        int bodyIndent = -1;
        bool caseHasBody = false;
        for (int i = matchIndex + 1; i < lines.Count; i++)
        {
            string text = lines[i].Trim();
            if (text.Length == 0 || text == "ignore" || text == "{" || text.StartsWith("//"))
                continue;
            int indent = lines[i].Length - lines[i].TrimStart().Length;
            // The block ends at the first line at or left of the match line's indent, or at a
            // closing brace.
            if (indent <= matchIndent.Length || text.StartsWith('}'))
                break;
            bool isCase = text.StartsWith("case ") || text == "default:";
            if (isCase && caseIndent == -1)
                caseIndent = indent;
            // A break at a case body's own indent is dropped, since the case ends by itself. A
            // break in a case with no body yet becomes "pass", so the case is not empty. Breaks
            // nested deeper are left for their own loops.
            if (!isCase && (text == "break;" || text == "break") && indent > caseIndent && (!caseHasBody || indent == bodyIndent))
                lines[i] = caseHasBody ? "ignore" : lines[i].Substring(0, indent) + "pass";
            if (!isCase)
            {
                if (!caseHasBody)
                    bodyIndent = indent;
                caseHasBody = true;
            }
            else if (indent == caseIndent)
            {
                caseHasBody = false;
                int next = i + 1;
                while (next < lines.Count && (lines[next].Trim().Length == 0 || lines[next] == "ignore"))
                    next++;
                string following = next < lines.Count ? lines[next].Trim() : "";
                // A case with no body shares the next case's body. "case 1:", "case 2:", "case 3:"
                // first give "case 1 | 2:", and that then gives "case 1 | 2 | 3:". A following
                // default makes the pattern "_".
                if ((following.StartsWith("case ") || following == "default:") && following.EndsWith(':') && text.EndsWith(':'))
                {
                    string pattern = following == "default:" ? "_" : CaseValue(text) + " | " + CaseValue(following);
                    lines[next] = StringHelper.LeadingWhitespace(lines[next]) + "case " + pattern + ":";
                    lines[i] = "ignore";
                }
            }
        }
    }

    /// <summary>
    /// Removes "case " and the trailing ':': "case 5:" gives "5".
    /// </summary>
    private static string CaseValue(string caseLine) => caseLine == "default:" ? "_" : caseLine.Substring(5, caseLine.Length - 6).Trim();

    // a block header whose parentheses close on a later line is joined with the next line and converted there
    internal static bool TryHandleBlockStart(string line, List<string> lines, ref int currentIndex, string comment)
    {
        string text = line.TrimStart();
        if (text.StartsWith("match ") && text.EndsWith(':'))
            CleanUpMatch(lines, currentIndex);
        if (text.StartsWith("else "))
            text = text.Substring(5).TrimStart();
        string keyword = IdentifierParser.ReadIdentifier(text, 0);
        if (System.Array.IndexOf(ConditionKeywords, keyword) == -1 || currentIndex + 1 >= lines.Count)
            return false;
        int open = text.IndexOf('(');
        // Only a header whose '(' is still open on this line is joined. The last line of the list
        // has nothing to join with.
        if (open == -1 || MatchingParen(text, open) > -1)
            return false;
        // The header is put in front of the next line, with any comment after it, and true is
        // returned.
        lines[currentIndex + 1] = line.TrimEnd() + " " + lines[currentIndex + 1].Trim() + (comment.Length > 0 ? " " + CommentHandler.CommentChar + comment : "");
        return true;
    }

    internal static int MatchingParen(string text, int open)
    {
        int depth = 0;
        for (int i = open; i < text.Length; i++)
        {
            char c = text[i];
            // Parentheses inside string and character literals are skipped, so they do not change
            // the depth. An unbalanced text gives -1.
            if (c == '"' || c == '\'')
                i = TextUtil.LiteralEnd(text, i);
            else if (c == '(')
                depth++;
            else if (c == ')' && --depth == 0)
                return i;
        }
        return -1;
    }

    private static int TopLevelColon(string text)
    {
        int depth = 0;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            // Angle brackets count as nesting as well. A colon that is part of "::" is never
            // returned.
            if (c == '(' || c == '[' || c == '{' || c == '<')
                depth++;
            else if (c == ')' || c == ']' || c == '}' || c == '>')
                depth--;
            else if (c == ':' && depth == 0 && (i + 1 == text.Length || text[i + 1] != ':') && (i == 0 || text[i - 1] != ':'))
                return i;
        }
        return -1;
    }
}

// Method prototypes: Python needs no forward declarations, so a prototype whose body is in the file is dropped.
internal static class MethodConverter
{
    // the 'Include type hints' option: the hint of a method's return type (Common.GetReturnType) after its parameters, written
    // ' -:> hint' for the final pass to make it '->' once its own '->' conversions are done; none for void and constructors
    internal static string ReturnTypeHint(string returnType)
    {
        if (!Options.Style.UseTypeHints || returnType.Trim().Length == 0)
            return "";
        // " f" is added so the type reads as a declaration. "const" and a trailing '&' are
        // removed: "const std::string&" gives "std::string".
        string type = Common.GetReturnType(returnType.Trim() + " f", out bool isDecltype).Replace("const ", "").TrimEnd('&', ' ');
        // Python evaluates a method's hints where it is defined: a template's type parameter is no name there
        bool namesTypeParameter = CPlusToPythonLogic.TypeScopeTracker.CurrentInstance.ContainsTypeParameterReference(type);
        return isDecltype || type.Length == 0 || type == "void" || namesTypeParameter ? "" : " -:> " + PythonTypeHints.TypeHintForType(type, returnType.TrimEnd().EndsWith('*') ? "*" : "", "", null, false);
    }

    internal static bool TryConvert(ref string line, List<string> lines, ref int currentIndex, out bool implementationNotFound)
    {
        implementationNotFound = false;
        string text = line.Trim();
        if (text.StartsWith(CommentHelper.LineComment) || text.StartsWith(PythonCode.CommentStart))
            return false;
        CommentHelper.RemoveOriginalCommentFromLine(ref text, out _);
        // a prototype (Common.GetStatementType); a pure virtual declaration is a method header of its own
        PythonLogic.CodeUpgradeModule.CodeChangeClasses.StatementType type = Common.GetStatementType(text, false, PostProcessor.CurrentClass, lines, currentIndex, false, "");
        if (type != PythonLogic.CodeUpgradeModule.CodeChangeClasses.StatementType.StandardMethodHeaderDeclaration && type != PythonLogic.CodeUpgradeModule.CodeChangeClasses.StatementType.ConstructorMethodHeaderDeclaration)
            return false;
        string name = Common.GetMethodName(text);
        string beforeName = name.Length > 0 ? text.Substring(0, System.Math.Max(0, text.LastIndexOf(name, text.IndexOf('('), System.StringComparison.Ordinal))).Trim() : "";
        // A name after new, delete, throw or typedef is part of an expression or alias, not a
        // prototype. A head ending in "::" is a qualified out-of-class definition such as "void
        // Foo::bar(".
        if (name.Length == 0 || beforeName is "new" or "delete" or "throw" or "typedef" || beforeName.EndsWith("::") || Keywords.IsReservedKeyword(name))
            return false;
        // inside a method body 'Foo y(1);' declares a local object
        for (int k = currentIndex - 1, indent = line.Length - line.TrimStart().Length; k >= 0 && indent > 0; k--)
        {
            int outer = lines[k].Length - lines[k].TrimStart().Length;
            if (lines[k].Trim().Length == 0 || lines[k] == "ignore" || outer >= indent)
                continue;
            if (lines[k].TrimStart().StartsWith("def "))
                return false;
            indent = outer;
        }
        if (MemberCache.TryGet(name, out bool hasImplementation))
        {
            // A cached result is used: a known definition returns true, and otherwise the line is
            // commented out.
            implementationNotFound = !hasImplementation;
            return hasImplementation || CommentOut(ref line);
        }
        for (int i = 0; i < lines.Count; i++)
        {
            if (i == currentIndex)
                continue;
            string candidate = lines[i];
            int pos = TextUtil.IndexOfWord(candidate, name, 0, true);
            // A definition is a line, other than this one, where the name is followed by '(' and
            // that does not end in ';', and that is a def line, ends in '{', or ends in ')' with
            // '{' on the next line. Only the name is compared, so any overload's definition
            // counts.
            if (pos > -1 && TextUtil.NextNonSpaceChar(candidate, pos + name.Length) == '(' && !candidate.TrimEnd().EndsWith(';')
                && (candidate.TrimStart().StartsWith("def ") || candidate.TrimEnd().EndsWith('{') || candidate.TrimEnd().EndsWith(')') && i + 1 < lines.Count && lines[i + 1].Trim().StartsWith('{')))
            {
                MemberCache.Set(name, true);
                return true;
            }
        }
        MemberCache.Set(name, false);
        implementationNotFound = true;
        return CommentOut(ref line);
    }

    // where the code has no definition, the prototype stays as a comment under the note that says so (as the first commit's
    // OrphanedMethodImplementations.InsertMethodImplementation leaves the line of a method whose implementation it has not stored)
    private static bool CommentOut(ref string line)
    {
        // The Python comment sign goes after the indent, so the line keeps its place in the block.
        line = StringHelper.LeadingWhitespace(line) + PythonCode.CommentStart + line.TrimStart();
        return false;
    }
}
