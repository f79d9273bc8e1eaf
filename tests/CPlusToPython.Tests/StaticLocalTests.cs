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
    [InlineData("count", false, false, "return count; n::count;", "return Counter.count; n::count;")]
    public void StaticMemberReferencesAreQualifiedWithTheClass(string name, bool isMethod, bool checkLocals, string code, string expected)
    {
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
