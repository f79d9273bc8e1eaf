using System.Collections.Generic;
using System.Linq;

// The main pass's caller of LambdaHeaderHelper. A lambda whose body returns an expression becomes the arrow form
// '(int x) => x + 1' that the final pass writes as a Python lambda; a lambda whose body has statements becomes a local
// function defined where the lambda stands ('auto f = [](int x) {...}' becomes 'def f(x):'), or just before the statement that uses it.
internal static class LambdaStatements
{
    private static int count;

    internal static void Reset() => count = 0;

    internal static bool TryConvert(ref string line, List<string> lines, int lineIndex)
    {
        int bracket = LambdaHeaderHelper.FindBracketThatIsPartOfLambda(line, 0, lines, lineIndex, out bool isMemberInitializer);
        int brace = bracket == -1 ? -1 : TextUtil.IndexOfCode(line, "{", bracket, true);
        int braceEnd = brace == -1 ? -1 : TextUtils.FindClosing(line, brace);
        if (braceEnd > -1 && !isMemberInitializer)
        {
            // a lambda written on one line: its body goes on lines of its own, as the cleanup pass writes the others
            string indent0 = StringHelper.LeadingWhitespace(line);
            lines.Insert(lineIndex + 1, indent0 + "{");
            lines.Insert(lineIndex + 2, indent0 + OutputFormatting.IndentText + line.Substring(brace + 1, braceEnd - brace - 1).Trim());
            lines.Insert(lineIndex + 3, indent0 + line.Substring(braceEnd).Trim());
            line = line.Substring(0, brace).TrimEnd();
        }
        int open = bracket == -1 || isMemberInitializer ? -1 : TextUtilities.NextNonEmptyLineIndex(lines, lineIndex + 1, true);
        if (open == -1 || lines[open].Trim() != "{")
            return false;
        int close = open;
        for (int depth = 0; close < lines.Count; close++)
        {
            foreach (char c in lines[close]) depth += c == '{' ? 1 : c == '}' ? -1 : 0;
            if (depth == 0) break;
        }
        if (close == lines.Count || !lines[close].TrimStart().StartsWith('}'))
            return false;

        LambdaHeaderHelper.VerifyLambdaCaptureOnlyPassByChoiceOrRef(line, bracket);
        string prefix = line.Substring(0, bracket);
        string header = line.Substring(bracket).TrimEnd();
        int position = 0;
        LambdaHeaderHelper.CheckForAndRemoveConstexprLambda(ref header, ref position);
        LambdaHeaderHelper.RemoveLambdaTemplate(ref header, 0);
        int captureEnd = BracketMatcher.FindClosingBracket(header, 0);
        if (!LambdaHeaderHelper.ConvertLambdaWithNoArgumentsOrReturnType(ref header, captureEnd))
            LambdaHeaderHelper.RemoveLambdaReturnType(ref header, captureEnd);
        string parameters = "";
        int parameterList = header.IndexOf('(', captureEnd);
        if (parameterList > -1)
        {
            parameters = BracketMatcher.GetBracketContents(header, parameterList);
            LambdaHeaderHelper.RemoveLambdaParameterList(ref header, parameterList);
        }

        // what follows the lambda: the rest of its closing line, or the next line when it goes on with ')' or ','
        string suffix = lines[close].Trim().Substring(1).Trim();
        int next = TextUtilities.NextNonEmptyLineIndex(lines, close + 1, true);
        if (suffix.Length == 0 && next > -1 && (lines[next].TrimStart().StartsWith(')') || lines[next].TrimStart().StartsWith(',')))
        {
            suffix = lines[next].Trim();
            lines[next] = "ignore";
        }
        string indent = StringHelper.LeadingWhitespace(line);
        string body = close == open + 2 ? lines[open + 1].Trim() : "";
        if (body.StartsWith("return ") && body.EndsWith(';'))
        {
            for (int i = open; i <= close; i++)
                lines[i] = "ignore";
            line = prefix + "(" + parameters + ") => " + body.Substring("return ".Length).TrimEnd(';').Trim() + suffix;
            return true;
        }

        string assigned = prefix.TrimEnd();
        string name = assigned.EndsWith('=') && !assigned.EndsWith("==") ? IdentifierParser.GetIdentifierBefore(assigned, assigned.Length - 2) : "";
        if (name.Length == 0)
        {
            name = "lambda_" + ++count;
            lines[close] = StringHelper.LeadingWhitespace(lines[close]) + "}";
            lines.Insert(close + 1, indent + prefix.TrimStart() + name + suffix);
        }
        List<string> names = MethodParameter.Parse(parameters).Select(parameter => parameter.PythonText).ToList();
        // the enclosing method's variables that a lambda capturing by reference assigns are nonlocal in the local function
        if (BracketMatcher.GetBracketContents(line, bracket).Contains('&'))
        {
            var written = new List<string>();
            for (int i = open + 1; i < close; i++)
            {
                string statement = lines[i].Trim();
                var match = System.Text.RegularExpressions.Regex.Match(statement, @"^(?:(?:\+\+|--)(\w+)|(\w+)\s*(?:\+\+|--|(?:<<|>>|[-+*/%&|^])?=(?!=)))");
                written.AddRange(new[] { match.Groups[1].Value + match.Groups[2].Value }.Concat(PointerStatements.ReferenceArguments(statement)));
                written.Remove(PointerStatements.DeclaredName(statement, out _, out _, out _));
            }
            written = written.Distinct().Where(variable => variable.Length > 0 && !names.Contains(variable) && PointerStatements.IsLocalOfMethod(variable, lines, lineIndex)).ToList();
            if (written.Count > 0)
                lines.Insert(open + 1, StringHelper.LeadingWhitespace(lines[open + 1]) + "nonlocal " + string.Join(", ", written));
        }
        line = indent + "def " + name + "(" + string.Join(", ", names) + "):";
        return true;
    }
}
