using Xunit;

public class FunctionReplacementTests
{
    [Theory]
    [InlineData(true, true, "Instance method")]
    [InlineData(true, false, "Instance property")]
    [InlineData(false, true, "Static method")]
    [InlineData(false, false, "Static property")]
    public void ReplacementTypeFollowsMemberAndMethodFlags(bool member, bool method, string expected)
    {
        var conversion = new CSharpFunctionConversion("abs", "std", 1, 1, member, method, "abs", "", 0);
        Assert.Equal(expected, conversion._replacementType);
        Assert.Equal(expected, conversion.Clone._replacementType);
    }
}
