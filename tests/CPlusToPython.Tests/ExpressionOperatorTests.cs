using CPlusToPythonLogic;
using Xunit;

// Operator precedence, parentheses, casts and ternaries, through the expression classes as the passes call them.
public class ExpressionOperatorTests
{
    [Theory]
    // the operand of an operator reaches as far as the operators that bind tighter
    [InlineData("x = a * b + c;", " + ", "a * b", "c")]
    [InlineData("x = a + b * c;", " + ", "a", "b * c")]
    [InlineData("x = (a + b) * c;", " * ", "(a + b)", "c")]
    [InlineData("x = a || b && c;", " || ", "a", "b && c")]
    [InlineData("x = a << 2 < b;", " < ", "a << 2", "b")]
    public void OperandsFollowOperatorPrecedence(string code, string operatorText, string left, string right)
    {
        int operatorIndex = code.IndexOf(operatorText) + 1;
        int operatorEnd = operatorIndex + operatorText.Trim().Length - 1;
        Assert.Equal(left, Copyright_LorriVik_g1816._g1879(code, operatorIndex).Trim());
        Assert.Equal(right, Copyright_LorriVik_g1816._g1880(code, operatorEnd, _g1814.None).Trim());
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
        Assert.Equal(enclosed, Copyright_LorriVik_g1816._g1889(code));
        Assert.Equal(withoutParentheses, Copyright_LorriVik_g1816._g1890(code));
        Assert.Equal(needsParentheses, Copyright_LorriVik_g1816.Copyright_LorriVik_g1891(code));
    }

    [Theory]
    [InlineData("static", "x = static_cast<int>(y);", "x = (int)y;")]
    [InlineData("static", "x = static_cast<int>(a + b);", "x = (int)(a + b);")]
    [InlineData("static", "p = static_cast<Foo*>(&bar);", "p = (Foo)bar;")]
    [InlineData("static", "q = (Foo*) bar;", "q = (Foo) bar;")]
    [InlineData("static", "s = (char*) buffer;", "s = (string) buffer;")]
    [InlineData("function", "x = int(y);", "x = (int)y;")]
    [InlineData("function", "x = int(a + b);", "x = (int)(a + b);")]
    [InlineData("function", "s = String(\"abc\");", "s = \"abc\";")]
    [InlineData("dynamic", "if (dynamic_cast<Derived*>(b) is not None)", "if (isinstance(b, Derived))")]
    [InlineData("dynamic", "if (dynamic_cast<Derived*>(b) is None)", "if (not isinstance(b, Derived))")]
    public void CastsBecomeTargetCasts(string kind, string line, string expected)
    {
        if (kind == "static")
            CastConversion.ConvertStaticCasts(ref line);
        else if (kind == "function")
            CastConversion.ConvertFunctionStyleCasts(ref line);
        else
            CastConversion.ConvertDynamicCasts(ref line);
        Assert.Equal(expected, line);
    }

    [Fact]
    public void TernaryOperandsAreFound()
    {
        Assert.True(Copyright_LorriVik_g1816._g1853("a > b ? a : b", out int trueIndex, out string trueBranch, out int falseIndex, out string falseBranch));
        Assert.Equal((8, "a", 12, "b"), (trueIndex, trueBranch, falseIndex, falseBranch));
        Assert.False(Copyright_LorriVik_g1816._g1853("a > b", out _, out _, out _, out _));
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
        var valueType = new _g2483(typeName, templateArguments, "", false);
        Assert.Equal(changed, valueType._g2489(ref value, inExpression));
        Assert.Equal(expected, value);
    }
}
