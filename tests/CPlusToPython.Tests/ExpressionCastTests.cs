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
}
