using System.Collections.Generic;
using Xunit;

[Collection("Passes")]
public class LambdaTests
{
    [Theory]
    [InlineData("auto f = [](int x) { return x; };", 9)]
    [InlineData("std::sort(v.begin(), v.end(), [&](int a, int b) { return a < b; });", 30)]
    [InlineData("auto g = [=] -> int { return n; };", 9)]
    [InlineData("int a[3] = {1, 2, 3};", -1)]
    [InlineData("x = y[2];", -1)]
    public void LambdaCaptureListIsFound(string line, int expected)
    {
        Assert.Equal(expected, LambdaHeaderHelper.FindBracketThatIsPartOfLambda(line, 0, null, 0, out bool memberInitializer));
        Assert.False(memberInitializer);
    }

    [Fact]
    public void LambdaBodyOnTheNextLineIsFound()
    {
        var lines = new List<string> { "auto f = [&]", "", "{", "};" };
        Assert.Equal(9, LambdaHeaderHelper.FindBracketThatIsPartOfLambda(lines[0], 0, lines, 0, out _));
    }

    [Theory]
    [InlineData("[&]() {}", "")]
    [InlineData("[&a, &b]() {}", "")]
    [InlineData("[&a, b]() {}", "Only lambdas having all locals passed by reference")]
    [InlineData("[&, args...]() {}", "parameter packs")]
    public void CapturesByValueAreReported(string line, string warning)
    {
        _g1255.ClearPending();
        LambdaHeaderHelper.VerifyLambdaCaptureOnlyPassByChoiceOrRef(line, 0);
        var notes = new System.Text.StringBuilder();
        _g1255.Flush(notes, "#");
        if (warning.Length == 0)
            Assert.DoesNotContain("lambdas", notes.ToString(), System.StringComparison.OrdinalIgnoreCase);
        else
            Assert.Contains(warning, notes.ToString());
    }

    [Theory]
    [InlineData("returnType", "[](int x) -> int", "[](int x)")]
    [InlineData("template", "[]<typename T>(T x)", "[](T x)")]
    [InlineData("parameters", "[](int x) { }", "[] { }")]
    [InlineData("noArguments", "[] -> int { return 1; }", "[]{ return 1; }")]
    [InlineData("constexpr", "[](int x) constexpr", "[](int x)")]
    public void LambdaHeaderPartsPythonCannotExpressAreRemoved(string part, string line, string expected)
    {
        int position = 0;
        switch (part)
        {
            case "returnType": LambdaHeaderHelper.RemoveLambdaReturnType(ref line, 0); break;
            case "template": LambdaHeaderHelper.RemoveLambdaTemplate(ref line, 0); break;
            case "parameters": LambdaHeaderHelper.RemoveLambdaParameterList(ref line, 2); break;
            case "noArguments": Assert.True(LambdaHeaderHelper.ConvertLambdaWithNoArgumentsOrReturnType(ref line, 1)); break;
            case "constexpr": LambdaHeaderHelper.CheckForAndRemoveConstexprLambda(ref line, ref position); break;
        }
        Assert.Equal(expected, line);
    }
}
