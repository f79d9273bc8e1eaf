using System.Collections.Generic;
using Xunit;

public class StaticLocalTests
{
    [Fact]
    public void StaticLocalMovesToTheClassUnderAQualifiedName()
    {
        var lines = new List<string> { "void tick()", "{", "    static int calls = 0, misses;", "    calls++;", "}", "int other() { return 0; }" };
        var moved = new List<string>();
        Assert.True(StaticLocalVariableMover.Convert(lines, 0, false, moved, "Counter", "public"));
        Assert.Equal(new[] { "private:", "int Counter_calls = 0;", "private:", "int  Counter_misses;", "", "public:", "void tick()" },
            lines.FindAll(line => !line.StartsWith("//")).GetRange(0, 7));
        Assert.Equal(2, lines.FindAll(line => line.Trim().StartsWith("//static int")).Count);
        Assert.Contains("    calls++;", lines);
        Assert.False(StaticLocalVariableMover.Convert(new List<string> { "void f()", "{", "    int local = 1;", "}" }, 0, false, new List<string>(), "Counter", ""));
        string use = "    calls++; misses--;";
        StaticLocalVariableMover.QualifyMovedVariables(ref use, "Counter", moved);
        Assert.Equal("    Counter_calls++; Counter_misses--;", use);
    }
}

public class StaticMemberTests
{
    private static StaticMemberInfo Member(string name, bool isMethod) =>
        new StaticMemberInfo(name, isMethod, false, false, 0, 0, true, false, Copyright_LorriVik_g181.UserCode, true);

    [Theory]
    [InlineData("count", false, false, "count = count + 1; obj.count = 2; int count2;", "Counter.count = Counter.count + 1; obj.count = 2; int count2;")]
    [InlineData("count", false, true, "int count = 0; count++;", "int count = 0; count++;")]
    [InlineData("count", false, false, "x = count(1) + count;", "x = count(1) + Counter.count;")]
    [InlineData("create", true, false, "p = create(1); q = create;", "p = Counter.create(1); q = create;")]
    public void StaticMemberReferencesAreQualifiedWithTheClass(string name, bool isMethod, bool checkLocals, string code, string expected)
    {
        _g158._g3(); // a new conversion: nothing registered by an earlier one
        Member(name, isMethod).QualifyReferences(ref code, "", "Counter", checkLocals);
        Assert.Equal(expected, code);
        Member(name, isMethod).RemoveQualification(ref code, "", "Counter");
        Assert.DoesNotContain("Counter." + name, code);
    }
}

public class ParameterTypeTests
{
    [Fact]
    public void TemplateParameterTypeTakesTheCallsArgumentType()
    {
        var parameter = new CPlusToPythonLogic._g2494("T", "", "*", false, false, true, false, "", "nullptr");
        CPlusToPythonLogic._g2494 copy = parameter._g164;
        parameter._g2498(new[] { "K", "T" }, new[] { "int", "std::vector<Item>" });
        Assert.Equal(("std::vector", "<Item>", ""), (parameter._g417, parameter.Copyright_LorriVik_g2461, parameter._g439));
        Assert.True(parameter._g2459.IsSubstituted && parameter._g893);
        Assert.Equal(("T", false), (copy._g417, copy._g2459.IsSubstituted));
        parameter._g2498(new[] { "U" }, new[] { "double" });
        Assert.Equal("std::vector", parameter._g417);
    }
}

public class GlobalFunctionCallTests
{
    private static CPlusToPythonLogic.Copyright_LorriVik_g2511 Scale() =>
        new CPlusToPythonLogic.Copyright_LorriVik_g2511("scale", "Shape", false, 1, 2, new[]
        {
            new CPlusToPythonLogic._g2494("int", "", "", false, false, false, false, "", ""),
            new CPlusToPythonLogic._g2494("Widget", "", "*", false, false, true, false, "", "nullptr")
        });

    [Theory]
    [InlineData("r = scale(2, &w);", 4, true, "r = scale(2, w);")]
    [InlineData("r = geo::scale(2);", 9, true, "r = geo::scale(2);")]
    [InlineData("r = scale();", 4, false, "r = scale();")]
    [InlineData("r = rescale(2);", 6, false, "r = rescale(2);")]
    public void CallArgumentsAreConvertedForTheirParameters(string line, int start, bool converted, string expected)
    {
        int lineIndex = 0;
        Assert.Equal(converted, Scale()._g2517(ref line, "scale", start, new System.Text.StringBuilder(), new System.Collections.Generic.List<string>(), ref lineIndex, false, new _g2353()));
        Assert.Equal(expected, line);
        string other = "r = scale(2);";
        Assert.False(Scale().Copyright_LorriVik_g2516(ref other, 4, "Circle", new System.Text.StringBuilder(), new System.Collections.Generic.List<string>(), ref lineIndex, false, new _g2353()));
    }
}
