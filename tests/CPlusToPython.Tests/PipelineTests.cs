using Xunit;

[Collection("Passes")]
public class PipelineTests
{
    [Fact]
    public void HelperClassesAreAppendedOnlyWhenUsedAndOnlyOnce()
    {
        HelperClassRegistry.ResetAll();
        string code = "x = 1";
        HelperClassRegistry.AppendUsedHelpers(ref code);
        Assert.Equal("x = 1", code);

        HelperClassRegistry.MarkUsed(HelperClassKind.RefObject);
        Assert.True(HelperClassRegistry.AnyUsed);
        HelperClassRegistry.AppendUsedHelpers(ref code);
        Assert.Contains("# Helper class added by " + AppCore.CurrentProductName, code);
        Assert.Contains("class RefObject:", code);
        Assert.DoesNotContain("class Arrays:", code);
        Assert.False(HelperClassRegistry.AnyUsed);

        HelperClassRegistry.MarkUsed(HelperClassKind.ArrayHelper);
        Assert.Equal("converter_arrays.py", Assert.Single(HelperClassRegistry.UsedHelpers).FileName);
        HelperClassRegistry.ResetAll();
    }
}

[Collection("Passes")]
public class EndToEndTests
{
    [Fact]
    public void SmallClassBecomesAPythonClass()
    {
        _g158._g3();
        string source = "#include <iostream>\r\n\r\nclass Counter\r\n{\r\nprivate:\r\n    int count;\r\npublic:\r\n    Counter(int start)\r\n    {\r\n        count = start;\r\n    }\r\n    void increment()\r\n    {\r\n        if (count >= 0 && true)\r\n            count++;\r\n    }\r\n    int get() const { return count; }\r\n};\r\n";
        var converter = new CppToPythonConverter(source, true, "", false);
        converter.Convert();
        string python = converter.ConvertedCode;
        Assert.Contains("class Counter:", python);
        Assert.Contains("    def __init__(self, start):", python);
        Assert.Contains("    def increment(self):", python);
        Assert.Contains("if count >= 0 and True:", python);
        Assert.Contains("count += 1", python);
        Assert.Contains("return count", python);
        Assert.DoesNotContain("{", python);
        Assert.DoesNotContain(";", python);
        Assert.DoesNotContain("#include", python);
    }
}
