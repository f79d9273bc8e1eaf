using System.Collections.Generic;
using System.Linq;
using CPlusToPythonLogic;
using Xunit;

// The type registry, the scope tracker and the enum resolver share one state: one class, run in order.
[Collection("Declarations")]
public class UserTypeTests
{
    // registers a class the way the declaration converter does, through one of its members
    private static Copyright_LorriVik_g2556 AddType(string name, params string[] bases)
    {
        _g2520.Copyright_LorriVik_g2501._g2529("m_" + name, true, false, name, "int", false, false, false, TypeKind.ClassicUserDefinedType, false, "", "", 0, false);
        Copyright_LorriVik_g2556 type = _g2520.Copyright_LorriVik_g2501._g1742(name);
        if (bases.Length > 0)
            type.SetBaseTypes(bases.Select(text => new _g440(text)).ToList());
        return type;
    }

    [Fact]
    public void NestedTypeScopesGiveQualifiedNamesAndTypeParameters()
    {
        _g2500 scope = _g2500.Copyright_LorriVik_g2501;
        scope.Initialize(false);
        scope.PushContainer("geo");
        scope._g2507("Shape", null, _g185.Class, null, false, false);
        scope._g2507("Inner", new[] { "T" }, _g185.Struct, null, true, false);
        scope._g2507("Inner", null, _g185.Struct, null, false, false);
        Assert.Equal(("Shape.Inner", "Shape.Inner<T>", "geo.Shape.Inner", "Shape"), (scope.TypeFullName, scope.TypeFullNameWithTypeParameters, scope.QualifiedTypeName, scope.ContainingTypeFullName));
        Assert.True(scope.IsTypeParameter("T") && scope.CurrentTypeHasFirstFlag && scope.ContainsTypeParameterReference("List<T> items"));
        Assert.Equal(new[] { "geo.Shape" }, scope.ContainingTypeCandidates);
        _g2500 copy = scope._g164;
        scope.PopType();
        Assert.Equal(("Shape", _g185.Class, 1), (scope.TypeFullName, scope.CurrentTypeKind, scope.TypeDepth));
        Assert.Equal("geo.Shape.Inner", copy.QualifiedTypeName);
        scope.PopType();
        Assert.Equal(("geo", "geo", true), (scope.QualifiedTypeName, scope.PopContainer(), scope.IsOutsideType));
    }

    [Fact]
    public void ClassesInheritMethodsAndAbstractClassesCanBecomeInterfaces()
    {
        _g2500.Copyright_LorriVik_g2501.Initialize(false);
        var shape = AddType("Shape");
        shape.AddAbstractMethod("virtual double area(int scale) = 0;");
        shape.AddAbstractMethod("virtual void draw() = 0;");
        shape.MarkVirtualMethod(true);
        Assert.True(shape.CanBeInterface && shape.HasOnlyAbstractMethods);
        shape.AddMethod("name", "const char* name()", "public");

        var square = AddType("Square", "Shape");
        square.AddMethod("area", "double area(int scale)", "public");
        square.AddMethod("Square", "Square(const Square other)", "public");
        square.AddMethod("helper", "void helper(const char* text)", "private");
        square.InheritMethods(shape);
        Assert.True(square.HasCopyConstructor && square.HasConstructor && square.InheritsVirtualMethods);
        Assert.True(square.TryFindMethod("draw", "void draw()", out bool isAbstract, out _) && isAbstract);
        Assert.True(square.TryFindMethod("area", "double area(int s)", out isAbstract, out _) && !isAbstract);
        Assert.True(square.TryFindMethod("helper", "helper(const char* t)", out _, out bool isPrivate) && isPrivate);
        Assert.False(square.TryFindMethod("area", "double area(float s)", out _, out _));
        Assert.False(square.CanBeInterface);

        var pure = AddType("Drawable", "Shape");
        pure.AddAbstractMethod("virtual void paint() = 0;");
        Assert.False(pure.CanBeInterface);
        AddType("IPaint").AddAbstractMethod("virtual void paint() = 0;");
        pure.SetBaseTypes(new List<_g440> { new _g440("IPaint") });
        Assert.True(pure.CanBeInterface);
        var tint = AddType("Tint");
        _g2500.Copyright_LorriVik_g2501._g2507("Tint", null, _g185.Enum, null, false, false);
        tint.AddAbstractMethod("void f();");
        Assert.True(tint.CanBeInterface);
        UserTypeInfo.ExcludeCurrentTypeFromInterfaces(TypeKind.EnumType);
        Assert.False(tint.CanBeInterface);

        square.AddIndexer("double& operator[](int row)", 7);
        square.AddIndexer("double& operator[]()", 7);
        Assert.Equal((1, "double"), (square.Indexers[0].ParameterCount, square.Indexers[0].TypeName.Trim('&', ' ')));
        Assert.Single(square.Indexers);
    }

    [Theory]
    [InlineData("x = Red;", "", "", "x = Color.Red;")]
    [InlineData("x = Color::Red;", "", "", "x = Color.Red;")]
    [InlineData("x = Red;", "", "Color", "x = Red;")]
    [InlineData("y = Green + Red(1);", "", "", "y = Palette.Green + Red(1);")]
    [InlineData("x = gfx::Blue;", "", "", "x = gfx.Tone.Blue;")]
    public void EnumMembersAreQualifiedWithTheirEnum(string line, string currentNamespace, string currentType, string expected)
    {
        _g2500.Copyright_LorriVik_g2501.Initialize(false);
        PythonEnumResolver.Clear();
        PythonEnumResolver.AddEnumMember("Color", "Red", "");
        PythonEnumResolver.AddEnumMember("Color", "Red", "");
        PythonEnumResolver.AddEnumMember("Palette", "Green", "");
        PythonEnumResolver.AddEnumMember("Tone", "Blue", "gfx");
        PythonEnumResolver.QualifyEnumMembers(ref line, currentNamespace, currentType);
        Assert.Equal(expected, line);
    }
}
