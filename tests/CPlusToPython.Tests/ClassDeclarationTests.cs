using System.Collections.Generic;
using System.Linq;
using Xunit;

public class ClassDeclarationTests
{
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
