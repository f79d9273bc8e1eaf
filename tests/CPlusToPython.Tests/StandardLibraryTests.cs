using System.Collections.Generic;
using CPlusToPythonLogic;
using CPlusToPythonLogic.HelperFunctions;
using Xunit;

public class StandardLibraryTests
{
    // reference parameters: a dereferenced pointer or reference parameter becomes the RefObject's value
    [Theory]
    [InlineData("y = *x + 1;", "y = x.arg_value + 1;", true)]
    [InlineData("y = a * x;", "y = a * x;", false)]
    [InlineData("y = *x[2];", "y = *x[2];", false)]
    public void DereferencedReferenceParameterBecomesArgValue(string phrase, string expected, bool replaced)
    {
        Assert.Equal(replaced, CSharpToPythonReferenceParameters.RemovePreviousReferenceParamAsterisksExceptMemberAccess(ref phrase, "x"));
        Assert.Equal(expected, phrase);
    }

    [Fact]
    public void AddressOfArgumentsAreRecordedPerCalledFunction()
    {
        string phrase = "swap(&a, b, &c);";
        var groupings = new Dictionary<string, List<int>>();
        CSharpToPythonReferenceParameters.RefParamConversionOtherThanDereference(ref phrase, groupings);
        Assert.Equal("swap(a, b, c);", phrase);
        Assert.Equal(new List<int> { 0, 2 }, groupings["swap"]);
    }

    [Fact]
    public void PointerTypeArgumentsLoseTheirAsterisk()
    {
        string phrase = "std::vector<Node*> nodes;";
        CSharpToPythonReferenceParameters.RemoveTypeArgumentPointers(ref phrase);
        Assert.Equal("std::vector<Node> nodes;", phrase);
    }

    [Fact]
    public void AddressOfReferenceVariableOfValueTypeIsReported()
    {
        string phrase = "p = &x;";
        _g1255.ClearPending();
        CSharpToPythonReferenceParameters.RefParamAmpersandConversionForReferenceParameterVariables(ref phrase, "x", "int(x)", "");
        Assert.Equal("p = x.arg_value;", phrase);
        var notes = new System.Text.StringBuilder();
        _g1255.Flush(notes, "#");
        Assert.Contains("No equivalent to references to value types", notes.ToString());
    }

    // free function replacements the user specified, applied at the end of the conversion
    [Theory]
    [InlineData(true, false, "n = strlen(s);", "n = s.Length;")]
    [InlineData(true, true, "n = strlen(s);", "n = s.Length();")]
    [InlineData(false, true, "n = strlen(s);", "n = Text.Length(s);")]
    public void FreeFunctionReplacementIsApplied(bool instance, bool method, string line, string expected)
    {
        ConversionMethods.conversions.Clear();
        ConversionMethods.conversions.Add(new CSharpFunctionConversion("strlen", "", 1, 1, instance, method, "Length", "Text", 1));
        CallConverter.ConvertCalls(ref line);
        ConversionMethods.conversions.Clear();
        Assert.Equal(expected, line);
    }

    [Fact]
    public void FreeFunctionReplacementNeedsTheExpectedArgumentCount()
    {
        ConversionMethods.conversions.Clear();
        ConversionMethods.conversions.Add(new CSharpFunctionConversion("strlen", "", 1, 1, true, false, "Length", "", 1));
        Assert.True(ConversionMethodsReplacementFunctions.FunctionShouldBeReplaced("strlen", 1));
        Assert.False(ConversionMethodsReplacementFunctions.FunctionShouldBeReplaced("strlen", 2));
        string line = "n = strlen(s, 4);";
        CallConverter.ConvertCalls(ref line);
        ConversionMethods.conversions.Clear();
        Assert.Equal("n = strlen(s, 4);", line);
    }
}
