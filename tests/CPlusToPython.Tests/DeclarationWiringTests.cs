using Xunit;

// The declaration scans and registries as a file conversion reaches them.
[Collection("Passes")]
public class DeclarationWiringTests
{
    public DeclarationWiringTests() => _g2200._g2215 = "    ";

    private static string ConvertFile(string code)
    {
        _g158._g3();
        var converter = new CppToPythonConverter(code, false, "main.cpp", false);
        converter.Convert();
        return converter.ConvertedCode;
    }

    [Fact]
    public void UserFunctionHidesLibraryFunctionOfSameName()
    {
        string python = ConvertFile("int atoi(const char* s)\r\n{\r\n    return 7;\r\n}\r\n\r\nint main()\r\n{\r\n    int v = atoi(\"12\");\r\n    return v;\r\n}\r\n");
        Assert.Contains("    v = atoi(\"12\")", python);
        Assert.DoesNotContain("int(\"12\")", python);
        ConvertFile("class Shape\r\n{\r\n};\r\n");
        Assert.True(DictionariesAndSets.AllClassNames.ContainsKey("Shape"));
    }
}
