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
        bool saved = Options.Python.SwitchToMatchCase;
        Options.Python.SwitchToMatchCase = matchCase;
        try
        {
            var lines = new List<string> { "switch (pivot)", "{" };
            lines.AddRange(body);
            lines.Add("}");
            var converter = new CaseConverter(lines[0], lines, 0);
            var output = new List<string> { converter.UseCases && matchCase ? "match pivot:" : "" };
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
                if (!exit)
                    output.Add(code.StartsWith("    ") ? code : code.Trim());
            }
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
        var result = ConvertSwitch(true, "case 1:", "foo();", "break;", "case 2:", "case 3:", "bar();", "break;",
            "case 4:", "break;", "default:", "ack();", "break;");
        Assert.Equal(new[] { "match pivot:", "case 1:", "    foo()", "case 2 | 3:", "    bar()", "case 4:", "    pass", "case other:", "    ack()" }, result);
    }

    [Fact]
    public void SwitchWithOnlyADefaultBecomesACatchAllCase()
    {
        Assert.Equal(new[] { "match pivot:", "case other:", "    ack()" }, ConvertSwitch(true, "case 1:", "default:", "ack();"));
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
        Assert.Equal(expected, ConvertSwitch(false, body));
    }

    [Theory]
    [InlineData("case 2:", new[] { "case 1:", "foo();", "break;", "case 2:" }, false)]
    [InlineData("case 2:", new[] { "case 1:", "foo();", "case 2:" }, true)]
    [InlineData("case x + 1:", new[] { "case 1:", "break;", "case x + 1:" }, true)]
    [InlineData("case Color::Red:", new[] { "{", "case Color::Red:" }, false)]
    public void CaseLabelThatMatchCannotExpressNeedsIf(string label, string[] lines, bool needsIf)
    {
        Assert.Equal(needsIf, CaseCondition.NeedsIfStatement(label, lines.ToList(), lines.Length - 1));
    }
}
