/*
 * Checks the static scanning helpers directly, using plain strings or lists of lines and comparing
 * the results. The helpers cover reading identifiers forward and backward from a position,
 * recognising numeric literals, and finding the value type of literals and type names. They also
 * cover handling template argument lists, finding where blocks end, searching following lines, and
 * splitting declarations into type, name, modifiers and initialisers.
 */
using Xunit;

// The identifier, literal, type, block and declaration scanning that the passes rest on.
public class DeclarationScanningTests
{
    /// <summary>
    /// Forward reads start at the given index. At 3 the qualified read takes the whole
    /// 'std::vector' while the simple read stops at 'std'. Leading spaces are skipped before
    /// 'count', and a '(' gives the empty string for both reads.
    /// </summary>
    [Theory]
    [InlineData("x = std::vector<int>()", 3, "std::vector", "std")]
    [InlineData("  count+1", 0, "count", "count")]
    [InlineData("a::b::c;", 0, "a::b::c", "a")]
    [InlineData("(", 0, "", "")]
    public void IdentifierAfterAPosition(string text, int start, string qualified, string simple)
    {
        Assert.Equal(qualified, IdentifierScanner.ReadQualifiedIdentifier(text, start));
        Assert.Equal(simple, IdentifierScanner.ReadSimpleIdentifier(text, start));
    }

    /// <summary>
    /// With end -1 the expected names are the last ones in the text, even with the trailing space
    /// in 'x + y '. At 7 in 'new Foo (' the index is the space after Foo, and Foo is still found.
    /// The simple read keeps only the last segment, so 'ns::Type' gives 'Type'.
    /// </summary>
    [Theory]
    [InlineData("return ns::Type", -1, "ns::Type", "Type")]
    [InlineData("new Foo (", 7, "Foo", "Foo")]
    [InlineData("x + y ", -1, "y", "y")]
    public void IdentifierEndingAtAPosition(string text, int end, string qualified, string simple)
    {
        Assert.Equal(qualified, IdentifierScanner.ReadQualifiedIdentifierBefore(text, end));
        Assert.Equal(simple, IdentifierScanner.ReadSimpleIdentifierBefore(text, end));
    }

    /// <summary>
    /// The index points at the name after the qualifier: 7 is the 'R' of Red and 4 is the 'm' of
    /// member. Both '::' and '.' count as qualifiers. The qualifier is then read backward from the
    /// position just before qualifierEnd.
    /// </summary>
    [Theory]
    [InlineData("Color::Red", 7, true, "Color")]
    [InlineData("obj.member", 4, true, "obj")]
    [InlineData("x = Red", 4, false, "")]
    public void QualifiedIdentifier(string text, int index, bool qualified, string qualifier)
    {
        Assert.Equal(qualified, IdentifierScanner.HasQualifierBefore(text, index, out int qualifierEnd));
        Assert.Equal(qualifier, qualified ? IdentifierScanner.ReadQualifiedIdentifierBefore(text, qualifierEnd - 1) : "");
    }

    /// <summary>
    /// A name may start with '::' and contain '::' between its parts. It may not start with a
    /// digit, end with '::' or contain a space.
    /// </summary>
    [Theory]
    [InlineData("std::string", true)]
    [InlineData("::global", true)]
    [InlineData("_name2", true)]
    [InlineData("2name", false)]
    [InlineData("a::", false)]
    [InlineData("a b", false)]
    public void ValidIdentifiers(string name, bool valid) => Assert.Equal(valid, IdentifierScanner.IsQualifiedIdentifier(name));

    /// <summary>
    /// The literal must open the text and is taken up to the first character that cannot belong to
    /// it. This holds for hex with a suffix, an exponent with a float suffix, digit separators with
    /// UL, binary, and a leading dot. IsNumericLiteral is checked on the extracted literal, or on
    /// the whole text when none was found, so 'x1' must be rejected as a whole.
    /// </summary>
    [Theory]
    [InlineData("0x1Fu + 1", "0x1Fu")]
    [InlineData("1.5e-3f)", "1.5e-3f")]
    [InlineData("10'000UL;", "10'000UL")]
    [InlineData("0b101 ", "0b101")]
    [InlineData(".5", ".5")]
    [InlineData("x1", "")]
    public void NumericLiteralAtTheStart(string text, string literal)
    {
        Assert.Equal(literal, NumericLiterals.LeadingNumericLiteral(text));
        Assert.Equal(literal.Length > 0, NumericLiterals.IsNumericLiteral(literal.Length > 0 ? literal : text));
    }

    /// <summary>
    /// Only a literal at the very end counts. 'value' gives the empty string.
    /// </summary>
    [Theory]
    [InlineData("x = a + 42", "42")]
    [InlineData("y = 3.25f", "3.25f")]
    [InlineData("value", "")]
    public void NumericLiteralAtTheEnd(string text, string literal) => Assert.Equal(literal, NumericLiterals.TrailingNumericLiteral(text));

    /// <summary>
    /// The enum result is compared by its name. The cases expect '0x10L' to map to Int, a quoted
    /// string to map to std::string, and a plain name to None with an empty type name.
    /// </summary>
    [Theory]
    [InlineData("true", "Boolean", "bool")]
    [InlineData("'a'", "Char", "char")]
    [InlineData("42", "Int", "int")]
    [InlineData("42UL", "UnsignedLong", "unsigned long")]
    [InlineData("0x10L", "Int", "int")]
    [InlineData("1.5", "Double", "double")]
    [InlineData("1e3F", "Float", "float")]
    [InlineData("\"text\"", "String", "std::string")]
    [InlineData("name", "None", "")]
    public void ValueTypeOfALiteral(string value, string type, string typeName)
    {
        Assert.Equal(type, BasicTypeRules.GetLiteralValueType(value).ToString());
        Assert.Equal(typeName, BasicTypeRules.GetLiteralTypeName(value, true));
    }

    /// <summary>
    /// 'const' and 'signed' do not change the result, so 'signed char' is Char. A user type such as
    /// Widget gives None.
    /// </summary>
    [Theory]
    [InlineData("const unsigned long", "UnsignedLong")]
    [InlineData("signed char", "Char")]
    [InlineData("std::string", "String")]
    [InlineData("Widget", "None")]
    public void ValueTypeOfATypeName(string typeName, string type) => Assert.Equal(type, BasicTypeRules.GetBasicType(typeName).ToString());

    /// <summary>
    /// Char to Int and Int to Int fit without a cast. UnsignedLong to Short and Double to Int do
    /// not. Enum names are parsed so the theory data can stay strings.
    /// </summary>
    [Theory]
    [InlineData("Char", "Int", true)]
    [InlineData("Int", "Int", true)]
    [InlineData("UnsignedLong", "Short", false)]
    [InlineData("Double", "Int", false)]
    public void IntegralValuesWidenWithoutACast(string from, string to, bool fits) => Assert.Equal(fits, BasicTypeRules.FitsWithoutCast(Enum.Parse<BasicValueType>(from), Enum.Parse<BasicValueType>(to)));

    /// <summary>
    /// Only top-level commas count, so '&lt;int, std::map&lt;K, V&gt;&gt;' has two arguments and
    /// its first is 'int'. 'std::pair&lt;A, B&gt;' has no outer angle brackets, so it counts as one
    /// argument and is returned whole. The empty string gives zero and empty.
    /// </summary>
    [Theory]
    [InlineData("<int, std::map<K, V>>", 2, "int")]
    [InlineData("std::pair<A, B>", 1, "std::pair<A, B>")]
    [InlineData("", 0, "")]
    public void TemplateArguments(string arguments, int count, string first)
    {
        Assert.Equal(count, TemplateArgumentText.CountTemplateArguments(arguments));
        Assert.Equal(first, TemplateArgumentText.FirstTemplateArgument(arguments));
    }

    /// <summary>
    /// Angle brackets that enclose a template list are cut out of the line in place, nested ones
    /// included. Comparisons joined by &amp;&amp; and the shift operator '&lt;&lt;' are left
    /// untouched.
    /// </summary>
    [Theory]
    [InlineData("std::vector<std::pair<int, int>> v = x;", "std::vector v = x;")]
    [InlineData("if (a < b && c > d)", "if (a < b && c > d)")]
    [InlineData("x = a << 2;", "x = a << 2;")]
    public void TemplateArgumentListsAreNotOperators(string line, string expected)
    {
        TemplateArgumentText.RemoveTemplateArgumentLists(ref line);
        Assert.Equal(expected, line);
    }

    /// <summary>
    /// The if chain ends at index 10, the brace closing the else, so h() at 11 is outside it. The
    /// '}' inside the string literal at index 2 does not end the block, since the for-block search
    /// from 0 stops at index 3. IsDoWhileLine tells the closing 'while' of a do loop from an
    /// opening 'do' that has a statement after it on the same line.
    /// </summary>
    [Fact]
    public void BlockEndIncludesTheElseParts()
    {
        var lines = new List<string> { "if (a)", "{", "  f(\"}\");", "}", "else if (b)", "{", "  g();", "}", "else", "{", "}", "h();" };
        Assert.Equal(10, StatementBlocks.FindIfStatementEnd(lines, 0));
        Assert.Equal(3, StatementBlocks.FindForBlockEnd(lines, 0));
        Assert.True(StatementBlocks.IsElseIfLine("} else if (x)"));
        Assert.True(StatementBlocks.IsDoWhileLine("} while (x);", out bool isWhile, out _) && isWhile);
        Assert.True(StatementBlocks.IsDoWhileLine("do { f();", out isWhile, out bool statementFollows) && !isWhile && statementFollows);
    }

    /// <summary>
    /// Braces are added recursively: the while body is an if whose own single-statement body is
    /// braced too. Each brace pair takes the indentation of its controlling line, and g() stays
    /// after the outer closing brace.
    /// </summary>
    [Fact]
    public void SingleStatementBodyGetsBraces()
    {
        var lines = new List<string> { "  while (x)", "    if (y)", "      f();", "  g();" };
        FollowingLineSearch.AddBracesToSingleStatementBlock(lines, 0);
        Assert.Equal(new[] { "  while (x)", "  {", "    if (y)", "    {", "      f();", "    }", "  }", "  g();" }, lines);
    }

    /// <summary>
    /// 'p ++' and 'q [0]' match patterns written without the space, and a match on the start line
    /// returns that line's index. By default the search stops at the '}' that closes the function,
    /// so 'q[' on index 5 is found only when the last argument is true. Even then, text after '//'
    /// on index 5 does not make 'p[' match. FindFollowingLineStartingWith with that flag finds
    /// 'void ' on index 3.
    /// </summary>
    [Fact]
    public void SearchesStopAtTheEndOfTheFunction()
    {
        var lines = new List<string> { "int* p = values;", "p ++;", "}", "void other()", "{", "q [0] = 1; // p [1]", "}" };
        Assert.True(FollowingLineSearch.FindInFollowingLines(lines, new List<string> { "p++", "p+=" }, 1, false, false, out int found, false) && found == 1);
        Assert.False(FollowingLineSearch.FindInFollowingLines(lines, "q[", 1, false, false, out _));
        Assert.True(FollowingLineSearch.FindInFollowingLines(lines, "q[", 1, false, false, out found, "", true) && found == 5);
        Assert.False(FollowingLineSearch.FindInFollowingLines(lines, "p[", 3, false, false, out _, "", true));
        Assert.True(FollowingLineSearch.FindFollowingLineStartingWith(lines, "void ", 0, false, true, out found, "", true) && found == 3);
    }

    /// <summary>
    /// const is dropped while multiword types are kept, and the pointer star is stripped but
    /// template arguments stay. The type stops before the class qualifier in 'Counter::count'. In
    /// these cases isResolved is true for the built-in types and false for std::vector&lt;int&gt;,
    /// Widget and a plain call.
    /// </summary>
    [Theory]
    [InlineData("const unsigned long long total = 0;", "unsigned long long", true)]
    [InlineData("std::vector<int> *items;", "std::vector<int>", false)]
    [InlineData("Widget w(1, 2);", "Widget", false)]
    [InlineData("int Counter::count = 0;", "int", true)]
    [InlineData("foo();", "", false)]
    public void DeclaredType(string line, string typeName, bool resolved)
    {
        Assert.Equal(typeName, DeclarationTypes.GetDeclaredType(line, out bool isResolved));
        Assert.Equal(resolved, isResolved);
    }

    /// <summary>
    /// The three removals edit the same line in order: attributes such as [[nodiscard]] and
    /// alignas(16), then constexpr, then mutable. static survives, and the result is compared after
    /// trimming.
    /// </summary>
    [Theory]
    [InlineData("[[nodiscard]] static constexpr int x = 1;", "static int x = 1;")]
    [InlineData("alignas(16) mutable float v;", "float v;")]
    public void AttributesAndModifiersAreRemoved(string line, string expected)
    {
        DeclarationParts.RemoveAttributeSpecifiers(ref line);
        DeclarationParts.RemoveConstexpr(ref line, false);
        DeclarationParts.RemoveStorageModifiers(ref line, false, false);
        Assert.Equal(expected, line.Trim());
    }

    /// <summary>
    /// With two declarators, the first comes back as name, type and a rewritten line that loses
    /// static and const but keeps its indentation. 'b = 2' is returned as the remainder. A member
    /// function declaration such as 'int area() const;' is reported as skipped.
    /// </summary>
    [Fact]
    public void MemberDeclarationIsSplitIntoItsParts()
    {
        string line = "    static const int a = 1, b = 2;";
        DeclarationParts.ParseMemberDeclaration(ref line, "Box", "", new List<string>(), 0, out string name, out string type, out string remainder,
            out bool isStatic, out _, out bool isConstant, out _, out bool skipped, out _);
        Assert.False(skipped);
        Assert.Equal(("a", "int", "b = 2", "    int a = 1;"), (name, type, remainder, line));
        Assert.True(isStatic && isConstant);
        string method = "int area() const;";
        DeclarationParts.ParseMemberDeclaration(ref method, "Box", "", new List<string>(), 0, out _, out _, out _, out _, out _, out _, out _, out skipped, out _);
        Assert.True(skipped);
    }

    /// <summary>
    /// Nested brace initialisers become nested bracket lists while the dimensions stay on the name.
    /// For a character array set from a string literal, SimplifyStringDeclarator drops the pointer
    /// star and the size.
    /// </summary>
    [Fact]
    public void ArrayInitializerBecomesAList()
    {
        string declarator = "grid[2][2] = {{1, 2}, {3, 4}}";
        DeclarationParts.ConvertArrayInitializer(ref declarator, "[2][2]", "int", "", false);
        Assert.Equal("grid[2][2] = [[1, 2], [3, 4]]", declarator);
        string text = "*name[20] = \"abc\"";
        DeclarationParts.SimplifyStringDeclarator(ref text);
        Assert.Equal("name = \"abc\"", text.Trim());
    }
}
