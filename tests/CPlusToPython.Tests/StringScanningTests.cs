/*
 * Checks the text-scanning helpers the conversion passes build on. These cover splitting,
 * replacement and search that skip string, char and raw literals and comments, plus bracket
 * matching and nesting, comment and preprocessor line handling, literal classification and word
 * extraction. Each test calls one static helper on a literal input and compares the index, text or
 * flag it returns. Expected numbers are character positions counted from zero within the given
 * string.
 */
using Xunit;

public class StringScanningTests
{
    // splitting respects brackets, template arguments, literals and comments
    [Theory]
    [InlineData("int a, int b", "int a|int b")]
    [InlineData("f(a, b), g[1, 2], {3, 4}", "f(a, b)|g[1, 2]|{3, 4}")]
    [InlineData("std::map<int, int> m, int n", "std::map<int, int> m|int n")]
    [InlineData("\"a,b\", ',', c /* x, y */", "\"a,b\"|','|c /* x, y */")]
    [InlineData("a < b, c > d", "a < b|c > d")]
    public void SplitAtTopLevelCommas(string text, string expected)
    {
        // Commas inside parentheses, brackets, braces, template arguments, literals and comments
        // do not split. In "a < b, c > d" the angle signs are treated as comparisons, so that
        // comma splits. Parts are trimmed before comparing, so surrounding spaces are not checked.
        List<string> parts = CodeTextScanning.SplitAtTopLevel(text, ',', false);
        Assert.Equal(expected, string.Join("|", parts.Select(p => p.Trim())));
    }

    [Fact]
    public void SplitIntoLinesKeepsEmptyLines()
    {
        // CRLF, LF and lone CR each end a line, and the empty line between \r\n and \n is kept.
        Assert.Equal(new[] { "a", "", "b", "c" }, CodeTextScanning.SplitIntoLines("a\r\n\nb\rc"));
    }

    // whole-word replacement leaves literals, comments, longer names and members alone
    [Theory]
    [InlineData("x = NULL; s = \"NULL\"; // NULL", "NULL", "None", "x = None; s = \"NULL\"; // NULL")]
    [InlineData("int count = counter + count;", "count", "n", "int n = counter + n;")]
    [InlineData("c = 'a'; /* a */ a = 1;", "a", "b", "c = 'a'; /* a */ b = 1;")]
    [InlineData("pair<int> p; std::pair<int> q;", "pair<", "std::pair<", "std::pair<int> p; std::pair<int> q;")]
    [InlineData("RED; Color.RED; ns::RED; p->RED;", "RED", "Color.RED", "Color.RED; Color.RED; ns::RED; p->RED;")]
    public void WholeWordReplacementOutsideLiteralsAndComments(string code, string find, string replacement, string expected)
    {
        // Matches inside string literals, char literals and comments are left alone, and count is
        // not replaced within counter. A name preceded by ::, . or -> is skipped, so only the bare
        // RED and the unqualified pair< change.
        Assert.Equal(expected, CodeTextScanning.ReplaceToken(code, find, replacement, true, true));
    }

    [Theory]
    [InlineData("# define X", "# ", "#", false, true, "#define X")]
    [InlineData("#ElseIf A", "#elseif", "#If", false, false, "#If A")]
    [InlineData("#ElseIf A", "#elseif", "#If", false, true, "#ElseIf A")]
    [InlineData("puts(\"{}\"); x = {};", "{}", "\"\"", false, true, "puts(\"{}\"); x = \"\";")]
    public void ReplacementOutsideLiteralsHonoursCase(string code, string find, string replacement, bool wholeWord, bool matchCase, string expected)
    {
        // With matchCase false, #elseif matches #ElseIf; with it true nothing changes. The {}
        // inside the string literal is kept.
        Assert.Equal(expected, CodeTextScanning.ReplaceOutsideLiterals(code, find, replacement, wholeWord, matchCase));
    }

    // searches skip literals and comments; a search for a quote finds the opening quote
    [Theory]
    [InlineData("s = \"a=b\"; x = 1;", "=", 2)]
    [InlineData("// a = b\nx = 1;", "=", 11)]
    [InlineData("c = '\"'; s = \"x\";", "\"", 13)]
    [InlineData("R\"(a = b)\" x = 1", "=", 13)]
    [InlineData("int n = 1'000; m = 2;", "=", 6)]
    public void IndexOfUnquoted(string code, string find, int expected)
    {
        // The comment runs to the newline at index 8, so the = found is at 11. In the third case
        // the quote inside the char literal is skipped and index 13 is the opening quote of "x".
        // The raw string R"(a = b)" is skipped too, giving 13.
        Assert.Equal(expected, CodeTextScanning.IndexOfInCode(code, find, 0, true));
    }

    [Theory]
    [InlineData("int defined_x; defined(X)", "defined", 15)]
    [InlineData("/* const */ int const x", "const", 16)]
    [InlineData("constexpr int", "const", -1)]
    public void WholeWordSearch(string code, string word, int expected)
    {
        // defined_x at index 4 is a longer word, so the match is defined at 15. The const inside
        // the block comment is skipped, giving 16, and constexpr is no match.
        Assert.Equal(expected, CodeTextScanning.IndexOfWordInCode(code, word, 0, true));
    }

    // a token at a position: optional leading whitespace, case, and no run-on into a longer word
    [Theory]
    [InlineData("  #include <a.h>", "#include", true, true, true)]
    [InlineData("  #include <a.h>", "#include", false, true, false)]
    [InlineData("double x;", "do", false, true, false)]
    [InlineData("do {", "do", false, true, true)]
    [InlineData("#IF X", "#If", false, false, true)]
    public void TokenAtPosition(string line, string token, bool skipWhitespace, bool matchCase, bool expected)
    {
        // With skipWhitespace false the leading spaces make the match fail. "do" fails in "double"
        // because it runs on into a longer word, and with matchCase false #IF matches #If.
        Assert.Equal(expected, CodeTextScanning.HasTokenAt(line, 0, token, skipWhitespace, matchCase));
    }

    // statement classification of the passes rests on the token tests
    [Theory]
    [InlineData("do {", true)]
    [InlineData("double d = 1;", false)]
    public void ControlStatements(string statement, bool control)
    {
        // double is not taken as the do keyword because the token test rejects run-on words.
        Assert.Equal(control, Common.IsControlStatement(statement));
    }

    [Theory]
    [InlineData("class Widget : public Base", true)]
    [InlineData("void f(class Widget* w)", false)]
    [InlineData("std::vector<class Widget> items", false)]
    public void ClassHeadersAreNotInsideBrackets(string statement, bool expected)
    {
        // A class keyword inside parentheses or template angle brackets does not make a class
        // header.
        Assert.Equal(expected, Common.IsClassHeader(statement));
    }

    [Theory]
    [InlineData("folder/file.H", true)]
    [InlineData("folder/file.cpp", false)]
    public void HeaderFilesAreRecognisedByTheirEnding(string path, bool expected)
    {
        // The uppercase .H ending counts as a header, so the extension check ignores case.
        Assert.Equal(expected, IncludeFileHelper.IsHeaderFile(path));
    }

    // bracket matching skips literals and nested brackets; angle brackets are not confused with '->' or comparisons
    [Theory]
    [InlineData("f(a, \")\", g(b)) + 1", 1, 14)]
    [InlineData("x[i[0]]", 1, 6)]
    [InlineData("{ '}', { } }", 0, 11)]
    [InlineData("f(a", 1, -1)]
    [InlineData("vector<map<int, p->x>> v", 6, 21)]
    [InlineData("if (a < b) c = d > e;", 5, -1)]
    public void ClosingBracket(string code, int open, int expected)
    {
        // The angle matcher is chosen when the opening character is '<'. In the first case the
        // quoted ) is skipped and g(b) nests, so the match is 14. In the vector case the > of ->
        // at 18 is not counted; the inner list closes at 20 and the outer at 21. An unclosed
        // bracket gives -1.
        int close = code[open] == '<' ? BracketMatching.ClosingAngleBracketIndex(code, open) : BracketMatching.ClosingBracketIndex(code, open);
        Assert.Equal(expected, close);
    }

    [Theory]
    [InlineData("f(a, \"(\", g(b))", 14, 1)]
    [InlineData("map<int, vector<int>>", 20, 3)]
    [InlineData("a[2][3]", 6, 4)]
    public void OpeningBracket(string code, int close, int expected)
    {
        // The "(" inside quotes is skipped when walking back from 14. For a[2][3] the result is
        // the opener of the last group only, 4, not the start of the chain.
        Assert.Equal(expected, BracketMatching.OpeningBracketIndex(code, close));
    }

    [Fact]
    public void ArrayBracketsChainAndRank()
    {
        const string declaration = "int grid[2][3] = {}";
        // From the last ] at 13 the chain start is the first [ at 8, and two bracket groups from
        // there give rank 2. TextInsideBrackets keeps the inner spaces, which the trimmed variant
        // removes.
        Assert.Equal(8, BracketMatching.BracketChainStart(declaration, 13));
        Assert.Equal(2, BracketMatching.BracketGroupCount(declaration, 8));
        Assert.Equal(" a, b ", BracketMatching.TextInsideBrackets("f( a, b )", 1));
        Assert.Equal("a, b", BracketMatching.TrimmedTextInsideBrackets("f( a, b )", 1));
    }

    [Theory]
    [InlineData("f(x, map<int, int> m)", 14, "Round", true)]
    [InlineData("f(x, map<int, int> m)", 14, "Angle", true)]
    [InlineData("f(x) + y", 7, "Round", false)]
    [InlineData("a < b && c", 9, "Angle", false)]
    public void InsideBrackets(string code, int index, string type, bool expected)
    {
        // Index 14 is inside both the parentheses and map's template arguments. y at 7 is after
        // the closing parenthesis, and the lone < in "a < b" is a comparison, so c is not inside
        // angle brackets.
        Assert.Equal(expected, Brackets.IsInside(code, index, Enum.Parse<BracketType>(type)));
    }

    [Fact]
    public void EnclosingTemplateArgumentList()
    {
        const string line = "std::vector<std::function<void()>> handlers;";
        // Index 27 lies in the inner list <void()>, so the innermost opener 25 is reported rather
        // than 11. Index 40 falls in handlers, past both closers.
        Assert.True(BracketMatching.IsInsideBracket(line, 27, BracketShape.Angle, out int open));
        Assert.Equal(25, open);
        Assert.Equal(11, BracketMatching.EnclosingBracketIndex(line, 12, BracketShape.Angle));
        Assert.False(BracketMatching.IsInsideBracket(line, 40, BracketShape.Angle));
    }

    [Fact]
    public void ContinuedPreprocessorLinesAreJoinedKeepingLineNumbers()
    {
        string code = "#define MAX(a, b) \\\r\n    ((a) > (b) ? (a) : (b))\r\nint x; \\\r\nint y;";
        // The backslash-continued define is joined into one line and an empty line takes the
        // continuation's place, so later lines keep their numbers. A trailing backslash on an
        // ordinary code line is left as is.
        StringHelper.PreProcessCodeToIdentifyNextBlockOfIncludesAndNamespaces(ref code);
        Assert.Equal(new[] { "#define MAX(a, b) ((a) > (b) ? (a) : (b))", "", "int x; \\", "int y;" }, StringHelper.SmartSplit(code));
    }

    // comment extraction leaves comment markers inside literals alone
    [Theory]
    [InlineData("x = 1; // one", "x = 1;", " one")]
    [InlineData("s = \"http://a\"; // url", "s = \"http://a\";", " url")]
    [InlineData("y = 2; /* two */", "y = 2;", " two ")]
    [InlineData("z = /* inline */ 3;", "z = /* inline */ 3;", "")]
    public void TrailingCommentIsExtracted(string line, string expectedLine, string expectedComment)
    {
        // // inside the string literal is not a comment. Text before a removed comment is trimmed,
        // and the comment keeps its inner spaces without markers. A block comment followed by code
        // stays in the line with an empty comment.
        CommentHandling.ExtractEndOfLineComment(ref line, out string comment);
        Assert.Equal(expectedLine, line);
        Assert.Equal(expectedComment, comment);
    }

    [Fact]
    public void DisabledBranchIsRemovedUpToItsElse()
    {
        var lines = new List<string> { "#if 0", "a();", "#ifdef X", "b();", "#endif", "# else", "c();", "#endif" };
        // The #ifdef/#endif pair is counted as nested, so the inner #endif does not end the
        // branch. Lines up to "# else" become ignore, while the #if 0 line, the else branch and
        // the final #endif stay.
        CommentHandling.RemoveDisabledBranch(lines, 0);
        Assert.Equal(new[] { "#if 0", "ignore", "ignore", "ignore", "ignore", "# else", "c();", "#endif" }, lines);
    }

    [Fact]
    public void CommentedOutLineKeepsIndentation()
    {
        // The slashes go after the indentation, and IndentationWithCommentSlashes returns that
        // indentation plus // only.
        Assert.Equal("    //return x;", CommentHandling.ToCommentedText("    return x;"));
        Assert.Equal("  //", CodeTextScanning.IndentationWithCommentSlashes("  //#define X 1"));
    }

    [Fact]
    public void MacroDefinitionSpacingIsSimplifiedOutsideLiterals()
    {
        string line = "  #define  NAME \t \"a  b\"   ";
        // Whitespace runs between tokens collapse to single spaces and trailing space is removed.
        // The leading indentation and the spaces inside the string literal are kept.
        CodeTextScanning.TidyMacroDefinitionSpacing(ref line);
        Assert.Equal("  #define NAME \"a  b\"", line);
    }

    // literal helpers used when walking expressions
    [Theory]
    [InlineData("\"a\\\"b\" + c", 0, 5)]
    [InlineData("'\\''", 0, 3)]
    [InlineData("\"open", 0, -1)]
    public void ClosingQuote(string code, int open, int expected)
    {
        // The escaped quote at 3 is skipped, so the string closes at 5. The char literal '\''
        // closes at 3, and an unterminated string gives -1.
        Assert.Equal(expected, CodeTextScanning.StringLiteralEnd(code, open));
    }

    [Theory]
    [InlineData("'x'", true, false, false)]
    [InlineData("\"abc\"", false, true, false)]
    [InlineData("\"a\" + \"b\"", false, false, false)]
    [InlineData("0x1Fu", false, false, true)]
    [InlineData("1.5e-3f", false, false, true)]
    [InlineData("x1", false, false, false)]
    public void LiteralKinds(string expression, bool isChar, bool isString, bool isNumber)
    {
        // Two strings joined by + are not a single literal. Hex with a suffix and an exponent with
        // a suffix both count as numbers, while x1 does not.
        Assert.Equal(isChar, CodeTextScanning.IsCharLiteral(expression));
        Assert.Equal(isString, CodeTextScanning.IsSingleStringLiteral(expression));
        Assert.Equal(isNumber, CodeTextScanning.IsNumberLiteral(expression));
    }

    [Fact]
    public void AdjacentAndPrefixedStringLiteralsAreOneString()
    {
        // An L-prefixed literal followed by an adjacent literal is one string; a + with a variable
        // is not.
        Assert.True(CodeTextScanning.IsStringLiteralSequence("L\"a\" \"b\""));
        Assert.False(CodeTextScanning.IsStringLiteralSequence("\"a\" + b"));
    }

    [Theory]
    [InlineData("std::vector<int> values", -1, "values", "values")]
    [InlineData("x = ns::Type.member ", -1, "member", "ns::Type.member")]
    public void LastWords(string text, int end, string lastWord, string lastQualified)
    {
        // The trailing space is skipped. The qualified form keeps :: and . parts, while the
        // template type before values is not included.
        Assert.Equal(lastWord, WordHelper.GetLastWord(text, end));
        Assert.Equal(lastQualified, WordHelper.GetLastQualifiedWord(text, end));
    }

    [Fact]
    public void FirstQualifiedWordAndIdentifier()
    {
        // Leading spaces are skipped and the :: qualification is kept.
        Assert.Equal("std::string", WordHelper.GetFirstQualifiedWord("  std::string s;", 0));
        Assert.True(WordHelper.IsIdentifier("_name1"));
        Assert.False(WordHelper.IsIdentifier("1name"));
    }
}
