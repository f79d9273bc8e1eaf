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
