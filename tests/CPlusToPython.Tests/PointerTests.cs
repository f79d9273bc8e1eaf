using Xunit;

// Pointers, references, copies and lambdas as the main pass converts them (PointerConversion, CSharpToPythonReferenceParameters,
// LambdaHeaderHelper through PointerStatements and LambdaStatements).
[Collection("Passes")]
public class PointerTests
{
    /// <summary>
    /// The expected fragments are indented with four spaces. IndentText is static, so each test
    /// sets it before converting.
    /// </summary>
    public PointerTests() => OutputFormatting.IndentText = "    ";

    /// <summary>
    /// The declarations go before main, and the body goes inside main ahead of a return 0, with
    /// CRLF line ends. The result is turned back to LF so fragments can be written with \n. For
    /// example, the body "    int y = 2;" becomes "int main()\r\n{\r\n    int y = 2;\r\n    return
    /// 0;\r\n}\r\n" after the declarations.
    /// </summary>
    private static string Convert(string declarations, string body) =>
        Converted.Python(declarations + "\r\nint main()\r\n{\r\n" + body.Replace("\n", "\r\n") + "\r\n    return 0;\r\n}\r\n").Replace("\r\n", "\n");

    /// <summary>
    /// Each row gives declarations, a body for main and one or more expected fragments. Several
    /// fragments hold a converter note together with the line written under it, so they also pin
    /// where the note goes.
    /// </summary>
    [Theory]
    // a pointer to a value is a RefObject; one that is indexed or allocated as an array is a list
    [InlineData("", "    int y = 2;\n    int* q = &y;\n    *q = *q + 1;", "# C++ TO PYTHON CONVERTER TASK: Python does not have an equivalent to pointers to value types:\n    q = RefObject(y)\n    q.arg_value = q.arg_value + 1\n")]
    [InlineData("", "    int* m = (int*)malloc(n * sizeof(int));\n    *m = 3;\n    int k = *(m + 1);\n    m++;", "    m = [0 for _ in range(n)]\n    m[0] = 3\n    k = m[1]\n# C++ TO PYTHON CONVERTER TASK: Pointer arithmetic on arrays is not converted:\n")]
    [InlineData("void fill(int* a, int n)\n{\n    *a = n;\n    a[1] = n;\n}", "    fill(arr, 2);", "def fill(a, n):\n    a[0] = n\n    a[1] = n\n")]
    [InlineData("void walk(int* a, int* b)\n{\n    int s = *(a + 1);\n    b[1] = s;\n    b++;\n    *b = s;\n}", "    int* d;\n    d = new int[3];\n    *d = 4;", "    s = a[1]\n", "    b[0] = s\n", "    d[0] = 4\n")]
    // a variable passed to a pointer or reference to a value goes in a RefObject and gets its value back; a reference is passed on
    [InlineData("void set(int* out)\n{\n    *out = 5;\n}", "    int y = 0;\n    set(&y);", "    out.arg_value = 5\n", "    temp_ref_y = RefObject(y)\n    set(temp_ref_y)\n    y = temp_ref_y.arg_value\n")]
    [InlineData("void inc(int& x)\n{\n    x++;\n}\nvoid twice(int& x, int* p)\n{\n    inc(x);\n    inc(*p);\n    int* q = &x;\n}", "", "def twice(x, p):\n    inc(x)\n    inc(p)\n    q = x\n")]
    // objects: copies, static members through an object, delete
    [InlineData("struct Vec\n{\n    Vec(const Vec& other)\n    {\n    }\n};", "    Vec a;\n    Vec b = a;", "    b = Vec(a)\n")]
    [InlineData("struct Vec\n{\n};", "    Vec a;\n    Vec b;\n    b = a;", "copy assignment (rather than a reference assignment) - this should be verified and a 'copy_from' method should be created:\n    b.copy_from(a)\n")]
    [InlineData("class Counter\n{\npublic:\n    static int total;\n    static int Next()\n    {\n        return 1;\n    }\n};", "    Counter c;\n    c.total = c.Next();", "    Counter.total = Counter.Next()\n")]
    [InlineData("class Res\n{\npublic:\n    ~Res()\n    {\n    }\n};", "    Res* r = new Res();\n    delete r;\n    int* p = new int;\n    delete p;", "    r.close()\n    p = RefObject(int())\n    p = None\n")]
    // lambdas: an expression body is a Python lambda, a body of statements a local function; captures by value are reported
    [InlineData("", "    auto g = [&](int x) -> int { return x * n; };\n    std::sort(v.begin(), v.end(), [](int a, int b)\n    {\n        return a < b;\n    });", "    g = lambda x : x * n\n    std.sort(v.begin(), v.end(), lambda a, b : a < b)\n")]
    [InlineData("", "    auto k = [n](int x)\n    {\n        int y = x + n;\n        return y;\n    };", "# C++ TO PYTHON CONVERTER TASK: Only lambdas having all locals passed by reference can be converted to Python:\n    def k(x):\n        y = x + n\n        return y\n")]
    [InlineData("void inc(int& x)\n{\n    x++;\n}", "    int total = 0;\n    int n = 0;\n    auto add = [&](int e)\n    {\n        total += e;\n        inc(n);\n    };", "    def add(e):\n        nonlocal total, n\n        total += e\n        temp_ref_n = RefObject(n)\n")]
    [InlineData("", "    run([&]()\n    {\n        a();\n        b();\n    });", "    def lambda_1():\n        a()\n        b()\n    run(lambda_1)\n")]
    [InlineData("", "    auto t = []<typename T>(T x) constexpr { return x; };\n    auto s = [&, args...]() { return f(args...); };", "# C++ TO PYTHON CONVERTER WARNING: The 'constexpr' keyword was removed from the following lambda:\n    t = lambda x : x\n# C++ TO PYTHON CONVERTER TASK: Lambdas which capture parameter packs cannot be converted to Python:\n")]
    public void PointersReferencesObjectsAndLambdasBecomePython(string declarations, string body, params string[] expected)
    {
        string python = Convert(declarations, body);
        // A fragment only has to occur somewhere in the output. Their order and any other text are
        // not checked.
        foreach (string fragment in expected)
            Assert.Contains(fragment, python);
    }
}
