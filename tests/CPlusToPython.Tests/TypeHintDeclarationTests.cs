using System.Collections.Generic;
using Xunit;

[Collection("Declarations")]
public class TypeHintDeclarationTests
{
    [Theory]
    [InlineData("    int count = 5;", "    count = 5", ": int")]
    [InlineData("    std::vector<int> items;", "    items = []", ": List[int]")]
    [InlineData("    Widget* w = new Widget(1);", "    w = new Widget(1)", ": Optional[Widget]")]
    [InlineData("    double values[3] = {1.0, 2.0, 3.0};", "    values = [1.0, 2.0, 3.0]", ": Optional[List[float]]")]
    [InlineData("    const std::string& name = other;", "    name = other", ": str")]
    [InlineData("    Point p;", "    p = Point()", ": Optional[Point]")]
    public void LocalDeclarationBecomesAnAssignmentWithItsTypeHint(string line, string expected, string expectedHint)
    {
        bool saved = Options.includeTypeHints;
        Options.includeTypeHints = true;
        int position = 0;
        _g2579._g2580(ref line, new List<string> { line }, 0, ref position, true, new _g2353(), out string name, out string hint);
        Options.includeTypeHints = saved;
        Assert.Equal((expected, expected.Trim().Split(' ')[0], expectedHint), (line, name, hint));
    }

    [Theory]
    [InlineData("    static int total = 0;", "    total = 0", ": ClassVar[int]", true)]
    [InlineData("    int count = 0;", "    count = 0", ": int", false)]
    public void ClassMemberDeclarationGetsClassVarWhenStatic(string line, string expected, string expectedHint, bool isStatic)
    {
        bool saved = Options.includeTypeHints;
        Options.includeTypeHints = true;
        int position = 0;
        _g2579.Copyright_CalnoTia_Solutions_g2581(ref line, new List<string> { line }, 0, ref position, "Stats", "", out string name, "public", true, new _g2353(),
            out string remainder, out bool isStaticMember, out bool skipped, out string hint);
        Options.includeTypeHints = saved;
        Assert.Equal((expected, expectedHint, isStatic, false), (line, hint, isStaticMember, skipped));
    }
}
