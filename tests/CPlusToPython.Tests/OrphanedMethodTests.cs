using System.Collections.Generic;
using CPlusToPythonLogic;
using Xunit;

[Collection("Declarations")]
public class OrphanedMethodTests
{
    private static bool Store(string definition, string pending, List<string> lines)
    {
        string code = pending;
        bool stored = OrphanedMethodImplementations.StoreOrphanedMethodImplementation(ref definition, ref code, lines, 0);
        Assert.Equal(pending.Substring(0, pending.IndexOf(OrphanedMethodImplementations.OrphanedMethodImplementation)), code);
        return stored;
    }

    [Fact]
    public void ImplementationFoundBeforeItsDeclarationIsMovedIntoTheClass()
    {
        OrphanedMethodImplementations.ClearMethodImplementations();
        var source = new List<string> { "void Shape.draw() {", "    paint();", "}", "int y;" };
        Assert.True(Store("void Shape.draw() {", "x = 1 " + OrphanedMethodImplementations.OrphanedMethodImplementation + "draw:geo", source));
        Assert.Equal(new[] { "void Shape.draw() {", "int y;" }, source);
        Assert.Equal(new[] { "geo.Shape" }, OrphanedMethodImplementations.ContainersWithMethodImplementations);

        var output = new List<string> { "class Shape:" };
        int offset = 0;
        string line = "    # " + OrphanedMethodImplementations.MethodImplementationNotFound + "geo.Shape-draw";
        Assert.True(OrphanedMethodImplementations.InsertMethodImplementation(ref line, output, ref offset, out bool notFound));
        Assert.False(notFound);
        Assert.Equal(new[] { "class Shape:", "    void draw() {", "        paint();", "    }" }, output);
        Assert.Equal(3, offset);
        Assert.False(OrphanedMethodImplementations.ContainsMethodImplementations);
    }

    [Fact]
    public void DestructorImplementationBecomesClose()
    {
        OrphanedMethodImplementations.ClearMethodImplementations();
        var source = new List<string> { "Shape.~Shape()", "{", "    release();", "}" };
        Assert.True(Store("Shape.~Shape()", OrphanedMethodImplementations.OrphanedMethodImplementation + "~Shape", source));
        var output = new List<string>();
        int offset = -1;
        string line = "# " + OrphanedMethodImplementations.MethodImplementationNotFound + "Shape-~Shape";
        Assert.True(OrphanedMethodImplementations.InsertMethodImplementation(ref line, output, ref offset, out _));
        Assert.Equal(new[] { "    public void close()", "    {", "        release();", "    }" }, output);
    }

    [Fact]
    public void MarkerWithoutStoredImplementationIsReportedAndKeepsItsComment()
    {
        OrphanedMethodImplementations.ClearMethodImplementations();
        string line = "run()  # " + OrphanedMethodImplementations.MethodImplementationNotFound + "Shape-area # keep";
        int offset = 0;
        Assert.False(OrphanedMethodImplementations.InsertMethodImplementation(ref line, new List<string>(), ref offset, out bool notFound));
        Assert.True(notFound);
        Assert.Equal("run()  #  # keep", line);
        string plain = "area = 1";
        Assert.False(OrphanedMethodImplementations.InsertMethodImplementation(ref plain, new List<string>(), ref offset, out notFound));
        Assert.False(notFound);
        string declaration = "int Shape.area() const";
        string pending = OrphanedMethodImplementations.OrphanedMethodImplementation + "perimeter";
        Assert.False(OrphanedMethodImplementations.StoreOrphanedMethodImplementation(ref declaration, ref pending, new List<string>(), 0));
    }

    [Theory]
    [InlineData("StandardMethodHeader", "int Shape.area() {", true)]
    [InlineData("ConstructorMethodHeader", "Shape.Shape(int w)", false)]
    [InlineData("StandardMethodHeader", "if (x) {", false)]
    [InlineData("None", "int Shape.area() {", false)]
    public void SearchStopsPastTheFirstOpenBrace(string header, string definition, bool past)
    {
        Assert.Equal(past, OrphanedMethodImplementations.PastFirstOpenBrace(System.Enum.Parse<MethodHeaderType>(header), definition));
    }

    [Fact]
    public void ImplementationsLeftOverAreAppendedWithAWarning()
    {
        OrphanedMethodImplementations.ClearMethodImplementations();
        var source = new List<string> { "int Shape.area() { return 0; }" };
        Assert.True(Store("int Shape.area() { return 0; }", OrphanedMethodImplementations.OrphanedMethodImplementation + "area", source));
        string output = "class Shape:";
        OrphanedMethodImplementations.AppendMethodImplementations(ref output, "Shape", "  ");
        Assert.Equal("class Shape:\r\n# C++ TO PYTHON CONVERTER WARNING: The original C++ declaration of the following method implementation was not found:" +
            "\r\n      int area() { return 0; }", output);
    }
}
