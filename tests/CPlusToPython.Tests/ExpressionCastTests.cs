using Xunit;

// Each kind of cast, through the cast conversion as the passes call it.
public class ExpressionCastTests
{
    [Theory]
    [InlineData("static", "x = static_cast<int>(y);", "x = (int)y;")]
    [InlineData("static", "x = static_cast<int>(a + b);", "x = (int)(a + b);")]
    [InlineData("static", "p = static_cast<Foo*>(&bar);", "p = (Foo)bar;")]
    [InlineData("static", "q = (Foo*) bar;", "q = (Foo) bar;")]
    [InlineData("static", "s = (char*) buffer;", "s = (string) buffer;")]
    [InlineData("function", "x = int(y);", "x = (int)y;")]
    [InlineData("function", "x = int(a + b);", "x = (int)(a + b);")]
    [InlineData("function", "s = String(\"abc\");", "s = \"abc\";")]
    [InlineData("dynamic", "if (dynamic_cast<Derived*>(b) is not None)", "if (isinstance(b, Derived))")]
    [InlineData("dynamic", "if (dynamic_cast<Derived*>(b) is None)", "if (not isinstance(b, Derived))")]
    public void CastsBecomeTargetCasts(string kind, string line, string expected)
    {
        if (kind == "static")
            CastConversion.ConvertStaticCasts(ref line);
        else if (kind == "function")
            CastConversion.ConvertFunctionStyleCasts(ref line);
        else
            CastConversion.ConvertDynamicCasts(ref line);
        Assert.Equal(expected, line);
    }

    [Theory]
    // an allocated array becomes a list of default values; a char buffer stays for the string conversion
    [InlineData("values = new int[10];", "values = [0 for _ in range(10)];")]
    [InlineData("names = new std::string[n];", "names = [\"\" for _ in range(n)];")]
    [InlineData("grid = new Cell[4];", "grid = [None for _ in range(4)];")]
    [InlineData("buffer = new char[64];", "buffer = new char[64];")]
    public void AllocatedArraysBecomeLists(string line, string expected)
    {
        ArrayConversion.ConvertPointerArrays(ref line);
        Assert.Equal(expected, line);
    }
}
