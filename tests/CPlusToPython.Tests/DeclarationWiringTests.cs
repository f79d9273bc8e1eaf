using Xunit;

// The declaration scans and registries as a file conversion reaches them.
[Collection("Passes")]
public class DeclarationWiringTests
{
    public DeclarationWiringTests() => _g2200._g2215 = "    ";

    private static string ConvertFile(string code)
    {
        _g158._g3();
        var converter = new CppToPythonConverter(code, false, "main.cpp", false);
        converter.Convert();
        return converter.ConvertedCode;
    }

    [Fact]
    public void UserFunctionHidesLibraryFunctionOfSameName()
    {
        string python = ConvertFile("int atoi(const char* s)\r\n{\r\n    return 7;\r\n}\r\n\r\nint main()\r\n{\r\n    int v = atoi(\"12\");\r\n    return v;\r\n}\r\n");
        Assert.Contains("    v = atoi(\"12\")", python);
        Assert.DoesNotContain("int(\"12\")", python);
        ConvertFile("class Shape\r\n{\r\n};\r\n");
        Assert.True(DictionariesAndSets.AllClassNames.ContainsKey("Shape"));
    }

    [Fact]
    public void EnumBecomesEnumClassAndMembersAreQualified()
    {
        string python = ConvertFile("enum Color\r\n{\r\n    Red,\r\n    Green = 5,\r\n    Blue\r\n};\r\n\r\nint Pick(int v)\r\n{\r\n    Color c = Green;\r\n    return c == Red ? 1 : 0;\r\n}\r\n");
        Assert.Contains("class Color(Enum):\r\n    Red = 0\r\n    Green = 5\r\n    Blue = 6", python);
        Assert.Contains("    c = Color.Green", python);
        Assert.Contains("1 if c == Color.Red else 0", python);
        Assert.Contains("from enum import Enum", python);
        python = ConvertFile("typedef enum { Small, Large } Size;\r\nenum Flags\r\n{\r\n    Read = 1,   // r\r\n    Write = 2\r\n};\r\n\r\nint F()\r\n{\r\n    Size s = Large;\r\n    return Read | Write;\r\n}\r\n");
        Assert.Contains("class Size(Enum):\r\n    Small = 0\r\n    Large = 1", python);
        Assert.Contains("    Read = 1 # r\r\n    Write = 2", python);
        Assert.Contains("    s = Size.Large\r\n    return Flags.Read | Flags.Write", python);
        python = ConvertFile("enum Color { Red, Green };\r\nstruct Pixel { int Red; };\r\n\r\nint F(Pixel px)\r\n{\r\n    return px.Red + Green;\r\n}\r\n");
        Assert.Contains("class Pixel:\r\n    Red = 0", python);
        Assert.Contains("return px.Red + Color.Green", python);
    }

    [Fact]
    public void MultipleVariableDeclarationDeclaresEachName()
    {
        string python = ConvertFile("class Shape\r\n{\r\npublic:\r\n    int width, height;\r\n    int Area()\r\n    {\r\n        int a = 1, *b;\r\n        return width * height;\r\n    }\r\n};\r\n");
        Assert.Contains("    width = 0\r\n    height = 0", python);
        Assert.Contains("        a = 1\r\n        b = None", python);
        Assert.Contains("return self.width * self.height", python);
    }

    [Fact]
    public void TypeHintsOptionAnnotatesDeclarations()
    {
        Options.Python.IncludeTypeHints = true;
        try
        {
            string python = ConvertFile("class Widget\r\n{\r\n};\r\n\r\nvoid Run()\r\n{\r\n    int a = 1, b[3];\r\n    double d;\r\n    Widget* w;\r\n    std::vector<int> items;\r\n}\r\n");
            Assert.Contains("    a: int = 1\r\n    b: Optional[List[int]] = [0 for _ in range(3)]", python);
            Assert.Contains("    d: float = 0.0", python);
            Assert.Contains("    w: Optional[Widget] = None\r\n    items: List[int] = []", python);
            Assert.Contains("from typing import List, Optional", python);
            python = ConvertFile("class Counter\r\n{\r\npublic:\r\n    static int count, limit;\r\n    int value;\r\n    void Add()\r\n    {\r\n        static int calls = 0;\r\n    }\r\n};\r\n");
            Assert.Contains("    count: ClassVar[int] = 0\r\n    limit: ClassVar[int] = 0\r\n    value: int = 0", python);
            Assert.Contains("    Add_calls: ClassVar[int] = 0", python);
            Assert.Contains("from typing import ClassVar", python);
        }
        finally { Options.Python.IncludeTypeHints = false; }
    }

    [Fact]
    public void EnumInClassIsQualifiedThroughTheScopeTracker()
    {
        string python = ConvertFile("class Shape\r\n{\r\npublic:\r\n    enum Kind { Round, Square };\r\n    Kind k = Round;\r\n    int Get() { return k == Square ? 1 : 0; }\r\n};\r\n\r\nint Use()\r\n{\r\n    return Shape::Round;\r\n}\r\n");
        Assert.Contains("    class Kind(Enum):\r\n        Round = 0\r\n        Square = 1\r\n    k = Kind.Round", python);
        Assert.Contains("return 1 if self.k == Kind.Square else 0", python);
        Assert.Contains("return Shape.Kind.Round", python);
    }

    [Fact]
    public void NestedClassEndsWithTheOuterClassAccessAndMembers()
    {
        string python = ConvertFile("class Outer\r\n{\r\n    class Inner\r\n    {\r\n    public:\r\n        Inner(int x) {}\r\n    };\r\n    int count;\r\n    void Call()\r\n    {\r\n        Inner u(1), w(2);\r\n        count = 1;\r\n    }\r\n};\r\n");
        Assert.Contains("    def _Call(self):\r\n        u = Inner(1)\r\n        w = Inner(2)\r\n        self.count = 1", python);
    }

    [Fact]
    public void StaticFieldIsReachedThroughItsClass()
    {
        string python = ConvertFile("class Counter\r\n{\r\npublic:\r\n    static int count;\r\n    int value;\r\n    void Add()\r\n    {\r\n        count++;\r\n        value = count + 1;\r\n        if (value > 1)\r\n            value = 0;\r\n        else if (count > 2)\r\n            value = 1;\r\n    }\r\n};\r\n");
        Assert.Contains("        Counter.count += 1\r\n        self.value = Counter.count + 1", python);
        Assert.Contains("        elif Counter.count > 2:", python);
    }

    [Fact]
    public void StaticLocalOfMethodMovesBeforeTheMethod()
    {
        string python = ConvertFile("class Shape\r\n{\r\npublic:\r\n    int Area()\r\n    {\r\n        static int calls = 0;\r\n        calls++;\r\n        return calls;\r\n    }\r\n    void Other() {}\r\n};\r\n");
        Assert.Contains("class Shape:\r\n    Area_calls = 0\r\n", python);
        Assert.Contains("has been moved just prior to the method:", python);
        Assert.Contains("        Shape.Area_calls += 1\r\n        return Shape.Area_calls\r\n    def Other(self):", python);
    }

    [Fact]
    public void OutOfClassDefinitionsMoveIntoTheirClass()
    {
        string python = ConvertFile("class Shape\r\n{\r\npublic:\r\n    Shape(int w, int h);\r\n    ~Shape();\r\n    static int Twice(int n);\r\n    int Area() const;\r\nprivate:\r\n    int width;\r\n    int height;\r\n};\r\nShape::Shape(int w, int h) : width(w), height(h)\r\n{\r\n}\r\nShape::~Shape()\r\n{\r\n}\r\nint Shape::Twice(int n) { return n * 2; }\r\nint Shape::Area() const\r\n{\r\n    return width * height;\r\n}\r\n");
        Assert.Contains("class Shape:\r\n    def __init__(self, w, h):\r\n        self.width = w\r\n        self.height = h\r\n    def close(self):", python);
        Assert.Contains("    @staticmethod\r\n    def Twice(n):\r\n        return n * 2\r\n    def Area(self):\r\n        return self.width * self.height", python);
        Assert.DoesNotContain("Shape.", python);
        Assert.DoesNotContain("could not be found", python);
    }
}
