using System.Collections.Generic;
using System.Linq;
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

    private static ClassDeclaration NewClass(TypeCategory category) =>
        new ClassDeclaration("Vec", "geo::Vec", DeclarationKind.Class, category, new List<BaseClassInfo>(), new List<string>());

    [Fact]
    public void ClassKeepsItsFieldsConstructorsAndOverloadedOperators()
    {
        ClassDeclaration declaration = NewClass(TypeCategory.Object);
        declaration.AddInstanceField("self.x = 0");
        declaration.AddConstructor();
        declaration.AddConstructor();
        declaration.AddOperator("Vec operator + (const Vec& other) const", out bool dereference);
        Assert.False(dereference);
        declaration.AddOperator("Vec& operator =(const Vec& other)", out _);
        declaration.AddOperator("bool operator!() const", out _);
        declaration.AddOperator("double& operator*()", out bool indirection);
        declaration.AddOperator("explicit operator bool() const", out _);
        Assert.True(indirection);
        Assert.Equal(2, declaration.ConstructorCount);
        Assert.True(declaration.HasAddOperator && declaration.HasAssignmentOperator && declaration.HasLogicalNotOperator);
        Assert.Equal(new[] { OperatorKind.OpAdd, OperatorKind.OpLogicalNot, OperatorKind.OpIndirection, OperatorKind.OpExplicitCast },
            declaration.Operators.Select(o => o.Kind));
        Assert.Equal("bool", declaration.Operators[3].ConversionType);

        var lines = new List<string> { "class Vec:", "    def __init__(self):" };
        int index = 0;
        declaration.InsertInstanceFields(lines, ref index, "    ");
        Assert.Equal(new[] { "class Vec:", "    // instance fields found by C++ to Python Converter:", "    self.x = 0", "", "    def __init__(self):" }, lines);
    }

    [Theory]
    [InlineData("int (*Handler)(const char* text, int count) const", true, true, "text, count")]
    [InlineData("void (*Visit)(Node*, int[], ...)", false, false, "p1, p2, ...")]
    [InlineData("void (*Run)()", false, false, "")]
    public void FunctionPointerTypeRecordsItsParameterNames(string declaration, bool returns, bool isConst, string names)
    {
        ClassDeclaration pointerType = NewClass(TypeCategory.FunctionPointerType);
        pointerType.SetFunctionPointerSignature(declaration, returns);
        pointerType.GetFunctionPointerSignature(out bool hasReturn, out bool hasConst, out string parameters);
        Assert.Equal((returns, isConst, names), (hasReturn, hasConst, parameters));
        NewClass(TypeCategory.Object).GetFunctionPointerSignature(out _, out _, out string none);
        Assert.Equal("", none);
    }
}
