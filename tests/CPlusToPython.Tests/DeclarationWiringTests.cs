using Xunit;

// The declaration scans and registries as a file conversion reaches them.
[Collection("Passes")]
public class DeclarationWiringTests
{
    /// <summary>
    /// Expected fragments are written with four-space indents. Each test gets a fresh instance, so
    /// this runs before every test.
    /// </summary>
    public DeclarationWiringTests() => OutputFormatting.IndentText = "    ";

    private static string ConvertFile(string code) => Converted.Python(code, "main.cpp");

    // the Python of a snippet written with '\n' line ends contains each fragment
    private static void SnippetContains(string source, string[] fragments)
    {
        // The snippet is given CR LF line ends and the output is brought back to '\n', so
        // fragments are written as the snippet is.
        string python = Converted.Python(source.Replace("\n", "\r\n")).Replace("\r\n", "\n");
        foreach (string fragment in fragments)
            Assert.Contains(fragment, python);
    }

    [Fact]
    public void UserFunctionHidesLibraryFunctionOfSameName()
    {
        string python = ConvertFile("int atoi(const char* s)\r\n{\r\n    return 7;\r\n}\r\n\r\nint main()\r\n{\r\n    int v = atoi(\"12\");\r\n    return v;\r\n}\r\n");
        Assert.Contains("    v = atoi(\"12\")", python);
        // The file's own atoi is called as written, not turned into the int() the library function
        // would become.
        Assert.DoesNotContain("int(\"12\")", python);
        // The class registry is read after the conversion returns, so the names it holds outlast
        // that conversion.
        ConvertFile("class Shape\r\n{\r\n};\r\n");
        Assert.True(DictionariesAndSets.AllClassNames.ContainsKey("Shape"));
    }

    [Fact]
    public void EnumBecomesEnumClassAndMembersAreQualified()
    {
        string python = ConvertFile("enum Color\r\n{\r\n    Red,\r\n    Green = 5,\r\n    Blue\r\n};\r\n\r\nint Pick(int v)\r\n{\r\n    Color c = Green;\r\n    return c == Red ? 1 : 0;\r\n}\r\n");
        // Blue follows Green = 5 with no value of its own, so it takes 6, while Red, first, takes
        // 0.
        Assert.Contains("class Color(Enum):\r\n    Red = 0\r\n    Green = 5\r\n    Blue = 6", python);
        Assert.Contains("    c = Color.Green", python);
        // The local c of enum type takes the qualified member, and the ternary takes Python's 'a
        // if c else b' order.
        Assert.Contains("1 if c == Color.Red else 0", python);
        // Using Enum adds its import to the output.
        Assert.Contains("from enum import Enum", python);
        python = ConvertFile("typedef enum { Small, Large } Size;\r\nenum Flags\r\n{\r\n    Read = 1,   // r\r\n    Write = 2\r\n};\r\n\r\nint F()\r\n{\r\n    Size s = Large;\r\n    return Read | Write;\r\n}\r\n");
        // The anonymous enum takes its typedef alias Size as its name and counts from 0.
        Assert.Contains("class Size(Enum):\r\n    Small = 0\r\n    Large = 1", python);
        // The member's '// r' becomes '# r', and the comma and the three spaces before it shrink
        // to one space.
        Assert.Contains("    Read = 1 # r\r\n    Write = 2", python);
        Assert.Contains("    s = Size.Large\r\n    return Flags.Read | Flags.Write", python);
        python = ConvertFile("enum Color { Red, Green };\r\nstruct Pixel { int Red; };\r\n\r\nint F(Pixel px)\r\n{\r\n    return px.Red + Green;\r\n}\r\n");
        Assert.Contains("class Pixel:\r\n\r\n    def __init__(self):\r\n        # instance fields found by C++ to Python Converter:\r\n        self.Red = 0", python);
        // Red as a member of Pixel stays a field, while the bare Green still gets its enum's name.
        Assert.Contains("return px.Red + Color.Green", python);
    }

    [Fact]
    public void EnumMembersAreQualifiedThroughTheirNamespaceButNotCalls()
    {
        string python = ConvertFile("namespace gfx\r\n{\r\n    enum Tone { Blue, Red };\r\n}\r\nint Red(int v) { return v; }\r\nint F()\r\n{\r\n    int x = gfx::Blue;\r\n    return Red(1);\r\n}\r\n");
        // gfx::Blue gains its enum's name inside the namespace. Red followed by '(' is a call to
        // the function and stays bare.
        Assert.Contains("    x = gfx.Tone.Blue\r\n    return Red(1)", python);
    }

    [Fact]
    public void MultipleVariableDeclarationDeclaresEachName()
    {
        string python = ConvertFile("class Shape\r\n{\r\npublic:\r\n    int width, height;\r\n    int Area()\r\n    {\r\n        int a = 1, *b;\r\n        volatile const int c = a;\r\n        return width * height;\r\n    }\r\n};\r\n");
        Assert.Contains("        self.width = 0\r\n        self.height = 0", python);
        // The pointer b with no initializer becomes None, and 'volatile const' leaves no trace on
        // c.
        Assert.Contains("        a = 1\r\n        b = None", python);
        Assert.Contains("\r\n        c = a\r\n", python);
        Assert.Contains("return self.width * self.height", python);
    }

    [Fact]
    public void TypeHintsOptionAnnotatesDeclarations()
    {
        // The option is shared, so finally turns it off again whatever the asserts do.
        Options.Python.IncludeTypeHints = true;
        try
        {
            string python = ConvertFile("class Widget\r\n{\r\n};\r\n\r\nvoid Run()\r\n{\r\n    int a = 1, b[3];\r\n    double d;\r\n    Widget* w;\r\n    std::vector<int> items;\r\n}\r\n");
            // b, an array of 3, is hinted as an optional list and filled with three zeros.
            Assert.Contains("    a: int = 1\r\n    b: Optional[List[int]] = [0 for _ in range(3)]", python);
            // An uninitialized double starts at 0.0.
            Assert.Contains("    d: float = 0.0", python);
            // A pointer to a class is hinted as Optional of that class, and an unset vector starts
            // as an empty list.
            Assert.Contains("    w: Optional[Widget] = None\r\n    items: List[int] = []", python);
            // Both hint names used come in one import line.
            Assert.Contains("from typing import List, Optional", python);
            python = ConvertFile("class Counter\r\n{\r\npublic:\r\n    static int count, limit;\r\n    int value;\r\n    void Add()\r\n    {\r\n        static int calls = 0;\r\n    }\r\n    const std::string& Name() { return name; }\r\n};\r\n");
            // The instance field is hinted inside __init__ through self.
            Assert.Contains("        self.value: int = 0", python);
            // Static fields declared together become two ClassVar entries at class level, each 0.
            Assert.Contains("    count: ClassVar[int] = 0\r\n    limit: ClassVar[int] = 0", python);
            // The static local calls of Add becomes the class variable Add_calls, made of the
            // method name, '_' and the local name.
            Assert.Contains("    Add_calls: ClassVar[int] = 0", python);
            // A void method gets no return hint, and a const string reference returns str.
            Assert.Contains("    def Add(self):", python);
            Assert.Contains("    def Name(self) -> str:", python);
            Assert.Contains("from typing import ClassVar", python);
            // a template's type parameter is no name where Python evaluates a method's hints
            Assert.Contains("def first(a):", ConvertFile("template <typename T>\r\nT first(T a)\r\n{\r\n    return a;\r\n}\r\n"));
        }
        finally { Options.Python.IncludeTypeHints = false; }
    }

    [Fact]
    public void EnumInClassIsQualifiedThroughTheScopeTracker()
    {
        string python = ConvertFile("class Shape\r\n{\r\npublic:\r\n    enum Kind { Round, Square };\r\n    Kind k = Round;\r\n    int Get() { return k == Square ? 1 : 0; }\r\n};\r\n\r\nint Use()\r\n{\r\n    return Shape::Round;\r\n}\r\n");
        // Inside the class the enum is named by Kind alone, while from a function outside,
        // Shape::Round becomes Shape.Kind.Round.
        Assert.Contains("        self.k = Kind.Round\r\n\r\n    class Kind(Enum):\r\n        Round = 0\r\n        Square = 1", python);
        // Inside a method the field is reached through self and the enum member through Kind.
        Assert.Contains("return 1 if self.k == Kind.Square else 0", python);
        Assert.Contains("return Shape.Kind.Round", python);
    }

    [Fact]
    public void NestedClassEndsWithTheOuterClassAccessAndMembers()
    {
        string python = ConvertFile("class Outer\r\n{\r\n    class Inner\r\n    {\r\n    public:\r\n        Inner(int x) {}\r\n    };\r\n    int count;\r\n    void Call()\r\n    {\r\n        Inner u(1), w(2);\r\n        count = 1;\r\n    }\r\n};\r\n");
        // Members of Outer have no access label, so they are private and take '_'. 'Inner u(1),
        // w(2)' gives one construction per name.
        Assert.Contains("    def _Call(self):\r\n        u = Inner(1)\r\n        w = Inner(2)\r\n        self._count = 1", python);
    }

    [Fact]
    public void MethodWithQualifiedOrReferenceReturnTypeBecomesDef()
    {
        string python = ConvertFile("class A\r\n{\r\npublic:\r\n    std::string name() const { return name_; }\r\n    const std::string& ref() const { return name_; }\r\nprivate:\r\n    std::string name_;\r\n};\r\n");
        // name_ is private, so it gains a leading '_' and becomes _name_.
        Assert.Contains("    def name(self):\r\n        return self._name_\r\n    def ref(self):\r\n        return self._name_", python);
    }

    [Fact]
    public void StaticFieldIsReachedThroughItsClass()
    {
        string python = ConvertFile("class Counter\r\n{\r\npublic:\r\n    static int count;\r\n    int value;\r\n    void Add()\r\n    {\r\n        count++;\r\n        value = count + 1;\r\n        if (value > 1)\r\n            value = 0;\r\n        else if (count > 2)\r\n            value = 1;\r\n    }\r\n};\r\n");
        // count is static, so both its increment and its reads go through Counter, in an else-if
        // branch too.
        Assert.Contains("        Counter.count += 1\r\n        self.value = Counter.count + 1", python);
        Assert.Contains("        elif Counter.count > 2:", python);
    }

    [Fact]
    public void StaticLocalOfMethodMovesBeforeTheMethod()
    {
        string python = ConvertFile("class Shape\r\n{\r\npublic:\r\n    int Area()\r\n    {\r\n        static int calls = 0;\r\n        calls++;\r\n        return calls;\r\n    }\r\n    void Other() {}\r\n};\r\n");
        // The static local is hoisted to the class as Area_calls, before the method, and its uses
        // go through Shape.
        Assert.Contains("class Shape:\r\n    Area_calls = 0\r\n", python);
        Assert.Contains("has been moved just prior to the method:", python);
        Assert.Contains("        Shape.Area_calls += 1\r\n        return Shape.Area_calls\r\n    def Other(self):", python);
    }

    [Fact]
    public void OutOfClassDefinitionsMoveIntoTheirClass()
    {
        string python = ConvertFile("class Shape\r\n{\r\npublic:\r\n    Shape(int w, int h);\r\n    ~Shape();\r\n    static int Twice(int n);\r\n    int Area() const;\r\nprivate:\r\n    int width;\r\n    int height;\r\n};\r\nShape::Shape(int w, int h) : width(w), height(h)\r\n{\r\n}\r\nShape::~Shape()\r\n{\r\n}\r\nint Shape::Twice(int n) { return n * 2; }\r\nint Shape::Area() const\r\n{\r\n    return width * height;\r\n}\r\n");
        // The constructor defined outside the class sets the default fields first, then the member
        // initializers, and the destructor becomes close.
        Assert.Contains("        self._width = 0\r\n        self._height = 0\r\n\r\n        self._width = w\r\n        self._height = h\r\n    def close(self):", python);
        // Twice is static, so it takes no self and gets @staticmethod, and the const of Area is
        // dropped.
        Assert.Contains("    @staticmethod\r\n    def Twice(n):\r\n        return n * 2\r\n    def Area(self):\r\n        return self._width * self._height", python);
        // No 'Shape::' qualifier of the outside definitions is left once they sit inside the
        // class.
        Assert.DoesNotContain("Shape.", python);
        Assert.DoesNotContain("could not be found", python);
    }

    // declarations that Python does without: a prototype of a function that the code defines is dropped (an unnamed reference
    // parameter too); friends and methods declared '= default' or '= delete' stay as comments under their note
    [Theory]
    [InlineData("int add(int a, int b);\nvoid swap2(int&, int&);\nint main() { int x = 1, y = 2; swap2(x, y); return add(x, y); }\nint add(int a, int b) { return a + b; }\nvoid swap2(int& a, int& b) { int t = a; a = b; b = t; }\n",
        "def main():\n")]
    [InlineData("class A\n{\n    friend class B;\n};\n", "class A:\n# C++ TO PYTHON CONVERTER TASK: Python has no concept of a 'friend' class:\n    #friend class B\n    pass")]
    [InlineData("class A\n{\n    friend void show(const A&);\n};\n", "class A:\n# C++ TO PYTHON CONVERTER TASK: Python has no concept of a 'friend' function:\n    #friend void show(const A&)\n    pass")]
    [InlineData("class A\n{\npublic:\n    A() = default;\n    A(const A&) = delete;\n};\n",
        "class A:\n# C++ TO PYTHON CONVERTER TASK: There is no Python equivalent to '= default':\n    #A() = default\n# C++ TO PYTHON CONVERTER TASK: There is no Python equivalent to '= delete':\n    #A(const A&) = delete\n    pass")]
    public void DeclarationsThatPythonDoesWithout(string source, string expected)
    {
        // The output must begin with the expected text. In the first case both prototypes are
        // gone, so def main comes first.
        Assert.StartsWith(expected, Converted.Python(source.Replace("\n", "\r\n")).Replace("\r\n", "\n"));
    }

    // classes: the scan registers them and their members (UserMemberRegistry, ClassDeclaration); the main pass writes the
    // instance fields and reaches the members with their Python names
    [Theory]
    // no constructor: an __init__ of its own
    [InlineData("struct P\n{\n    int x[2], y = 1;\n    static int n;\n};\n",
        "class P:\n\n    def __init__(self):\n        # instance fields found by C++ to Python Converter:\n        self.x = [0 for _ in range(2)]\n        self.y = 1\n\n    n = 0")]
    // one constructor: the fields come first in it, then its member initializers (of a class type: a construction)
    [InlineData("class Q\n{\n    Foo f;\n    Q(int a) : f(a, 2)\n    {\n    }\n};\n",
        "    def __init__(self, a):\n        # instance fields found by C++ to Python Converter:\n        self._f = Foo()\n\n        self._f = Foo(a, 2)")]
    // several constructors: _initialize_instance_fields, called by each, and the task comment
    [InlineData("class R\n{\n    int v;\n    R() {}\n    R(int a) : v(a) {}\n};\n",
        "    def _initialize_instance_fields(self):\n        # instance fields found by C++ to Python Converter:\n        self._v = 0\n\n# C++ TO PYTHON CONVERTER TASK: There is no Python equivalent to multiple constructors:\n# ORIGINAL LINE: R()\n    def __init__(self):\n        self._initialize_instance_fields()\n\n")]
    // member initializers on lines of their own join the constructor's header; a delegating constructor calls __init__
    [InlineData("class T\n{\n    int a;\npublic:\n    T(int v)\n        : a(v)\n    {\n    }\n    T() : T(0) {}\n};\n",
        "# ORIGINAL LINE: T(int v) : a(v)\n    def __init__(self, v):\n        self._initialize_instance_fields()\n\n        self._a = v\n" +
        "# C++ TO PYTHON CONVERTER TASK: There is no Python equivalent to multiple constructors:\n# ORIGINAL LINE: T() : T(0)\n    def __init__(self):\n        self._initialize_instance_fields()\n\n        self.__init__(0)")]
    // brace initializers of a field and of a member initializer
    [InlineData("struct F\n{\n    int n{3};\n    int x;\n    F(int a) : x{a}\n    {\n    }\n};\n",
        "        self.n = 3\n        self.x = 0\n\n        self.x = a")]
    public void InstanceFieldsAreSetInInit(string source, string expected)
    {
        Assert.Contains(expected, ConvertFile(source.Replace("\n", "\r\n")).Replace("\r\n", "\n"));
    }

    [Theory]
    // private members take a leading '_'; a parameter or local of the member's name hides it, but not this->
    [InlineData("class A\n{\n    int v;\n    void f(int v)\n    {\n        this->v = v;\n        g();\n    }\n    void g()\n    {\n        int v = 1;\n        v++;\n    }\n};\n",
        "        self._v = v\n        self._g()", "        v = 1\n        v += 1")]
    // static fields and methods are reached through their class; so are instance fields in a static method
    [InlineData("class B\n{\npublic:\n    static int n;\n    int w;\n    static int make() { return n; }\n    int get() { return make() + w; }\n};\n",
        "        return B.n", "        return B.make() + self.w")]
    // members inherited from a class of the file are reached the same way
    [InlineData("class Base\n{\nprotected:\n    int count;\npublic:\n    static int make() { return 1; }\n};\nclass D : public Base\n{\n    void g() { count = make(); }\n};\n",
        "        self.count = Base.make()")]
    // a base class's instance member named through its class is reached through super() (a field through self)
    [InlineData("class B\n{\nprotected:\n    int count;\npublic:\n    static int make() { return 1; }\n    virtual int draw() { return 1; }\n};\nclass D : public B\n{\n    int draw() override { return B::draw() + B::count + B::make(); }\n};\n",
        "        return super().draw() + self.count + B.make()")]
    // the uses of a class's indexer (operator[]) call its get and set
    [InlineData("class Row\n{\npublic:\n    int c[4];\n    int& operator[](int i)\n    {\n        return c[i];\n    }\n};\nclass T\n{\n    Row first;\n    void Fill(Row& r)\n    {\n        first[1] = r[2];\n    }\n};\n",
        "    def set(self, i, value):\n        self.c[i] = value", "        self._first.set(1, r.get(2))")]
    // a call's arguments are converted for the parameters (the address of an object passed to a pointer is the object)
    [InlineData("class W\n{\n};\nclass Box\n{\npublic:\n    Box(W* p, int n = 1) {}\n    void put(W* p, bool b) {}\n    void run(W w)\n    {\n        put(&w, 1);\n        Box* x = new Box(&w);\n    }\n};\n",
        "        self.put(w, True)", "        x = Box(w)")]
    // a name given in Naming Conventions replaces the name of a field, a method or function, a global variable
    [InlineData("int total = 0;\nint add(int n) { return n; }\nclass C\n{\npublic:\n    int depth;\n    static int made;\n    int get() { return depth + add(total) + made; }\n};\n",
        "grand_total = 0\ndef add_numbers(n):", "        self.depth_ = 0", "    made_ = 0", "        return self.depth_ + add_numbers(grand_total) + C.made_")]
    // members reached through another object of the class (a parameter, a pointer, a local, in a member initializer) take their
    // Python names; the member written alone on such a line keeps its self
    [InlineData("class P\n{\n    int x;\n    int twice() { return x; }\npublic:\n    P(const P& o) : x(o.x) {}\n    bool same(const P& o) { return x == o.twice(); }\n    void copy(P* p)\n    {\n        x = p->x;\n        P q;\n        q.x = 1;\n    }\n};\n",
        "        self._x = o._x", "        return self._x == o._twice()", "        self._x = p._x\n        q = P()\n        q._x = 1")]
    // a static member through its class or a pointer, a member through a field that points to the class
    [InlineData("class S\n{\n    static int make() { return 1; }\n    S* next;\n    int v;\npublic:\n    int get(S* p) { return S::make() + p->make() + this->next->v; }\n};\n",
        "        return S._make() + S._make() + self._next._v")]
    // members of another class of the file, or inherited, reached through objects and pointers, in a function too
    [InlineData("class C\n{\npublic:\n    int depth;\n};\nclass E : public C\n{\npublic:\n    int sum(C& c, C* p, E& e) { return c.depth + p->depth + e.depth; }\n};\nint f(C& c) { return c.depth; }\n",
        "        return c.depth_ + p.depth_ + e.depth_", "    return c.depth_")]
    public void MembersAreReachedWithTheirPythonNames(string source, params string[] fragments)
    {
        (Options.Renamer.FieldNames["depth"], Options.Renamer.FieldNames["made"], Options.Renamer.MethodNames["add"], Options.Renamer.GlobalVariableNames["total"]) =
            ("depth_", "made_", "add_numbers", "grand_total");
        // The renames set above are shared options, and finally removes each one so later tests
        // convert with their own names.
        try
        {
            string python = ConvertFile(source.Replace("\n", "\r\n")).Replace("\r\n", "\n");
            foreach (string fragment in fragments)
                Assert.Contains(fragment, python);
        }
        finally
        {
            Options.Renamer.FieldNames.Remove("depth");
            Options.Renamer.FieldNames.Remove("made");
            Options.Renamer.MethodNames.Remove("add");
            Options.Renamer.GlobalVariableNames.Remove("total");
        }
    }

    // the brace initializers that the cleanup pass marks: a declaration's makes the value as the type makes it (a container's
    // braces are its elements, empty braces give the type's default value), a value's constructs as 'Foo(1, 2)' does
    [Theory]
    [InlineData("int t{};", "    t = 0")]
    [InlineData("int u{5};", "    u = 5")]
    [InlineData("std::vector<int> v{1, 2, 3};", "    v = [1, 2, 3]")]
    [InlineData("Foo f{1, 2};", "    f = Foo(1, 2)")]
    [InlineData("Foo h = Foo{1, 2};", "    h = Foo(1, 2)")]
    public void BraceInitializersMakeTheirValues(string statement, string expected)
    {
        // Foo has a two-int constructor, so Foo{1, 2} has a class to construct. Each statement
        // sits in the body of g.
        string python = Converted.Python("struct Foo\r\n{\r\n    Foo(int a, int b) {}\r\n};\r\nvoid g()\r\n{\r\n    " + statement + "\r\n}\r\n");
        // A line end after both sides makes the expected value end a line, so 'u = 5' does not
        // match 'u = 50'.
        Assert.Contains(expected + "\r\n", python + "\r\n");
    }

    // the members of a field of a string or container convert as those of a local of its type (the member registry knows the
    // field's type, a map field is a dict); an object of a class of the file calls its own methods; a method whose one-line body a comment follows ends there
    [Theory]
    [InlineData("class S\n{\n    std::vector<int> items;\npublic:\n    int top() { return items.back(); } // the last\n    bool none() { return items.empty(); }\n};\n",
        "        return self._items[len(self._items) - 1]\n", "    def none(self):\n        return len(self._items) == 0")]
    [InlineData("class N\n{\n    std::string name;\npublic:\n    std::string rest() { return name.substr(1); }\n};\n", "        return self._name[1:]")]
    [InlineData("class B\n{\npublic:\n    bool empty() { return true; }\n    int size() { return 1; }\n    int length() { return 2; }\n};\nint f()\n{\n    B b;\n    return b.empty() ? b.size() : b.length();\n}\n",
        "    return b.size() if b.empty() else b.length()")]
    [InlineData("class M\n{\n    std::map<std::string, int> counts;\n};\n", "        self._counts = {}")]
    public void MembersOfFieldsConvertAsTheirTypesDo(string source, params string[] fragments) => SnippetContains(source, fragments);

    // a class template, a function template and their uses become a plain class and function
    [Fact]
    public void TemplatesBecomePlainClassesAndFunctions()
    {
        string python = Converted.Python("template <typename T>\nclass Box\n{\npublic:\n    Box(T v) : value(v) {}\n    T get() const { return value; }\nprivate:\n    T value;\n};\ntemplate <typename T>\nT maxOf(T a, T b) { return a > b ? a : b; }\nint main()\n{\n    Box<int> b(maxOf<int>(1, 2));\n    return b.get();\n}\n".Replace("\n", "\r\n")).Replace("\r\n", "\n");
        Assert.DoesNotContain("template", python);
        // A field of type T has no default of its own, so it starts as None before the constructor
        // sets it.
        Assert.Contains("class Box:\n    def __init__(self, v):\n        # instance fields found by C++ to Python Converter:\n        self._value = None\n\n        self._value = v", python);
        Assert.Contains("def maxOf(a, b):", python);
        // Box<int> and maxOf<int> lose their type arguments.
        Assert.Contains("    b = Box(maxOf(1, 2))", python);
    }

    // the type parameters of a function or method template are known in its body only; a value of a type parameter's type
    // made from none is None, from one value that value; a template parameter Python has no equivalent of gets a note
    [Theory]
    [InlineData("template <typename T>\nT f(T a)\n{\n    T r;\n    T s(a);\n    T t = T();\n    return r;\n}\n", "    r = None\n    s = a\n    t = None")]
    [InlineData("class C\n{\n    template <typename U>\n    U f(U u) { U r; return r; }\n    void g() { U x; }\n};\n", "        r = None", "        x = U()")]
    [InlineData("template <typename T = int>\nT f() { return 1; }\n", "# C++ TO PYTHON CONVERTER TASK: C++ template specifiers containing defaults cannot be converted:\ndef f():")]
    [InlineData("template <typename T>\nclass M : public T\n{\n};\n", "# C++ TO PYTHON CONVERTER TASK: A Python class cannot inherit from a type parameter:\nclass M:")]
    // a member of a class template defined outside it is moved into the class, whose type parameters it has
    [InlineData("template <typename T>\nclass S\n{\npublic:\n    T get();\n};\ntemplate <typename T>\nT S<T>::get()\n{\n    T r;\n    return r;\n}\n", "    def get(self):\n        r = None")]
    public void TypeParametersAreKnownInTheirTemplate(string source, params string[] fragments) => SnippetContains(source, fragments);
}
