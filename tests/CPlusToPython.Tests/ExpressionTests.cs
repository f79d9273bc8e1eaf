/*
 * Checks switch conversion, operator precedence, parentheses, ternary operands and typed value
 * conversion by calling CaseConverter, CaseCondition, ExpressionHelper and ArgumentValueConverter
 * directly, plus one full conversion of a switch. ConvertSwitch walks a switch body line by line,
 * sending label lines to the converter and simplifying the statements. Tests that change
 * SwitchToMatchCase restore it in finally.
 */
using CPlusToPythonLogic;
using System.Text;
using Xunit;

// Expressions, casts, ternaries and switch statements, through the conversion classes as the passes call them.
[Collection("Options")]
public class ExpressionTests
{
    // drives CaseConverter over one switch statement the way a pass does: label lines are converted
    // (or dropped on exit), 'break;' lines dropped, statements kept
    private static List<string> ConvertSwitch(bool matchCase, params string[] body)
    {
        // The current value is restored in finally, so other tests see it unchanged.
        bool saved = Options.Python.SwitchToMatchCase;
        Options.Python.SwitchToMatchCase = matchCase;
        try
        {
            var lines = new List<string> { "switch (pivot)", "{" };
            lines.AddRange(body);
            lines.Add("}");
            // The converter gets the switch line, all the lines, and the switch's index, 0.
            var converter = new CaseConverter(lines[0], lines, 0);
            // The match header is added only when the converter chose cases and the option is on.
            // Otherwise an empty line is added, and it is dropped at the end.
            var output = new List<string> { converter.UseCases && matchCase ? "match pivot:" : "" };
            // Starts at 2 and stops before the last line, skipping "switch", "{" and the closing
            // "}".
            for (int i = 2; i < lines.Count - 1; i++)
            {
                string code = lines[i];
                string trimmed = code.Trim();
                bool exit = false;
                if (trimmed.StartsWith("case "))
                    converter.Case_ProcessCaseLabel(ref code, lines, i, out exit);
                else if (trimmed == "default:")
                    converter.Case_ProcessDefaultLabel(ref code, lines, ref i, new StringBuilder(), out exit);
                else if (trimmed == "break;" || trimmed == "ignore")
                    continue;
                else
                    code = "    " + trimmed.TrimEnd(';');
                // exit, set by the label methods, drops the line. Labels come back trimmed, while
                // body lines keep their four spaces.
                if (!exit)
                    output.Add(code.StartsWith("    ") ? code : code.Trim());
            }
            // Removes empty lines, such as the header placeholder when if/elif is used.
            return output.Where(line => line.Length > 0).ToList();
        }
        finally
        {
            Options.Python.SwitchToMatchCase = saved;
        }
    }

    [Fact]
    public void SwitchBecomesMatchWithCombinedAndCatchAllCases()
    {
        // Labels 2 and 3 with one body become "case 2 | 3:", the empty case 4 gets pass, and
        // default becomes "case other:".
        var result = ConvertSwitch(true, "case 1:", "foo();", "break;", "case 2:", "case 3:", "bar();", "break;",
            "case 4:", "break;", "default:", "ack();", "break;");
        Assert.Equal(new[] { "match pivot:", "case 1:", "    foo()", "case 2 | 3:", "    bar()", "case 4:", "    pass", "case other:", "    ack()" }, result);
    }

    [Fact]
    public void SwitchWithOnlyADefaultBecomesACatchAllCase()
    {
        // case 1 has no body and falls into default, so only the catch-all case is left.
        Assert.Equal(new[] { "match pivot:", "case other:", "    ack()" }, ConvertSwitch(true, "case 1:", "default:", "ack();"));
    }

    [Fact]
    public void CaseLabelsAtTheSwitchIndentStandInsideTheMatch()
    {
        Options.Python.SwitchToMatchCase = true;
        try
        {
            // Labels written at the switch's own indent still end up one level inside the match.
            Assert.Contains("    match c:\r\n        case 1:\r\n            return 10\r\n        case other:\r\n            return 0",
                Converted.Python("int name(int c)\r\n{\r\n    switch (c)\r\n    {\r\n    case 1: return 10;\r\n    default: return 0;\r\n    }\r\n}"));
        }
        finally
        {
            Options.Python.SwitchToMatchCase = false;
        }
    }

    [Theory]
    // fall-through into default: the default runs when none of the other conditions held
    [InlineData(new[] { "case 1:", "foo();", "break;", "case 2:", "bar();", "break;", "case 4:", "foo();", "default:", "ack();", "break;" },
        new[] { "if pivot == 1:", "    foo()", "elif pivot == 2:", "    bar()", "elif pivot == 4:", "    foo()", "if pivot != 1 and pivot != 2:", "    ack()" })]
    // fall-through into the next case: its condition is combined with the one before
    [InlineData(new[] { "case 1:", "foo();", "case 2:", "bar();" },
        new[] { "if pivot == 1:", "    foo()", "if (pivot == 1) or (pivot == 2):", "    bar()" })]
    [InlineData(new[] { "case 1:", "foo();", "case 2:", "case 3:", "bar();", "break;" },
        new[] { "if pivot == 1:", "    foo()", "if (pivot == 1) or (pivot == 2) or (pivot == 3):", "    bar()" })]
    // every case falls into the default, so the default code runs always
    [InlineData(new[] { "case 1:", "foo();", "default:", "ack();" }, new[] { "if pivot == 1:", "    foo()", "    ack()" })]
    public void FallThroughNeedsIfAndElif(string[] body, string[] expected)
    {
        // with the match option on, a switch with fall-through still becomes if/elif
        Assert.Equal(expected, ConvertSwitch(true, body));
        // Both option values must give the same if/elif output.
        Assert.Equal(expected, ConvertSwitch(false, body));
    }

    [Theory]
    [InlineData("case 2:", new[] { "case 1:", "foo();", "break;", "case 2:" }, false)]
    [InlineData("case 2:", new[] { "case 1:", "foo();", "case 2:" }, true)]
    [InlineData("case x + 1:", new[] { "case 1:", "break;", "case x + 1:" }, true)]
    [InlineData("case Color::Red:", new[] { "{", "case Color::Red:" }, false)]
    public void CaseLabelThatMatchCannotExpressNeedsIf(string label, string[] lines, bool needsIf)
    {
        // The label is the last line. After a break, case 2 can be a match case. Reached by
        // fall-through from foo(), it needs an if. The computed label x + 1 needs one. A qualified
        // enum value right after "{" does not.
        Assert.Equal(needsIf, CaseCondition.NeedsIfStatement(label, lines.ToList(), lines.Length - 1));
    }

    [Theory]
    // the operand of an operator reaches as far as the operators that bind tighter
    [InlineData("x = a * b + c;", " + ", "a * b", "c")]
    [InlineData("x = a + b * c;", " + ", "a", "b * c")]
    [InlineData("x = (a + b) * c;", " * ", "(a + b)", "c")]
    [InlineData("x = a || b && c;", " || ", "a", "b && c")]
    [InlineData("x = a << 2 < b;", " < ", "a << 2", "b")]
    public void OperandsFollowOperatorPrecedence(string code, string operatorText, string left, string right)
    {
        // In "x = a * b + c;", " + " is found at 9, so operatorIndex is 10, the '+'. operatorEnd
        // is its last character: 10 here, and one more for two-character operators such as "||".
        int operatorIndex = code.IndexOf(operatorText) + 1;
        int operatorEnd = operatorIndex + operatorText.Trim().Length - 1;
        Assert.Equal(left, ExpressionHelper.GetLeftOperand(code, operatorIndex).Trim());
        // The operands carry the spaces around them, so they are trimmed before comparing.
        Assert.Equal(right, ExpressionHelper.GetRightOperand(code, operatorEnd, PrecedenceGroup.None).Trim());
    }

    [Theory]
    [InlineData("(a + b)", true, "a + b", false)]
    [InlineData("(a) + (b)", false, "(a) + (b)", true)]
    [InlineData("a + b", false, "a + b", true)]
    [InlineData("-x", false, "-x", true)]
    [InlineData("foo(x)", false, "foo(x)", false)]
    [InlineData("arr[i]", false, "arr[i]", false)]
    public void ParenthesesAroundAnExpression(string code, bool enclosed, string withoutParentheses, bool needsParentheses)
    {
        // "(a) + (b)" starts and ends with parentheses but is not enclosed by one pair. Calls and
        // indexing do not count as compound.
        Assert.Equal(enclosed, ExpressionHelper.IsEnclosedInParentheses(code));
        Assert.Equal(withoutParentheses, ExpressionHelper.RemoveEnclosingParentheses(code));
        Assert.Equal(needsParentheses, ExpressionHelper.IsCompoundExpression(code));
    }

    [Fact]
    public void TernaryOperandsAreFound()
    {
        Assert.True(ExpressionHelper.TryGetConditionalOperands("a > b ? a : b", out int trueIndex, out string trueBranch, out int falseIndex, out string falseBranch));
        // In "a > b ? a : b", the true branch starts at 8 and the false branch at 12.
        Assert.Equal((8, "a", 12, "b"), (trueIndex, trueBranch, falseIndex, falseBranch));
        Assert.False(ExpressionHelper.TryGetConditionalOperands("a > b", out _, out _, out _, out _));
    }

    [Theory]
    // each branch of a ternary is converted like a value of the declared type
    [InlineData("int", "", "flag ? 1.5 : 2", false, true, "flag ? int(1.5) : 2")]
    [InlineData("int", "", "2.5", false, true, "int(2.5)")]
    [InlineData("int", "", "2.5", true, false, "2.5")]
    [InlineData("char", "", "300UL", true, true, "char(300UL)")]
    [InlineData("bool", "", "1", false, true, "true")]
    [InlineData("bool", "", "count", false, false, "count")]
    [InlineData("std::optional", "<int>", "std::nullopt", false, true, "null")]
    public void ValuesAndTernaryBranchesGetTheDeclaredType(string typeName, string templateArguments, string value, bool inExpression, bool changed, string expected)
    {
        var valueType = new ArgumentValueConverter(typeName, templateArguments, "", false);
        // Returns whether the value changed. For example, 2.5 for int is wrapped in int() on its
        // own but left alone in an expression, and 1 for bool becomes true.
        Assert.Equal(changed, valueType.ConvertValue(ref value, inExpression));
        Assert.Equal(expected, value);
    }
}
