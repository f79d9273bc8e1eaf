/*
 * Calls ExpressionParser directly: declaration detection with its type and name, expression versus
 * parameter, else-if splitting, finding the expression before a position, and splitting a variable
 * type.
 */
using Xunit;

public class ExpressionParserTests
{
    [Theory]
    [InlineData("auto it = m.find(k);", true, "auto", "it")]
    [InlineData("const std::map<int, Foo*>& table{}", true, "const std::map<int, Foo*>&", "table")]
    [InlineData("x == 5", false, "", "")]
    [InlineData("return value", false, "", "")]
    [InlineData("a.b = c", false, "", "")]
    public void DeclarationIsToldFromAStatement(string text, bool expected, string type, string name)
    {
        // The tuples check the result, type and name in one assert. A non-declaration leaves the
        // type and name empty.
        Assert.Equal((expected, type, name), (ExpressionParser.IsDeclaration(text, out string t, out string n), t, n));
    }

    [Theory]
    [InlineData("x + 1", true)]
    [InlineData("p->next", true)]
    [InlineData("const Foo& other", false)]
    [InlineData("...", false)]
    public void ArgumentIsAnExpressionOrAParameter(string text, bool expected) => Assert.Equal(expected, ExpressionParser.IsExpression(text));

    [Fact]
    public void ElseIfWithInitializerIsSplitSoTheInitializerCanPrecedeTheIf()
    {
        var lines = new System.Collections.Generic.List<string> { "if (a) x();", "else if (b)", "{", "    y();", "}", "z();" };
        // Index 1 is the else-if line. The else gets a block of its own, and the if with the
        // original block is indented one level inside it.
        ExpressionParser.SplitElseIf(lines, 1, "");
        Assert.Equal(new[] { "if (a) x();", "else", "{", "    if (b)", "    {", "        y();", "    }", "}", "z();" }, lines);
        // Index 17 is the '.' of ".size()". The space before it is skipped and obj.items[i] is
        // returned whole.
        Assert.Equal("obj.items[i]", ExpressionParser.GetPrecedingExpression("n = obj.items[i] .size()", 17, ExpressionOptions.None));
        // const is dropped, and the rest splits into the outer type, the template argument and the
        // array suffix.
        ExpressionParser.GetVariableType("const std::vector<int> values[3]", out string type, out string arguments, out string suffix);
        Assert.Equal(("std::vector", "int", "[3]"), (type, arguments, suffix));
    }
}
