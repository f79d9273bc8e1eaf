/*
 * Converts single statements inside a small function and checks the Python line each one becomes,
 * for casts, allocated arrays and char array initialisers.
 */
using Xunit;

// Each kind of cast and allocated array, through the conversion (the first commit's CastConversion and ArrayConversion).
[Collection("Passes")]
public class ExpressionCastTests
{
    /// <summary>
    /// Indentation is shared static state. Four spaces is set here so the expected lines can be
    /// prefixed with exactly that.
    /// </summary>
    public ExpressionCastTests() => OutputFormatting.IndentText = "    ";

    [Theory]
    [InlineData("x = static_cast<int>(a + b);", "x = int(a + b)")]
    [InlineData("p = reinterpret_cast<Foo*>(c);", "p = c")]
    [InlineData("q = (Foo*) bar;", "q = bar")]
    [InlineData("s = (char*) buffer;", "s = str(buffer)")]
    [InlineData("s = String(\"abc\");", "s = \"abc\"")]
    [InlineData("p = reinterpret_cast<const char*>(buf);", "p = str(buf)")]
    [InlineData("n = (int)v.size();", "n = int(len(v))")]
    [InlineData("n = (int)obj.get();", "n = int(obj.get())")]
    [InlineData("return (int)d;", "return int(d)")]
    [InlineData("c = (a) && (b);", "c = (a) and (b)")]
    [InlineData("if (dynamic_cast<Derived*>(b) == nullptr)", "if not isinstance(b, Derived):")]
    [InlineData("r = dynamic_cast<Derived*>(b)->run();", "r = (b if isinstance(b, Derived) else None).run()")]
    [InlineData("values = new int[10];", "values = [0 for _ in range(10)]")]
    [InlineData("grid = new Cell[4];", "grid = [None for _ in range(4)]")]
    public void CastsAndAllocatedArraysBecomePython(string statement, string expected)
    {
        // The statement's line sits one level inside the function and ends with CR LF.
        Assert.Contains("    " + expected + "\r\n", Convert(statement));
    }

    [Fact]
    public void CharArraysAreStringsUnlessTheOptionKeepsThem()
    {
        Assert.Contains("    c = \"ab\"\r\n", Convert("char c[] = {'a', 'b', '\\0'};"));
        Options.CPlusPlus.ConvertCharacterArraysToStrings = false;
        // With the option off, the initialiser stays a list of chars. finally turns the option
        // back on.
        try { Assert.Contains("    c = ['a', 'b', '\\0']\r\n", Convert("char c[] = {'a', 'b', '\\0'};")); }
        finally { Options.CPlusPlus.ConvertCharacterArraysToStrings = true; }
    }

    /// <summary>
    /// The deeper g(); line after the statement gives statements such as the if a body.
    /// </summary>
    private static string Convert(string statement) => Converted.Python("void f()\r\n{\r\n    " + statement + "\r\n        g();\r\n}\r\n");
}
