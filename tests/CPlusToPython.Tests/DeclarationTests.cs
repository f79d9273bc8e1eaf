using System.Collections.Generic;
using Xunit;

public class DeclarationTests
{
    [Fact]
    public void StdFunctionTypedefBecomesFunctionPointerTypedef()
    {
        string line = "  typedef std::function<void(int, const char*)> Callback;";
        Assert.True(CPlusFriendBase.CPlusConvertStdFunctionTypedef(ref line));
        Assert.Equal("  typedef void(*Callback)(int, const char*);", line);
        string plain = "typedef int Number;";
        Assert.False(CPlusFriendBase.CPlusConvertStdFunctionTypedef(ref plain));
    }

    [Fact]
    public void TypedefOfAnonymousStructTakesTheAliasAsItsName()
    {
        var lines = new List<string> { "typedef struct {", "    int x;", "}", "Point; // alias" };
        string line = lines[0];
        CPlusFriendBase.CPlus_MoveTypedefName(ref line, lines, 1, "struct");
        Assert.Equal("struct Point {", line);
        Assert.Equal("};", lines[2]);
        Assert.Equal("ignore", lines[3]);
    }

    [Theory]
    [InlineData("friend void swap(A& a, A& b);", true)]
    [InlineData("int values[4];", false)]
    [InlineData("typedef decltype(f()) R;", false)]
    public void FriendFunctionImplementationIsACallDeclaration(string line, bool expected)
    {
        Assert.Equal(expected, CPlusFriendBase.CPlusIsFriendFunctionImplementation(line));
    }
}
