/*
 * Checks the static option stores, the shared text helpers, directive and file handling, converter
 * comments, and the main and final passes on small inputs. The passes keep their state in static
 * classes, so the options tests reset to defaults around each test and several other tests call
 * ClearPreviousConversion first; otherwise results would depend on test order.
 */
using System.Text;
using Xunit;

// the conversion passes keep their state in static classes: tests run one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

[Collection("Options")]
public class OptionsTests : IDisposable
{
    /// <summary>
    /// Resetting in both the constructor and Dispose means each test starts from defaults and
    /// leaves none of its settings behind for the next class.
    /// </summary>
    public OptionsTests() => OptionsStore.ResetToDefaults();
    public void Dispose() => OptionsStore.ResetToDefaults();

    [Fact]
    public void DefaultsFollowTheOptionsDialogHelp()
    {
        Assert.False(Options.Style.UseTypeHints);
        Assert.True(Options.AlwaysOptionalInArgumentLists);
        Assert.False(Options.GeneralSettings.CopyNonCodeFilesToTarget);
        Assert.True(Options.Current.ExpandFunctionMacros);
        Assert.True(Options.Current.ConvertCopyConstruction);
        Assert.True(Options.Current.ConvertBooleanMacros && Options.Current.RemoveBoolTypedef);
        Assert.False(Options.Current.KeepCharPointers || Options.Current.KeepCharArrays);
        Assert.True(Options.Current.AssumeStdNamespace);
        Assert.False(Options.Current.UseSwitchStatements);
        Assert.Contains(".cpp", Options.IncludeSettings.CodeFileExtensions);
        Assert.Contains(".h", Options.Current.SourceFileExtensions);
    }

    /// <summary>
    /// Each dialog-facing property is read back through a logic-facing view. Some views are
    /// inverted: turning ConvertCharacterPointersToStrings off makes KeepCharPointers true.
    /// </summary>
    [Fact]
    public void DialogSettingIsWhatTheLogicReads()
    {
        Options.Python.IncludeTypeHints = true;
        Options.Python.SwitchToMatchCase = true;
        Options.CPlusPlus.ConvertCharacterPointersToStrings = false;
        // The extension list is split at semicolons, trimmed and given a missing leading dot, so
        // "cpp; .inl" becomes ".cpp" and ".inl".
        Options.CPlusPlus.FileExtensions = "cpp; .inl";
        Assert.True(Options.TypeHintSettings.WriteTypeHints && Options.Style.UseTypeHints);
        Assert.True(Options.Current.UseSwitchStatements);
        Assert.True(Options.Current.KeepCharPointers);
        Assert.Equal([".cpp", ".inl"], Options.IncludeSettings.CodeFileExtensions);
    }

    /// <summary>
    /// Serializes a set of changed options, resets, then loads the text back and checks each value,
    /// including the string, function and include-folder lists.
    /// </summary>
    [Fact]
    public void OptionsTextRoundTrip()
    {
        Options.General.KeepConsoleOpenForCommandLineConversions = true;
        Options.CPlusPlus.ExpandMacrosInline = false;
        // The raw extension text, tab included, must come back unchanged; only the parsed list is
        // normalised.
        Options.CPlusPlus.FileExtensions = ".cpp;.h\t;x";
        OutputFormatting.IndentText = "  ";
        OptionsStore.StringReplacements.Add(new CustomStringReplacement("NULL", "None", true));
        OptionsStore.FunctionReplacements.Add(new CPlusToPythonLogic.FunctionReplacementData("strlen", "std", 1, 1, false, true, "len", "", 0));
        OptionsStore.IncludeFolders.Add(@"C:\include\path");
        string text = OptionsStore.OptionsText;

        OptionsStore.ResetToDefaults();
        bool changed = false;
        Assert.True(OptionsStore.LoadOptionsText(text, ref changed));

        // Loading reports a change because the loaded values differ from the defaults just
        // restored.
        Assert.True(changed);
        Assert.True(Options.GeneralSettings.KeepConsoleOpen);
        Assert.False(Options.Current.ExpandFunctionMacros);
        Assert.Equal(".cpp;.h\t;x", Options.CPlusPlus.FileExtensions);
        Assert.Equal("  ", OutputFormatting.IndentText);
        string line = "if (p == NULL || NULLABLE)";
        // The replacement changes the standalone NULL but leaves NULLABLE alone.
        Assert.True(OptionsStore.StringReplacements.ApplyToLine(ref line));
        Assert.Equal("if (p == None || NULLABLE)", line);
        Assert.Equal("len", OptionsStore.FunctionReplacements.Single()._replacementMember);
        Assert.Equal(@"C:\include\path", OptionsStore.IncludeFolders.Single());

        // Presetting changed to true shows that loading assigns the flag rather than only setting
        // it: identical text gives false.
        changed = true;
        Assert.True(OptionsStore.LoadOptionsText(text, ref changed));
        Assert.False(changed);
    }

    [Fact]
    public void TextThatIsNoOptionsFileIsRefused()
    {
        Options.Python.IncludeTypeHints = true;
        bool changed = false;
        // A bare key=value line is not accepted as an options file, and the rejected load leaves
        // the current setting as it was.
        Assert.False(OptionsStore.LoadOptionsText("IncludeTypeHints=False", ref changed));
        Assert.True(Options.Python.IncludeTypeHints);
    }

    [Fact]
    public void ImportsFollowTheModulesTheFileUses()
    {
        // The text "sys.exit" sits inside a string literal, so it must not add an import; the
        // typing names are listed alphabetically in one from-import, followed by a blank line.
        var lines = new List<string> { "x = math.sqrt(y)", "def f(a: Optional[int]) -> List[str]:", "s = \"sys.exit\"" };
        for (int i = 0; i < lines.Count; i++) { string l = lines[i]; Options.Imports.CollectFromLine(ref l, lines, i); }
        Assert.Equal("import math\r\nfrom typing import List, Optional\r\n\r\n", Options.Imports.Header);
        // Collecting from a fresh list of lines gives an empty header, so imports from the
        // previous file do not carry over.
        var next = new List<string> { "pass" };
        string p = next[0];
        Options.Imports.CollectFromLine(ref p, next, 0);
        Assert.Equal("", Options.Imports.Header);
    }
}

public class FoundationTests
{
    /// <summary>
    /// The comment text is replaced too, while the quoted "b" and the longer word bb stay
    /// untouched.
    /// </summary>
    [Theory]
    [InlineData("a = b; // b", "b", "c", "a = c; // c")]
    [InlineData("s = \"b\" + b + bb;", "b", "c", "s = \"b\" + c + bb;")]
    [InlineData("export class X", "export ", "", "class X")]
    public void EntireWordsAreReplacedOutsideLiterals(string text, string find, string replacement, string expected) =>
        Assert.Equal(expected, Conversion.ReplaceEntireWords(text, find, replacement, false, true));

    [Fact]
    public void SameLevelItemsIgnoreNestedSeparators()
    {
        // Separators inside parentheses, angle brackets and quotes do not split, and each later
        // item keeps its leading space.
        Assert.Equal(["f(a, b)", " m<int, int> x", " \"a,b\""], Conversion.GetSameLevelItemsList("f(a, b), m<int, int> x, \"a,b\"", ",", false));
        // Looks back from index 2 past the spaces to the 'x' at index 0.
        Assert.Equal('x', Conversion.PreviousNonWhiteChar("x  ", 2));
        Assert.Equal("int a[3][4]", Conversion.NormalizeSpacing("int a [ 3 ] [ 4 ]", "[,]"));
        // Removing "!!" repeats until none is left: five marks become three, then one.
        Assert.Equal("a = !x;", Conversion.ReplaceRepeatedly("a = !!!!!x;", "!!", "", true, true));
    }

    [Theory]
    [InlineData("#  define X 1", "#define X 1")]
    [InlineData("# pragma once", "ignore")]
    [InlineData("#pragma warning(disable: 4996)", "//#pragma warning(disable: 4996)")]
    public void DirectivesArePrepared(string line, string expected)
    {
        Preprocessor.PrepareDirective(ref line);
        Assert.Equal(expected, line);
    }

    [Theory]
    [InlineData(new byte[] { 0xEF, 0xBB, 0xBF, 0x61, 0xC3, 0xA9 }, "aé", "utf-8")]
    [InlineData(new byte[] { 0x61, 0xC3, 0xA9 }, "aé", "utf-8")]
    [InlineData(new byte[] { 0xFF, 0xFE, 0x61, 0x00 }, "a", "utf-16")]
    [InlineData(new byte[] { 0x61, 0xE9 }, "aé", "windows-1252")]
    public void FilesAreReadWithTheirEncoding(byte[] bytes, string expected, string encoding)
    {
        // Registering the code-pages provider is needed on .NET Core before windows-1252 can be
        // returned as a detected encoding.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        string path = Path.GetTempFileName();
        try
        {
            File.WriteAllBytes(path, bytes);
            FileOperations.ReadTextFile(path, out string text, out Encoding detected);
            Assert.Equal(expected, text);
            Assert.Equal(encoding, detected.WebName);
        }
        finally { File.Delete(path); }
    }

    /// <summary>
    /// The empty target, the source folder itself and a folder inside it are refused; only a
    /// sibling is accepted. The folders are never created, and the message is empty exactly when
    /// the folder is valid.
    /// </summary>
    [Theory]
    [InlineData("", false)]
    [InlineData("src", false)]
    [InlineData("src/out", false)]
    [InlineData("out", true)]
    public void TargetFolderMustLieOutsideTheSource(string target, bool valid)
    {
        string root = Path.Combine(Path.GetTempPath(), "fa_target_check");
        Assert.Equal(valid, FileOperations.IsValidTargetFolder(target.Length == 0 ? "" : Path.Combine(root, target), Path.Combine(root, "src"), out string message));
        Assert.Equal(valid, message.Length == 0);
    }

    [Fact]
    public void PendingCommentsAreWrittenBeforeTheLineAndFailedLinesAreFlagged()
    {
        // Clears converter state left by earlier tests before pending comments are queued.
        ConversionReset.ClearPreviousConversion();
        var output = new StringBuilder("a = 1");
        ConversionProgress.AddConverterComment("There is no preprocessor in Python:");
        // The same comment queued twice is written only once.
        ConversionProgress.AddConverterComment("There is no preprocessor in Python:");
        ConversionMessages.FlushTo(output);
        ConversionState.CurrentLine = "goto x;";
        // The error text is written first, followed by the line held in
        // ConversionState.CurrentLine.
        ConversionMessages.AppendError(output);
        Assert.Equal("a = 1\r\n# C++ TO PYTHON CONVERTER TASK: There is no preprocessor in Python:\r\n" +
                     "# C++ TO PYTHON CONVERTER TASK: The following line could not be converted:\r\ngoto x;", output.ToString());
        var lines = new List<string> { "    static int n;" };
        // The comment is inserted above the line and takes that line's indentation.
        ConversionProgress.InsertCommentAbove(lines, 0, new CPlusToPythonLogic.MessageCenterHelper.Message("Moved:", CPlusToPythonLogic.MessageCenterHelper.MessageCategory.Note));
        Assert.Equal("    // C++ TO PYTHON CONVERTER NOTE: Moved:", lines[0]);
        Assert.True(CPlusPlusToCSharpConvert.Message.IsConversionMessage(lines[0]));
    }

    [Fact]
    public void FreeEditionStaysOnAndLicenceBlockStartsOff()
    {
        Assert.True(Copyright_LorriVik_g31.Copyright_LorriVik_g36);
        Assert.True(ConversionState.IsLimitedEdition);
        // The limit is inclusive: a count equal to FreeEditionLineLimit is still allowed, and only
        // one line more reaches it.
        Assert.False(AppCore.LineLimitReached(AppCore.FreeEditionLineLimit));
        Assert.True(AppCore.LineLimitReached(AppCore.FreeEditionLineLimit + 1));
        Assert.NotEqual("", _g1288._g1297());
    }
}

[Collection("Options")]
public class MainPassStructureTests
{
    // a snippet conversion: main pass, then final pass without the line limit
    private static string Convert(string source, out bool foundEntryPoint)
    {
        ConversionReset.ClearPreviousConversion();
        ConversionState.IsSnippet = true;
        try
        {
            // IsSnippet is reset in the finally block so that later tests run the passes in file
            // mode.
            string code = MainPass.Execute(source, false, false, true, false, "", null, null, out foundEntryPoint, out _);
            return FinalPass.Execute(code, "", true);
        }
        finally { ConversionState.IsSnippet = false; }
    }

    /// <summary>
    /// Covers dropped virtual, override and final; base classes in parentheses; constructor,
    /// initializer-list order and destructor mapping; static methods; array parameters; catch-all
    /// handlers; and directives that are commented out or dropped.
    /// </summary>
    [Theory]
    [InlineData("class DerivedClass : public BaseClass\r\n{\r\npublic:\r\n\tvirtual void MethodOverrideOne() override\r\n\t{\r\n\t}\r\n\tvirtual void MethodOverrideTwo() final override\r\n\t{\r\n\t}\r\n};",
        "class DerivedClass(BaseClass):\r\n    def MethodOverrideOne(self):\r\n        pass\r\n    def MethodOverrideTwo(self):\r\n        pass")]
    [InlineData("class A : public B\r\n{\r\n\tint v;\r\n\tA(int i = 0) : v(i), B(i)\r\n\t{\r\n\t}\r\n\t~A()\r\n\t{\r\n\t}\r\n\tstatic int Count(void)\r\n\t{\r\n\t\treturn 1;\r\n\t}\r\npublic:\r\n\tvirtual void F() = 0;\r\n};",
        "class A(B):\r\n    def __init__(self, i=0):\r\n        # instance fields found by C++ to Python Converter:\r\n        self._v = 0\r\n\r\n        self._v = i\r\n        super().__init__(i)\r\n    def close(self):\r\n        pass\r\n    @staticmethod\r\n    def _Count():\r\n        return 1\r\n    def F(self):\r\n        pass")]
    [InlineData("void G(int a[2], char *b[], int c[2][3] = 0)\r\n{\r\n}", "def G(a, b, c=0):\r\n    pass")]
    [InlineData("void F()\r\n{\r\n\ttry\r\n\t{\r\n\t}\r\n\tcatch (...)\r\n\t{\r\n\t\t// ignored\r\n\t}\r\n}",
        "def F():\r\n    try:\r\n        pass\r\n    except:\r\n        # ignored\r\n        pass")]
    [InlineData("#include <vector>\r\n#ifdef X\r\nint y = 1;\r\n#endif",
        "# C++ TO PYTHON CONVERTER TASK: There is no preprocessor in Python:\r\n##ifdef X\r\ny = 1\r\n##endif")]
    public void ClassesMethodsAndDirectivesGetPythonStructure(string source, string expected) =>
        Assert.Equal(expected, Convert(source, out _));

    [Fact]
    public void EntryPointIsFoundAndStaticMembersFollowTheCode()
    {
        // The out-of-class static definition C::count is written after the converted code as a
        // class attribute assignment.
        string result = Convert("class C\r\n{\r\n};\r\nint C::count = 5;\r\nint main()\r\n{\r\n\tf(1);\r\n}", out bool foundEntryPoint);
        Assert.True(foundEntryPoint);
        Assert.EndsWith("def main():\r\n    f(1)\r\nC.count = 5", result);
    }

    /// <summary>
    /// Builds FreeEditionLineLimit + 20 numbered lines: in file mode the notice comes first, line
    /// FreeEditionLineLimit is the last one kept, and a closing message ends the output.
    /// </summary>
    [Fact]
    public void FileOutputStopsAtTheFreeEditionLineLimit()
    {
        ConversionReset.ClearPreviousConversion();
        string code = string.Join("\r\n", Enumerable.Range(1, AppCore.FreeEditionLineLimit + 20).Select(i => "x" + i + " = " + i));
        string result = FinalPass.Execute(code, "file.cpp");
        Assert.StartsWith(AppCore.LimitedEditionNotice, result);
        Assert.Contains("x" + AppCore.FreeEditionLineLimit + " = ", result);
        Assert.DoesNotContain("x" + (AppCore.FreeEditionLineLimit + 1) + " = ", result);
        Assert.EndsWith("stops converting after " + AppCore.FreeEditionLineLimit + " lines of code.", result);
        ConversionState.IsSnippet = true;
        // The same code run as a snippet keeps every line and carries no Free Edition text.
        try { Assert.DoesNotContain("Free Edition", FinalPass.Execute(code, "", true)); }
        finally { ConversionState.IsSnippet = false; }
    }
}

public class ConverterCommentTests
{
    /// <summary>
    /// A catalogued issue kind is turned into its stored text with its NOTE or TASK category, while
    /// a plain string becomes a TASK comment.
    /// </summary>
    [Theory]
    [InlineData(ConversionIssueKind.StaticLocalVariableMoved, "// C++ TO PYTHON CONVERTER NOTE: This static local variable declaration (not allowed in Python) has been moved just prior to the method:")]
    [InlineData(ConversionIssueKind.IncludeFileNotFound, "// C++ TO PYTHON CONVERTER TASK: Include file not found:")]
    [InlineData("There is no preprocessor in Python:", "// C++ TO PYTHON CONVERTER TASK: There is no preprocessor in Python:")]
    public void IssuesBecomeCommentsWithTheCataloguedTextAndKind(object issue, string expected)
    {
        var lines = new List<string> { "x = 1;" };
        ConversionProgress.InsertCommentAbove(lines, 0, issue);
        Assert.Equal(expected, lines[0]);
    }
}
