/*
 * Exercises three kinds of conversion: a char array initializer, container declarations run
 * through the full Converted.Python pipeline, and user-configured free-function replacements
 * applied by CallConverter. The option tests share the static OptionsStore.FunctionReplacements
 * list. Each test clears that list, adds one entry and clears it again. Tests in the Options
 * collection run one at a time, so one test's entry is never seen by another.
 */
using System.Collections.Generic;
using CPlusToPythonLogic;
using CPlusToPythonLogic.HelperFunctions;
using Xunit;

[Collection("Passes")]
public class StandardLibraryTests
{
    [Fact]
    public void CharArrayInitializerBecomesString()
    {
        string line = "s = new char[] {'h', 'i', '\\0'};";
        int start = 0, end = 1;
        // The trailing '\0' element is dropped, so the chars 'h' and 'i' become the literal "hi".
        PointerConversion.ConvertCharArrayDeclaration(ref line, ref start, ref end);
        Assert.Equal("s = \"hi\";", line);
    }

    // the containers take their Python types (ContainerTypes); an iterator outside a loop iterates its container, with a note
    [Theory]
    [InlineData("std::map<std::string, int> m;", "    m = {}")]
    [InlineData("unordered_map<int, int> m;", "    m = {}")]
    [InlineData("std::vector<int>::iterator it = v.begin();", "# C++ TO PYTHON CONVERTER TASK: Iterators are only converted within the context of 'while' and 'for' loops:\r\n    it = iter(v)")]
    [InlineData("std::map<int, int>::const_iterator it = m.cbegin();", "    it = iter(m.items())")]
    public void ContainerDeclarationsBecomePythonCollections(string declaration, string expected)
    {
        // The declaration is wrapped in a function body with CRLF breaks, so expected lines carry
        // four-space indentation. An iterator declared outside a loop gets a task note on the line
        // above, and a map's const_iterator iterates m.items().
        Assert.Contains(expected, Converted.Python("void f()\r\n{\r\n    " + declaration + "\r\n}\r\n"));
    }
}

[Collection("Options")]
public class StandardLibraryOptionTests
{
    // free function replacements the user specified, applied at the end of the conversion
    [Theory]
    [InlineData(true, false, "", "n = strlen(s);", "n = s.Length;")]
    [InlineData(true, true, "", "n = strlen(s);", "n = s.Length();")]
    [InlineData(false, true, "", "n = strlen(s);", "n = Text.Length(s);")]
    [InlineData(false, true, "std", "n = std::strlen(s);", "n = Text.Length(s);")]
    [InlineData(false, true, "std", "n = strlen(s);", "n = strlen(s);")]
    [InlineData(false, true, "", "n = std::strlen(s);", "n = std::strlen(s);")]
    public void FreeFunctionReplacementIsApplied(bool instance, bool method, string namespaceName, string line, string expected)
    {
        OptionsStore.FunctionReplacements.Clear();
        // With instance set, the sole argument becomes the receiver, giving s.Length, with
        // parentheses added when method is also set. Without instance, Text prefixes the call, as
        // in Text.Length(s). With namespace std only std::strlen is replaced, and with an empty
        // namespace a std:: qualified call is left alone.
        OptionsStore.FunctionReplacements.Add(new FunctionReplacementData("strlen", namespaceName, 1, 1, instance, method, "Length", "Text", 1));
        CallConverter.ConvertCalls(ref line);
        OptionsStore.FunctionReplacements.Clear();
        Assert.Equal(expected, line);
    }

    [Fact]
    public void ReplacementOfAFunctionTheConverterMapsReplacesTheWholeCall()
    {
        OptionsStore.FunctionReplacements.Clear();
        // sqrt is otherwise mapped to math.sqrt; the asserts show the configured call wins and no
        // math. prefix remains. The finally block clears the list even if the conversion or an
        // assert throws.
        OptionsStore.FunctionReplacements.Add(new FunctionReplacementData("sqrt", "", 1, 1, false, true, "sq_root", "MyMath", 0));
        try
        {
            string python = Converted.Python("double root(double x)\r\n{\r\n    return sqrt(x);\r\n}", "root.cpp");
            Assert.Contains("    return MyMath.sq_root(x)", python);
            Assert.DoesNotContain("math.", python);
        }
        finally
        {
            OptionsStore.FunctionReplacements.Clear();
        }
    }

    [Fact]
    public void FreeFunctionReplacementNeedsTheExpectedArgumentCount()
    {
        OptionsStore.FunctionReplacements.Clear();
        OptionsStore.FunctionReplacements.Add(new FunctionReplacementData("strlen", "", 1, 1, true, false, "Length", "", 1));
        // Matching checks the argument count as well as the name. The entry expects one argument,
        // so the two-argument strlen below stays unchanged.
        Assert.True(ConversionMethodsReplacementFunctions.FunctionShouldBeReplaced("strlen", 1));
        Assert.False(ConversionMethodsReplacementFunctions.FunctionShouldBeReplaced("strlen", 2));
        string line = "n = strlen(s, 4);";
        CallConverter.ConvertCalls(ref line);
        OptionsStore.FunctionReplacements.Clear();
        Assert.Equal("n = strlen(s, 4);", line);
    }
}
