/*
 * Rewrites C++ operators in one line of code into Python text, and tidies a finished result text.
 * ConvertOperators first turns operators of classes that overload them into method calls, using
 * the shared tables Common.OverloadedOperators and DeclarationConverter.DeclaredTypes, which must
 * already be filled or nothing is turned into a call. Only then does it replace &&, ||, ->, :: and
 * ! with their Python forms, because once those are rewritten the C++ symbols can no longer be
 * matched against the overload table. OutputCleaner works on its own, on whole multi-line text.
 */
using System.Collections.Generic;
using System.Text;

internal static class OperatorConverter
{
    internal static void ConvertOperators(ref string line)
    {
        ConvertOverloadedOperators(ref line);
        line = TextUtil.ReplaceAll(line, "&&", "and", false, true);
        line = TextUtil.ReplaceAll(line, "||", "or", false, true);
        line = TextUtil.ReplaceAll(line, "->", ".", false, true);
        line = TextUtil.ReplaceAll(line, "::", ".", false, true);
        line = TextUtil.ReplaceAll(line, "new ", "", true, true);
        int pos = -1;
        // Each '!' found in code is replaced unless it begins '!=', so "!done" becomes "not done".
        // The search goes on from the next character, and no '!' in the inserted "not " can match
        // there.
        while ((pos = TextUtil.IndexOfCode(line, "!", pos + 1, true)) > -1)
        {
            if (pos + 1 < line.Length && line[pos + 1] == '=')
                continue;
            line = line.Remove(pos, 1).Insert(pos, "not ");
        }
        // A '!' already followed by a space, as in "! a", yields "not  a". This collapses the
        // doubled space back to one, and does the same after "and" and "or".
        line = line.Replace("and  ", "and ").Replace("or  ", "or ").Replace("not  ", "not ");
    }

    private static readonly string[] UnaryOperators = { "!", "~", "++", "--" };

    // an operator of a class that overloads it is a call of the Python method that the main pass named (Common.GetOperatorMethodName):
    // 'o + u' becomes 'o.add(u)', '!o' becomes 'o.not()', and 'x = o++' becomes 'x = o' followed by 'o.increment()'
    private static void ConvertOverloadedOperators(ref string line)
    {
        if (Common.OverloadedOperators.Count == 0)
            return;
        // Longer symbols go first, so '++' and '==' are taken before '+' or '=' could match inside
        // them.
        foreach (string symbol in Common.OperatorMethodNames.Keys.OrderByDescending(symbol => symbol.Length))
        {
            int position = -1;
            while ((position = TextUtil.IndexOfCode(line, symbol, position + 1, true)) > -1)
            {
                int end = position + symbol.Length;
                // An occurrence that touches another operator character is part of a longer
                // operator such as '+=' or '<<', so it is skipped. The '!' exception lets the
                // first '!' of "!!o" through, and the second is skipped because a '!' precedes it.
                if (position > 0 && "+-*/%^&|<>=!".Contains(line[position - 1]) || end < line.Length && "+-*/%^&|<>=".Contains(line[end]) && !(symbol == "!" && line[end] == '!'))
                    continue;
                string left = CPlusToPythonLogic.ExpressionHelper.GetLeftOperand(line, position).Trim();
                string right = end < line.Length ? CPlusToPythonLogic.ExpressionHelper.GetRightOperand(line, end - 1).Trim() : "";
                bool isUnary = System.Array.IndexOf(UnaryOperators, symbol) > -1, binary = left.Length > 0 && right.Length > 0;
                // With both operands the use is binary, which is not allowed for '!', '~', '++' or
                // '--'. With only a right operand it is a prefix use, allowed only for those four.
                // With only a left operand it is postfix, allowed only for '++' and '--'.
                bool fits = binary ? !isUnary : left.Length == 0 ? right.Length > 0 && isUnary : symbol is "++" or "--";
                string operand = left.Length > 0 ? left : right;
                // The operand's declared type and the symbol form the lookup key, such as "Vec +"
                // mapping to "add". For a binary operator only the left operand's type counts, and
                // any miss leaves the text unchanged.
                if (!fits || !DeclarationConverter.DeclaredTypes.TryGetValue(operand, out string type) || !Common.OverloadedOperators.TryGetValue(type + " " + symbol, out string method))
                    continue;
                int start = left.Length > 0 ? line.LastIndexOf(left, position, System.StringComparison.Ordinal) : position;
                int stop = right.Length > 0 ? line.IndexOf(right, end, System.StringComparison.Ordinal) + right.Length : end;
                string call = operand + "." + method + "(" + (binary ? right : "") + ")";
                if (left.Length > 0 && right.Length == 0 && line.Substring(0, start).Trim().Length > 0)
                {
                    // a postfix operator in an expression: the value is taken before the operator's call
                    line = (line.Substring(0, stop - symbol.Length) + line.Substring(stop)).TrimEnd().TrimEnd(';') + "\r\n" + StringHelper.LeadingWhitespace(line) + call;
                    // Only the first such postfix use per symbol is split off, because the line
                    // now spans two lines.
                    break;
                }
                // For "a = o + u;" with start 4 and stop 9, the result is "a = o.add(u);".
                line = line.Substring(0, start) + call + line.Substring(stop);
                // The next search starts just after the inserted call, so the call's own text is
                // not scanned again for this symbol.
                position = start + call.Length - 1;
            }
        }
    }
}

internal static class OutputCleaner
{
    // no trailing white space, no more than two blank lines in a row, no blank lines at the start or end
    internal static void Clean(ref string result)
    {
        List<string> lines = TextUtil.SplitLines(result);
        StringBuilder cleaned = new StringBuilder(result.Length);
        int blank = 0;
        foreach (string line in lines)
        {
            string trimmed = line.TrimEnd();
            if (trimmed.Length == 0)
            {
                // Leading blank lines are dropped without being counted, because ++blank is not
                // reached while nothing has been written. A third blank line in a row is dropped,
                // so "a", "", "", "", "b" keeps two blank lines between "a" and "b".
                if (cleaned.Length == 0 || ++blank > 2)
                    continue;
            }
            else
                blank = 0;
            if (cleaned.Length > 0)
                cleaned.Append("\r\n");
            cleaned.Append(trimmed);
        }
        // Trailing blank lines were appended as empty entries, and TrimEnd removes them together
        // with their line breaks.
        result = cleaned.ToString().TrimEnd();
    }
}
