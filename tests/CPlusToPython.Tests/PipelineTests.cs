/*
 * Runs C++ snippets and sample programs through the passes and checks the Python they produce. It
 * covers helper classes appended after the code, the cleanup pass with define constants, managed
 * C++ detection, line preparation, symbol table scans, indentation, literal suffixes and the
 * free-edition line limit. Each class sets the indentation option in its constructor because the
 * option is static and one test changes it.
 */
using System.Collections.Generic;
using Xunit;

[Collection("Passes")]
public class PipelineTests
{
    public PipelineTests() => OutputFormatting.IndentText = "    ";

    [Fact]
    public void HelperClassesAreAppendedOnceWhenUsedAndBeforeTheEntryPointCall()
    {
        // inc is called twice, but the by-reference helper class must appear only once; the Arrays
        // helper is left out because nothing uses it.
        string python = Converted.Python("void inc(int& x) { x++; }\nint main()\n{\n    int a = 1;\n    inc(a);\n    inc(a);\n    return a;\n}\n");
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(python, "class RefObject:"));
        Assert.DoesNotContain("class Arrays:", python);
        // The helper has to be defined before the entry-point guard runs main.
        Assert.True(python.IndexOf("class RefObject:") < python.IndexOf("if __name__ == \"__main__\":"));
        Assert.DoesNotContain("# Helper class added by", Converted.Python("int main()\n{\n    return 0;\n}\n"));
    }
}

[Collection("Passes")]
public class StatementAndCleanupTests
{
    public StatementAndCleanupTests() => OutputFormatting.IndentText = "    ";

    [Fact]
    public void CleanupPassRewritesDefinesSeparatorsDeclarationsAndOneLineClasses()
    {
        // The define constants are kept in static state, so they are cleared before and after the
        // pass.
        DefineConstantManager.ResetAll();
        bool inNamespace = false;
        string code = "#define MAX 100\r\n#define NAME \"abc\" \"def\"\r\n#define SQ(x) ((x)*(x))\r\nclass Fwd;\r\nint big = 1'000'000;\r\nint total = add(1,\r\n    MAX);\r\nstruct P { int x; int y; };\r\nint s = SQ(3);";
        List<string> lines = new List<string>(CPlusToPythonLogic.CleanupClass.CleanupPassOne(code, true, false, "", ref inNamespace, new TypedefReplacer(), new Definitions.DefinitionsClass()).Split("\r\n"));
        // MAX and NAME leave no line behind, so the function-like macro comes first; it stays as a
        // directive and is expanded where it is used, as in SQ(3).
        Assert.Equal("#define SQ(x) ((x)*(x))", lines[0]);
        Assert.Contains("Python has no need of forward class declarations", lines[1]);
        Assert.Equal("//class Fwd;", lines[2]);
        Assert.Equal("int big = 1_000_000;", lines[3]);
        // The continuation line is joined to the call, and MAX is redirected to the constants
        // class.
        Assert.Equal("int total = add(1, DefineConstants.MAX);", lines[4]);
        Assert.Equal(new[] { "struct P", "{", "    int x;", "    int y;", "};" }, lines.GetRange(5, 5));
        Assert.Equal("int s = ((3)*(3));", lines[10]);
        string constants = DefineConstantManager.DefineConstantsClassCode;
        Assert.Contains("class DefineConstants:", constants);
        Assert.Contains("MAX = 100", constants);
        // The adjacent string literals in NAME are joined into one value.
        Assert.Contains("NAME = \"abcdef\"", constants);
        DefineConstantManager.ResetAll();
    }

    [Theory]
    [InlineData("public ref class Form1 : Form {", true)]
    [InlineData("array<int>^ values = gcnew array<int>(3);", true)]
    [InlineData("System::Int32 count = 0;", true)]
    [InlineData("System::String^ name;", true)]
    [InlineData("// ref class in a comment", false)]
    [InlineData("std::vector<int> values;", false)]
    public void CppCliInputIsRecognised(string line, bool isCli)
    {
        // A plain first line comes before the tested line, so offending must be the tested line
        // itself and not the first line of the text.
        Assert.Equal(isCli, SourcePreparation.ContainsManagedCpp("int x;\r\n" + line, out string offending));
        Assert.Equal(isCli ? line : "", offending);
    }

    [Fact]
    public void LinePreparationSplitsStatementsAndNormalisesOperators()
    {
        // Word operators become symbols, braces and statements are put on lines of their own,
        // single-statement if/else branches are split and indented, and make_shared becomes new.
        string code = SourcePreparation.PrepareSourceCode("if (a and not b) { x = 1; y = 2; }\r\nif (a) b(); else c();\r\nauto p = std::make_shared<Node>(1, 2);\r\nint* buffer = new int[10];", "");
        Assert.Equal(new[] { "if (a && ! b)", "{", "    x = 1;", "    y = 2;", "}", "if (a)", "    b();", "else", "    c();", "auto p = new Node(1, 2);", "int* buffer = new int[10];" }, code.Split("\r\n"));
        // Preparation records declared variable names, such as buffer here.
        Assert.True(SourcePreparation.IsRegisteredName("buffer"));
    }

    [Fact]
    public void PreprocessingHelpersOfTheFacade()
    {
        var lines = new List<string> { "int a; /* starts", " * middle", " ends */ int b;", "/* one line */ int c;" };
        SourcePreparation.ConvertBlockComments(lines);
        // A comment spanning lines becomes line comments, and code after the closing marker moves
        // to its own line; a comment that opens and closes on one line is left as it is.
        Assert.Equal(new[] { "int a; // starts", "// middle", "// ends", "int b;", "/* one line */ int c;" }, lines);

        bool replaced = false;
        var directives = new List<string> { "#pragma warning(disable: 4996)", "#include <map>" };
        Assert.True(SourcePreparation.CommentOutDirectiveWithoutMeaning(directives[0], directives, 0, ref replaced));
        Assert.True(replaced && directives[0].StartsWith("//"));
        // An include has meaning, so the call returns false and leaves the line alone.
        Assert.False(SourcePreparation.CommentOutDirectiveWithoutMeaning(directives[1], directives, 1, ref replaced));

        Dictionary<string, string> endings = null;
        SourcePreparation.DetectLineEndings(new Dictionary<string, string> { { "a.cpp", "x\r\ny" }, { "b.cpp", "x\ny" } }, ref endings);
        // Line endings are detected for each file separately, from that file's own text.
        Assert.Equal(("\r\n", "\n"), (endings["a.cpp"], endings["b.cpp"]));
    }

    [Fact]
    public void DeclarationScansFillTheSymbolTable()
    {
        SymbolTable.Current = new SymbolTable();
        string code = "enum Color { Red, Green };\r\nclass Shape\r\n{\r\npublic:\r\n    int area(int scale = 1);\r\n};\r\nint counter = 0;\r\nvoid bump() { ::counter++; }";
        // The scans run types first, then enums, methods and variables.
        foreach (DeclarationScanKind kind in new[] { DeclarationScanKind.Types, DeclarationScanKind.Enums, DeclarationScanKind.Methods, DeclarationScanKind.Variables })
            DeclarationScanner.RegisterDeclarations(code, kind, false, true, "a.cpp");
        Assert.True(SymbolTable.Current.IsUserDefinedType("Shape"));
        Assert.Equal(TypeKind.EnumType, SymbolTable.Current.GetTypeKind("Color"));
        Assert.Equal("Color", SymbolTable.Current.GetVariableType("Green"));
        // The default value on scale registers area under both zero and one argument.
        Assert.True(SymbolTable.Current.HasMethod("area", 0, "Shape") && SymbolTable.Current.HasMethod("area", 1, "Shape"));
        Assert.True(GlobalScopeVariables.HasGlobalVariables);
        // The file-scope counter is gathered into a Globals class, indented with the current
        // option.
        Assert.Equal("class Globals:\r\n" + OutputFormatting.IndentText + "counter = 0", GlobalScopeVariables.GlobalsClassCode("a.cpp"));
        Assert.False(DeclarationScanner.HasModuleStatement(code));
        Assert.True(DeclarationScanner.HasModuleStatement("module shapes;"));
        GlobalScopeVariables.Clear();
        SymbolTable.Current = new SymbolTable();
    }
}

[Collection("Passes")]
public class EndToEndTests
{
    public EndToEndTests() => OutputFormatting.IndentText = "    ";

    [Fact]
    public void SmallClassBecomesAPythonClass()
    {
        // The private field count becomes self._count, && and true become and and True, ++ becomes
        // += 1, and the braces, semicolons and include are removed.
        string source = "#include <iostream>\r\n\r\nclass Counter\r\n{\r\nprivate:\r\n    int count;\r\npublic:\r\n    Counter(int start)\r\n    {\r\n        count = start;\r\n    }\r\n    void increment()\r\n    {\r\n        if (count >= 0 && true)\r\n            count++;\r\n    }\r\n    int get() const { return count; }\r\n};\r\n";
        string python = Converted.Python(source);
        Assert.Contains("class Counter:", python);
        Assert.Contains("    def __init__(self, start):", python);
        Assert.Contains("    def increment(self):", python);
        Assert.Contains("        self._count = start", python);
        Assert.Contains("if self._count >= 0 and True:", python);
        Assert.Contains("self._count += 1", python);
        Assert.Contains("return self._count", python);
        Assert.DoesNotContain("{", python);
        Assert.DoesNotContain(";", python);
        Assert.DoesNotContain("#include", python);
    }

    // numeric literals lose their C++ suffixes; hexadecimal digits, names and quoted text keep their letters
    [Theory]
    [InlineData("float x = 2.0f * .5F + 1e3f;", "x = 2.0 * .5 + 1e3")]
    [InlineData("unsigned long n = 10UL + 0x1Fu + 3LL;", "n = 10 + 0x1F + 3")]
    [InlineData("log(\"2.0f\", a1f, 0xFF);", "log(\"2.0f\", a1f, 0xFF)")]
    public void NumericLiteralsLoseTheirSuffixes(string statement, string expected)
    {
        // The statement is wrapped in a function, so it is expected at one level of indentation; a
        // line break is appended so that the last line also ends with one.
        Assert.Contains("    " + expected + "\r\n", Converted.Python("void f()\r\n{\r\n    " + statement + "\r\n}\r\n") + "\r\n");
    }

    [Theory]
    [InlineData("    ", "  ")]
    [InlineData("  ", "\t")]
    public void EachLevelOfTheSourceIsOneLevelOfTheIndentationOption(string sourceLevel, string level)
    {
        // In the source each '#' stands for one sourceLevel, and in the expected text for one
        // level of the option; for example, four source spaces per level become two spaces with
        // the "  " option.
        OutputFormatting.IndentText = level;
        try
        {
            string source = "class A\r\n{\r\npublic:\r\n#int f(int x)\r\n#{\r\n##if (x > 0)\r\n###return x;\r\n##return 0;\r\n#}\r\n};\r\n";
            Assert.Contains("class A:\r\n#def f(self, x):\r\n##if x > 0:\r\n###return x\r\n##return 0".Replace("#", level), Converted.Python(source.Replace("#", sourceLevel)));
        }
        finally
        {
            OutputFormatting.IndentText = "    ";
        }
    }

    [Fact]
    public void DeletedArraysUseTheArrayHelperWhichIsAppendedOnce()
    {
        // Both delete[] and delete [] must become the same helper call.
        string python = Converted.Python("void release(Item** items, Item** more)\r\n{\r\n    delete[] items;\r\n    delete [] more;\r\n}");
        Assert.Contains("    Arrays.delete_array(items)", python);
        Assert.Contains("    Arrays.delete_array(more)", python);
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(python, "class Arrays:"));
        // The Arrays class is defined once, after the code that calls it.
        Assert.True(python.IndexOf("class Arrays:") > python.IndexOf("delete_array(more)"));
    }

    [Fact]
    public void FileConversionsStopAtTheLineLimitSnippetsDoNot()
    {
        // FreeEditionLineLimit + 10 statements plus the surrounding lines push the last total past
        // the limit.
        string source = "void fill()\r\n{\r\n" + string.Join("\r\n", System.Linq.Enumerable.Range(1, AppCore.FreeEditionLineLimit + 10).Select(i => "    total += " + i + ";")) + "\r\n}";
        foreach (bool snippet in new[] { false, true })
        {
            // An empty file name marks a snippet, which is converted in full with no notice; a
            // file name applies the limit.
            string python = Converted.Python(source, snippet ? "" : "fill.cpp");
            Assert.Equal(!snippet, python.StartsWith(AppCore.LimitedEditionNotice));
            Assert.Equal(snippet, python.Contains("total += " + (AppCore.FreeEditionLineLimit + 10)));
        }
    }

    [Theory]
    [InlineData(Sample.Loops, "for i in range(0, 10):")]
    [InlineData(Sample.Switch, "elif pivot == 4:")]
    [InlineData(Sample.ExceptionHandling, "except Foo as f:")]
    [InlineData(Sample.Inheritance, "class DerivedClass(BaseClass):")]
    [InlineData(Sample.Arrays, "x1 = [0 for _ in range(2)]")]
    [InlineData(Sample.DefaultParameterValues, "def Method3(self, i, j=1, k=2):")]
    public void SamplesConvertToPython(Sample sample, string expected)
    {
        Samples.GetSourceAndTarget(sample, out string source, out _);
        string python = Converted.Python(source);
        Assert.Contains(expected, python);
        // Every output line is checked separately so that a failing line is reported as the
        // assertion message.
        foreach (string line in python.Split("\r\n"))
            Assert.False(line.TrimEnd().EndsWith(';') || line.TrimEnd().EndsWith('{'), line);
    }
}
