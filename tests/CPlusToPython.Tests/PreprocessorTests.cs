/*
 * Tests of the preprocessing stage of the C++ to Python conversion: macro expansion,
 * pre-conversion of statements, typedef replacement, #define constants, debug-only and interrupted
 * blocks, conditional compilation driven by symbol lists, statement normalisation, boolean macro
 * constants and module partitions. Most tests run whole sources through Converted.Python and look
 * for fragments of the output; others call a single pass directly. The passes keep static options
 * and stores, so every class is in the "Passes" collection, which xUnit does not run in parallel
 * with itself. Tests that change an option save it first and restore it afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using CPlusToPythonLogic;
using Xunit;
using LogicOptions = dorbevoConversionLogic.Options;

// macros, typedefs, #define constants and include guards keep static state: run alone
[Collection("Passes")]
public class PreprocessorTests
{
    // the #define macros are kept and replaced by the define store (MacroReplacer) in the cleanup pass
    [Theory]
    [InlineData("#define LIMIT COUNT + 1", "n = f(\"LIMIT\", LIMIT, LIMITX);", "n = f(\"LIMIT\", COUNT + 1, LIMITX)", true)]
    [InlineData("#define LOOP LOOP + 1", "n = LOOP;", "n = LOOP + 1", true)]
    [InlineData("#define SQUARE(x) ((x)*(x))", "a = SQUARE (b + 1);", "a = ((b + 1)*(b + 1))", true)]
    [InlineData("#define ADD(a, b) a + b\r\n#define TOP base * 2", "x = ADD(TOP, f(1, 2));", "x = base * 2 + f(1, 2)", true)]
    [InlineData("#define CALL(f, ...) f(__VA_ARGS__)", "CALL(g, 1, h(2, 3));", "g(1, h(2, 3))", true)]
    [InlineData("#ifdef A\r\n#define MODE x1\r\n#else\r\n#define MODE x2\r\n#endif", "m = MODE;", "m = MODE", true)]
    [InlineData("#define F(x) 42", "n = F(1);", "n = 42", false)]
    // a macro whose body calls itself is expanded once; an argument that names a later parameter is not replaced again
    [InlineData("#define check(v) (check(v) + 1)", "n = check(x);", "n = (check(x) + 1)", true)]
    [InlineData("#define ADD(a, b) (a + b)", "n = ADD(b, 1);", "n = (b + 1)", true)]
    public void MacrosAreReplacedInLine(string defines, string statement, string expected, bool originalLineKept)
    {
        // The statement is placed inside a function body indented by four spaces, so the expected
        // text is searched for at that indent.
        string python = Converted.Python(defines + "\r\nvoid f()\r\n{\r\n    " + statement + "\r\n}");
        // Appending CRLF to the output lets a final line match the trailing CRLF of the expected
        // text.
        Assert.Contains("    " + expected + "\r\n", python + "\r\n");
        // The note with its ORIGINAL LINE text shows the #define line was kept as a comment; the
        // last data column says whether each row expects it.
        Assert.Equal(originalLineKept, python.Contains("# C++ TO PYTHON CONVERTER NOTE: The following #define macro was replaced in-line:\r\n# ORIGINAL LINE: #define "));
    }

    // the cleanup pass's pre-conversion (PreFunctions): continued lines (the last line too), library types and exceptions,
    // braced initializers; an endless for loop and a class body on one line keep their braces and members
    [Theory]
    [InlineData("#define SUM(a, b) \\\r\n    a + b\r\nvoid f()\r\n{\r\n    x = SUM(1, 2);\r\n}", "    x = 1 + 2\r\n")]
    [InlineData("void f()\r\n{\r\n    s = \"ab\\\r\ncd\";\r\n}", "    s = \"abcd\"\r\n")]
    [InlineData("void f()\r\n{\r\n    std::string::size_type k = 0;\r\n    throw std::runtime_error(\"bad\");\r\n}", "    k = 0\r\n    raise RuntimeError(\"bad\")\r\n")]
    [InlineData("void f()\r\n{\r\n    g(std::vector<int>{1, 2});\r\n}", "    g(list([1, 2]))\r\n")]
    [InlineData("int one()\r\n{\r\n    return 1;\r\n}\r\n// end \\", "    return 1\r\n# end \\\r\n")]
    [InlineData("void f()\r\n{\r\n    for (;;) {\r\n        g();\r\n    }\r\n}", "    while True:\r\n        g()\r\n")]
    [InlineData("struct Point { Point() : x(0), y(0) {} int x; int y; };", "    def __init__(self):\r\n")]
    public void StatementsArePreConverted(string source, string expected) => Assert.Contains(expected, Converted.Python(source) + "\r\n");

    /// <summary>
    /// With inline expansion off, the call stays as written and the #define is kept under the
    /// no-preprocessor note; its commented form starts with '#', hence '##define'.
    /// </summary>
    [Fact]
    public void FunctionMacrosStayWhenNotExpandedInline()
    {
        // The option is static, so it is restored in finally to keep a failed assertion from
        // leaking into other tests.
        bool saved = LogicOptions.expandMacrosInline;
        LogicOptions.expandMacrosInline = false;
        try
        {
            string python = Converted.Python("#define SQUARE(x) ((x)*(x))\r\nint a = SQUARE(b);");
            Assert.Contains("a = SQUARE(b)", python);
            Assert.Contains("There is no preprocessor in Python:\r\n##define SQUARE(x) ((x)*(x))", python);
        }
        finally
        {
            LogicOptions.expandMacrosInline = saved;
        }
    }

    // typedefs and type aliases: the cleanup pass replaces them where they are used (TypedefReplacer) and the main pass drops
    // their lines (TypedefReplacer.IsTypedef; a comment after one stays), or keeps them under its note where a conditional block
    // makes them irreplaceable; a template alias stays as a comment under its note
    [Theory]
    [InlineData("typedef std::vector<int> IntVec;", "IntVec w;", "    w = []\r\n")]
    [InlineData("using Name = std::string; // a name", "Name n;", "# a name\r\ndef f():\r\n    n = \"\"\r\n")]
    [InlineData("typedef char* PSTR;", "PSTR a, b;", "    a = None\r\n    b = None\r\n")]
    [InlineData("typedef int Row[4];", "Row r;", "    r = [0 for _ in range(4)]\r\n")]
    [InlineData("struct S\r\n{\r\n    typedef double Real;\r\n    Real x;\r\n};", "", "        self.x = 0.0\r\n")]
    [InlineData("template <typename T>\r\nusing Vec = std::vector<T>;", "", "# C++ TO PYTHON CONVERTER TASK: There is no equivalent in Python to C++ template aliases:\r\n#using Vec = std::vector<T>\r\n")]
    [InlineData("#ifdef WIDE\r\ntypedef wchar_t Char;\r\n#else\r\ntypedef char Char;\r\n#endif", "", "can only be replaced within the scope of the preprocessor conditional\r\n#typedef char Char\r\n")]
    public void TypeAliasesAreReplacedWhereUsed(string alias, string statement, string expected)
    {
        // The includes bring in the vector and string library types that the aliases use, and a
        // CRLF is appended so the last expected line can match.
        string python = Converted.Python("#include <vector>\r\n#include <string>\r\n" + alias + "\r\nvoid f()\r\n{\r\n    " + statement + "\r\n}\r\n") + "\r\n";
        Assert.Contains(expected, python);
        // Prefixing '\n' makes a typedef at the very start of the output fail the test as well, so
        // no output line starts with typedef.
        Assert.DoesNotContain("\ntypedef", "\n" + python);
    }

    [Fact]
    public void DefineConstantsAreCollectedIntoTheConstantsClassAndQualified()
    {
        // Both stores are cleared, so earlier tests don't add defines to the counts checked below.
        DefineConstantManager.ResetAll();
        DefineConstantManager.ResetFile();
        DefineConstantManager.AddDefine("MAX_SIZE", "MAX_SIZE = 100");
        DefineConstantManager.AddDefine("lambda", "lambda = 2");
        // Adding the same name with the same value again is a duplicate and is stored once, as
        // checked below.
        DefineConstantManager.AddDefine("MAX_SIZE", "MAX_SIZE = 100");

        string line = "x = MAX_SIZE + lambda";
        DefineConstantManager.QualifyDefineReferences(ref line);
        // References get the class name, and the test expects 'lambda', a Python keyword, to
        // become 'lambda_'.
        Assert.Equal("x = DefineConstants.MAX_SIZE + DefineConstants.lambda_", line);

        line = "int a[MAX_SIZE];";
        // The value is put in place of the name, here the array bound.
        DefineConstantManager.ReplaceDefinesWithValues(ref line);
        Assert.Equal("int a[100];", line);

        string code = DefineConstantManager.DefineConstantsClassCode;
        // The generated class starts with two CRLFs, and each constant is indented four spaces.
        Assert.StartsWith("\r\n\r\nclass DefineConstants:", code);
        Assert.Contains("\r\n    MAX_SIZE = 100", code);
        Assert.Equal(1, code.Split("MAX_SIZE = 100").Length - 1);

        // The same name with two different values keeps both lines and adds the 'defined in
        // different ways' note.
        DefineConstantManager.AddDefine("MODE", "MODE = 1");
        DefineConstantManager.AddDefine("MODE", "MODE = 2");
        code = DefineConstantManager.DefineConstantsClassCode;
        Assert.Contains("MODE = 1", code);
        Assert.Contains("MODE = 2", code);
        Assert.Contains("defined in different ways", code);

        // After ResetAll the class code is empty.
        DefineConstantManager.ResetAll();
        Assert.Equal("", DefineConstantManager.DefineConstantsClassCode);
    }

    [Fact]
    public void ChunksKeptOnlyForDebugBuildsAreRemovedKeepingTheElsePart()
    {
        var lines = new List<string> { "int a;", "#ifdef _DEBUG", "log(a);", "#else", "run(a);", "#endif", "int b;" };
        // The directive list is static, so the directive is registered before the call and cleared
        // in finally.
        Translator.CondCompDirectives.Add(new ConditionalCompilationDirective("#ifdef _DEBUG"));
        try
        {
            Translator.RemoveDuplicatedLinesKeptOnlyForDebug(lines);
        }
        finally
        {
            Translator.CondCompDirectives.Clear();
        }
        // The _DEBUG branch and all three directive lines are removed, while the #else branch and
        // the lines around it stay.
        Assert.Equal(new[] { "int a;", "run(a);", "int b;" }, lines);
    }

    // a class header cut by a directive becomes a note; the lines around it are still converted
    [Fact]
    public void ClassHeaderInterruptedByADirectiveKeepsTheRestOfTheFile()
    {
        // A blank line and an #ifdef split the header from its base class and brace; the file name
        // is passed so the interrupted statement can be recorded.
        string python = Converted.Python("int before = 1;\r\nclass Foo :\r\n\r\n#ifdef X\r\n    public Base\r\n#endif\r\n{\r\n};\r\nint after = 2;", "foo.cpp");
        // The note follows the preceding statement directly, and the header appears commented out
        // beneath it.
        Assert.Contains("before = 1\r\n# C++ TO PYTHON CONVERTER WARNING: Statement interrupted by a preprocessor statement:\r\n#class Foo :", python);
        // Conversion continues to the last statement, and the output has no trailing newline.
        Assert.EndsWith("after = 2", python);
    }
}

[Collection("Passes")]
public class ExcludedPreprocessorBlockTests
{
    [Fact]
    public void ExcludedConditionalBlocksAreKeptAsCommentsWhenPreserved()
    {
        var statements = new List<string> { "//#if DEBUG", "log(x);", "", "//#endif", "run(x);" };
        var output = new System.Text.StringBuilder();
        int open = 0;
        // When preserving, each non-blank line gets another '//' prefix, a blank line stays blank,
        // lines are joined with CRLF without a trailing one, the open count stays 0 and the input
        // list is emptied.
        CPlusPlusToCSharpConvert.CppToCSharpSearchAndReplace.WriteExcludedPreproccessorStatementsToFile(statements, output, true, ref open);
        Assert.Equal("////#if DEBUG\r\n//log(x);\r\n\r\n////#endif\r\n//run(x);", output.ToString());
        Assert.Equal(0, open);
        Assert.Empty(statements);

        statements.AddRange(new[] { "//#if DEBUG", "log(x);", "//#endif" });
        output.Clear();
        // Without preserving, the lines are written as they are.
        CPlusPlusToCSharpConvert.CppToCSharpSearchAndReplace.WriteExcludedPreproccessorStatementsToFile(statements, output, false, ref open);
        Assert.Equal("//#if DEBUG\r\nlog(x);\r\n//#endif", output.ToString());
    }
}

[Collection("Passes")]
public class ConditionalCompilationTests
{
    private static List<string> CopyWithoutConversion(string[] file, out bool skipIfLine)
    {
        string saved = LogicOptions.copyWithoutConversionSymbols;
        // The symbols are a semicolon-separated list.
        LogicOptions.copyWithoutConversionSymbols = "LEGACY;OLD_API";
        try
        {
            var lines = new List<string>(file);
            // The lines are edited in place, starting at index 0 with the directive line.
            ConditionalCompilation.ProcessCopyWithoutConversionSymbols(lines[0], lines, 0, out skipIfLine);
            return lines;
        }
        finally
        {
            LogicOptions.copyWithoutConversionSymbols = saved;
        }
    }

    [Theory]
    [InlineData("#ifdef LEGACY")]
    [InlineData("#if defined(LEGACY)")]
    [InlineData("#if defined LEGACY || defined(OLD_API)")]
    public void BranchOfACopyWithoutConversionSymbolIsKeptVerbatimAndTheElseBranchDropped(string condition)
    {
        // The #if line stays, the kept branch gets the '//VerbatimCopyWithoutConversion' prefix
        // with its indent and comment, the #else, its branch and #endif become "ignore", and the
        // line after the block is untouched.
        var lines = CopyWithoutConversion(new[] { condition, "    old(); // keep", "#else", "fresh();", "#endif", "after();" }, out bool skipIfLine);
        Assert.True(skipIfLine);
        Assert.Equal(new[] { condition, "//VerbatimCopyWithoutConversion    old(); // keep", "ignore", "ignore", "ignore", "after();" }, lines);

        string saved = LogicOptions.copyWithoutConversionSymbols;
        LogicOptions.copyWithoutConversionSymbols = "LEGACY";
        string line = lines[1], comment = "";
        // The prefix is stripped and the trailing '//' comment is split into comment without its
        // slashes, leaving the indented statement.
        ConditionalCompilation.RestoreCopyWithoutConversionLine(ref line, ref comment);
        LogicOptions.copyWithoutConversionSymbols = saved;
        Assert.Equal("    old();", line.TrimEnd());
        Assert.Equal(" keep", comment);
    }

    [Fact]
    public void ElifBranchesEndTheVerbatimBlock()
    {
        // An #elif ends the verbatim branch, and the #elif line, its branch and #endif all become
        // "ignore".
        var lines = CopyWithoutConversion(new[] { "#ifdef LEGACY", "old();", "#elif defined(NEW_API)", "fresh();", "#endif" }, out bool skipIfLine);
        Assert.True(skipIfLine);
        Assert.Equal(new[] { "#ifdef LEGACY", "//VerbatimCopyWithoutConversionold();", "ignore", "ignore", "ignore" }, lines);
    }

    // the branches of the listed symbols are left out of the conversion; an #else or #elif branch takes their place
    [Theory]
    [InlineData(new[] { "#ifdef WIN32", "win();", "#else", "posix();", "#endif", "after();" }, new[] { "#ifdef WIN32", "ignore", "ignore", "posix();", "ignore", "after();" })]
    [InlineData(new[] { "#if defined(WIN32)", "win();", "#endif", "after();" }, new[] { "#if defined(WIN32)", "ignore", "ignore", "after();" })]
    [InlineData(new[] { "#if defined(WIN32)", "win();", "#elif defined(MAC)", "mac();", "#endif" }, new[] { "#if defined(WIN32)", "ignore", "#if defined(MAC)", "mac();", "#endif" })]
    public void BranchesOfTheListedSymbolsAreLeftOut(string[] file, string[] expected)
    {
        // Only WIN32 is listed, so its branches are dropped.
        string saved = LogicOptions.preprocessorSymbols;
        LogicOptions.preprocessorSymbols = "WIN32";
        try
        {
            var lines = new List<string>(file);
            // In each row the directives of the dropped branch become "ignore" and any #else
            // branch is kept; in the third row the #elif becomes an #if over the remaining branch,
            // and its #endif stays.
            ConditionalCompilation.ProcessDefinedSymbols(lines[0], lines, 0, out bool skipIfLine);
            Assert.True(skipIfLine);
            Assert.Equal(expected, lines);
        }
        finally
        {
            LogicOptions.preprocessorSymbols = saved;
        }
    }

    [Theory]
    [InlineData("#ifdef NEW_API")]
    [InlineData("#if !defined(LEGACY)")]
    [InlineData("#if defined(LEGACY) && defined(NEW_API)")]
    [InlineData("#if VERSION == 2")]
    public void ConditionsNotDecidedByTheSymbolsLeaveTheBlockAlone(string condition)
    {
        // Negations, an && with an unknown symbol and value comparisons are not decided by the
        // lists, so both passes leave the lines unchanged and report false.
        string[] file = { condition, "a();", "#else", "b();", "#endif" };
        var lines = CopyWithoutConversion(file, out bool skipIfLine);
        Assert.False(skipIfLine);
        Assert.Equal(file, lines);

        string saved = LogicOptions.preprocessorSymbols;
        LogicOptions.preprocessorSymbols = "LEGACY";
        try
        {
            ConditionalCompilation.ProcessDefinedSymbols(lines[0], lines, 0, out bool decided);
            Assert.False(decided);
            Assert.Equal(file, lines);
        }
        finally
        {
            LogicOptions.preprocessorSymbols = saved;
        }
    }
}

[Collection("Passes")]
public class PreprocessorStatementTests
{
    [Theory]
    [InlineData("int32 count = 1'000'000;", "int count = 1000000;")]
    [InlineData("if(1)", "if (true)")]
    [InlineData("for(auto& v: items)", "for (auto& v : items)")]
    [InlineData("int __stdcall Run(int p);", "int Run(int p);")]
    [InlineData("struct Point pt = {1, 2};", "Point pt = {1, 2};")]
    [InlineData("x = (*fp)(3);", "x = fp(3);")]
    [InlineData("y = a?b:c;", "y = a ? b : c;")]
    [InlineData("int n = INT_MAX;", "int n = std::numeric_limits<int>::max();")]
    [InlineData("std::vector<int> v = std::vector<int>(10);", "std::vector<int> v(10);")]
    [InlineData("auto f = [&] (int x) { return x; };", "auto f = [&](int x) { return x; };")]
    [InlineData("z = ::g(1);", "z = DorbevoGlobalScope.g(1);")]
    [InlineData("Foo& operator=(const Foo&) = delete;", "")]
    [InlineData("struct Forward;", "")]
    public void StatementsAreBroughtIntoTheFormTheLaterPassesRead(string statement, string expected)
    {
        // Each statement is converted alone with the name "test"; a deleted operator and a forward
        // declaration convert to an empty string.
        Assert.Equal(expected, CPlusPreprocessorConverter.ConvertPreprocessorStatements(statement, "test"));
    }

    [Fact]
    public void UnsupportedFeaturesAreCommentedOutWithANoteAndAnonymousEnumsBecomeConstants()
    {
        // The output is split on CRLF and note lines containing "CONVERTER" are filtered out: the
        // anonymous enum becomes its constant, while the named enum keeps its lines and trailing
        // comment.
        string result = CPlusPreprocessorConverter.ConvertPreprocessorStatements("static_assert(sizeof (int) == 4);\r\nenum\r\n{\r\nMAX = 3\r\n};\r\nenum Color\r\n{ // brace\r\nRed\r\n};", "test");
        Assert.Equal(new[] { "//static_assert(sizeof(int) == 4);", "MAX = 3", "enum Color", "{ // brace", "Red", "};" }, result.Split("\r\n").Where(l => !l.Contains("CONVERTER")));
        // The first output line is the note naming static_assert.
        Assert.Contains("to 'static_assert'", result.Split("\r\n")[0]);
    }
}

[Collection("Passes")]
public class PreprocessorRuleTests
{
    [Theory]
    [InlineData(true, "x = true; y = false; p = null; f = a | b & c; g = TRUE(1);")]
    [InlineData(false, "x = 1; y = 0; p = null; f = a | b & c; g = TRUE(1);")]
    public void BooleanAndLogicalMacroConstantsAreReplaced(bool toBoolLiterals, string expected)
    {
        bool saved = LogicOptions.trueFalseMacrosToBoolLiterals;
        LogicOptions.trueFalseMacrosToBoolLiterals = toBoolLiterals;
        try
        {
            string code = "x = TRUE; y = FALSE; p = NULL; f = a OR b AND c; g = TRUE(1);";
            // With the option on, TRUE and FALSE become true and false, and with it off 1 and 0.
            // In both cases NULL becomes null and OR and AND become '|' and '&', while 'TRUE(1)',
            // in call form, stays as written.
            CPlusRules.ConvertOtherKeywords(ref code, false);
            Assert.Equal(expected, code);
        }
        finally
        {
            LogicOptions.trueFalseMacrosToBoolLiterals = saved;
        }
    }

    [Fact]
    public void ModulePartitionsAreMergedIntoTheirPrimaryModule()
    {
        var files = new Dictionary<string, string>
        {
            { "a.cppm", "export module A;\r\nexport import :B;\r\nint a;" },
            { "b.cppm", "export module A:B;\r\nint b;" },
            { "main.cpp", "import A;\r\nint main() {}" }
        };
        // The partition's lines after its module declaration are appended to the primary module
        // after a blank line, the primary file takes the merged text, the partition file becomes
        // "ignore", an importing file is unchanged, and modules is keyed by module name.
        CPlusRules.MergeModulePartitions(files, out var modules);
        Assert.Equal("export module A;\r\nexport import :B;\r\nint a;\r\n\r\nint b;", modules["A"]);
        Assert.Equal(modules["A"], files["a.cppm"]);
        Assert.Equal("ignore", files["b.cppm"]);
        Assert.Equal("import A;\r\nint main() {}", files["main.cpp"]);
    }
}
