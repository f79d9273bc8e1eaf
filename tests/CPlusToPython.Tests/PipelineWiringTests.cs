/*
 * Converts small C++ programs and checks the Python text they produce for library calls, printf
 * and stream output, null and boolean constants, container members, array allocation and dynamic
 * casts. ConvertFile wraps each body in a main function after an iostream include and a using
 * namespace std line. It also clears the static FileContext.UsesStdNamespace flag afterwards, so
 * one conversion's using directive does not shape the next. The Passes collection makes xUnit run
 * these tests one at a time with the other classes in that collection that share this static
 * state.
 */
using Xunit;

// The standard library, stream and pointer conversions as the passes reach them in a file conversion.
[Collection("Passes")]
public class PipelineWiringTests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so every test starts with a four-space indent,
    /// which all the expected fragments assume.
    /// </summary>
    public PipelineWiringTests() => OutputFormatting.IndentText = "    ";

    /// <summary>
    /// Declarations go after the using line and before main, so classes such as Base and Derived
    /// are declared when the body converts; all lines are joined with \r\n, as the expected
    /// fragments are.
    /// </summary>
    private static string ConvertFile(string body, string declarations = "")
    {
        // The finally clears the shared flag even when the conversion throws, so a failing test
        // still leaves the next conversion starting without the std namespace flag.
        try { return Converted.Python("#include <iostream>\r\nusing namespace std;\r\n" + declarations + "\r\nint main()\r\n{\r\n" + body + "\r\n    return 0;\r\n}\r\n", "main.cpp"); }
        finally { FileContext.UsesStdNamespace = false; }
    }

    [Fact]
    public void LibraryCallsBecomePythonCalls()
    {
        // printf's %d becomes a {0:d} placeholder, and the print gets end = "" so no newline is
        // added; std::pow and std::fmod lose their std prefix and become math calls, which is why
        // import math must appear.
        string python = ConvertFile("    int x = 2;\r\n    printf(\"%d items\\n\", x);\r\n    string s = to_string(x);\r\n    double r = std::pow(2.0, 3);\r\n    double m = std::fmod(r, 2.0);");
        Assert.Contains("    print(\"{0:d} items\\n\".format(x), end = \"\")", python);
        Assert.Contains("    s = str(x)", python);
        Assert.Contains("    r = math.pow(2.0, 3)\r\n    m = math.fmod(r, 2.0)", python);
        Assert.Contains("import math", python);
    }

    [Fact]
    public void InputRandomCStringAndPairCallsConvertAndUsingDirectivesGo()
    {
        string python = ConvertFile("    srand(time(NULL));\r\n    string name;\r\n    getline(cin, name);\r\n    int n = strlen(\"abc\");\r\n    auto p = make_pair(1, n);");
        // time(NULL) becomes int(time.time()) inside random.seed, and random is imported before
        // time.
        Assert.Contains("    random.seed(int(time.time()))\r\n", python);
        Assert.Contains("    name = input()\r\n    n = len(\"abc\")\r\n    p = (1, n)", python);
        Assert.Contains("import random\r\nimport time", python);
        // No part of the output may contain 'using', so the using namespace std line is dropped
        // entirely.
        Assert.DoesNotContain("using", python);
    }

    [Fact]
    public void NullPointerConstantsAndBooleanMacrosBecomePythonValues()
    {
        string python = ConvertFile("    int* p = nullptr;\r\n    int* q = NULL;\r\n    bool b = TRUE;\r\n    if (nullptr == p)\r\n        b = FALSE;");
        // Even with the constant written first, nullptr == p becomes 'p is None'.
        Assert.Contains("    p = None\r\n    q = None\r\n    b = True\r\n    if p is None:\r\n        b = False", python);
    }

    [Fact]
    public void MembersOfDeclaredStringsAndContainersConvert()
    {
        string python = ConvertFile("    string s = \"abc\";\r\n    string t = s.substr(1);\r\n    vector<int> v;\r\n    v.pop_back();\r\n    sort(v.begin(), v.end());\r\n    int f = v.front();\r\n    map<string, int> m;\r\n    m.erase(\"a\");\r\n    pair<int, string> p = make_pair(1, s);\r\n    int a = p.first;");
        // Each member call converts by the declared type of its object: substr(1) to a slice,
        // pop_back to pop, sort over begin/end to list.sort, front to index 0, map erase to
        // dict.pop and pair.first to index 0; bare vector and map declarations become [] and {}.
        Assert.Contains("    t = s[1:]\r\n    v = []\r\n    v.pop()\r\n    v.sort()\r\n    f = v[0]\r\n    m = {}\r\n    m.pop(\"a\")\r\n    p = (1, s)\r\n    a = p[0]", python);
    }

    [Fact]
    public void MapInitializersAndInsertedPairsBecomeDictLiterals()
    {
        string python = ConvertFile("    map<string, int> m = { {\"a\", 1}, {\"b\", 2} };\r\n    m.insert(make_pair(\"c\", 3));");
        // Each inner {key, value} pair becomes key: value in one dict literal, and insert of a
        // make_pair becomes update with a one-entry dict.
        Assert.Contains("    m = {\"a\": 1, \"b\": 2}\r\n    m.update({\"c\": 3})", python);
    }

    [Fact]
    public void ArraysAllocatedWithNewBecomeLists()
    {
        string python = ConvertFile("    int n = 4;\r\n    double* d = new double[n];\r\n    std::string* s = new std::string[2];");
        // The filler value follows the element type, 0.0 for double and "" for std::string, and
        // the count may be a variable (n) or a literal (2).
        Assert.Contains("    d = [0.0 for _ in range(n)]\r\n    s = [\"\" for _ in range(2)]", python);
    }

    [Fact]
    public void DynamicCastsBecomeTypeTests()
    {
        string python = ConvertFile("    Derived* d = dynamic_cast<Derived*>(b);\r\n    if (dynamic_cast<Derived*>(b) != nullptr)\r\n        d = 0;", "class Base { };\r\nclass Derived : public Base { };\r\n");
        // An assigned cast becomes a conditional expression that yields None when the type test
        // fails, while a != nullptr test of the cast reduces to isinstance alone.
        Assert.Contains("    d = b if isinstance(b, Derived) else None\r\n    if isinstance(b, Derived):", python);
    }

    [Fact]
    public void StreamFlagsDoNotCarryOverToTheNextConversion()
    {
        // The hex flag here must not carry into the next conversion: y in the second call prints
        // without any format.
        Assert.Contains("print(\"{0:x}\".format(x), end = \"\")", ConvertFile("    cout << hex << x;"));
        Assert.Contains("    print(y, end = \"\")", ConvertFile("    cout << y;"));
    }

    // text and endl after a manipulator are printed as text (the width of setw only), and setw holds for one item
    [Fact]
    public void TextAfterAManipulatorIsPrintedAsText()
    {
        string python = ConvertFile("    int x = 255;\r\n    cout << hex << x << \" is hex\" << endl;\r\n    cout << setw(8) << \"ab\";\r\n    cout << x << endl;", "#include <iomanip>\r\n");
        // Within one file, text after hex prints unformatted, endl becomes print(), and setw(8)
        // right-aligns only "ab" to width 8, while hex still applies to x in the later statement.
        Assert.Contains("    print(\" is hex\", end = \"\")\r\n    print()\r\n    print(\"{0:>8}\".format(\"ab\"), end = \"\")\r\n    print(\"{0:x}\".format(x), end = \"\")\r\n", python);
    }

    [Fact]
    public void CoutSequenceBecomesIndentedPrints()
    {
        string python = ConvertFile("    int x = 2;\r\n    if (x > 1)\r\n    {\r\n        cout << \"x = \" << x << endl; // x\r\n    }");
        // Each << operand becomes its own print at the if block's indent, and the trailing C++
        // comment moves onto the last print as a # comment.
        Assert.Contains("    if x > 1:\r\n        print(\"x = \", end = \"\")\r\n        print(x, end = \"\")\r\n        print() # x", python);
        Assert.DoesNotContain("cout", python);
    }
}
