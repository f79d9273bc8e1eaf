using System.Collections.Generic;
using System.Text;
using CPlusToPythonLogic;
using Xunit;

[Collection("Declarations")]
public class GlobalMemberTests
{
    private static GlobalMember Global(string name, string type, bool isFunction, bool isPointer, IReadOnlyList<_g2494> parameters = null, string newName = "") =>
        new GlobalMember(name, "geo", "Globals", true, false, false, 1, 1, parameters, false, type, "", "", isFunction, false, isPointer, false,
            TypeCategory.Undetermined, DeclarationOrigin.Declaration, newName, false, false);

    private static string Convert(GlobalMember member, string line, bool useGlobalsClass)
    {
        int lineIndex = 0;
        member.ConvertReferences(ref line, "", "geo", new StringBuilder(), new List<string>(), ref lineIndex, false, false,
            new ConversionSettings { UseGlobalsClass = useGlobalsClass });
        return line;
    }

    [Theory]
    [InlineData("count", false, "x = count + count2;", "x = Globals.count + count2;")]
    [InlineData("count", false, "x = obj.count; y = geo::count;", "x = obj.count; y = geo::count;")]
    [InlineData("count", false, "int count = 0;", "int count = 0;")]
    [InlineData("head", true, "x = *head; p = head->next;", "x = Globals.head; p = Globals.head.next;")]
    [InlineData("count", false, "count(1);", "count(1);")]
    public void GlobalVariableReferencesGoThroughTheGlobalsClass(string name, bool isPointer, string line, string expected)
    {
        Assert.Equal(expected, Convert(Global(name, isPointer ? "Node" : "int", false, isPointer), line, true));
    }

    [Fact]
    public void GlobalFunctionCallsConvertTheirArgumentsAndTakeTheirNewName()
    {
        var parameters = new[] { new _g2494("Widget", "", "*", false, false, true, false, "", "") };
        Assert.Equal("a = Globals.area(w);", Convert(Global("area", "double", true, false, parameters), "a = area(&w);", true));
        Assert.Equal("a = self.compute_area(w) + area;", Convert(Global("area", "double", true, false, parameters, "compute_area"), "a = area(&w) + area;", false));
        GlobalMember copy = GlobalMember.CreateScopedCopy(Global("area", "double", true, false, parameters), "geo.shapes", 2, "Shapes", "geo", true, false);
        Assert.Equal(("geo.shapes", "Shapes", 2, "geo"), (copy.DeclarationScope, copy.OwnerName, copy.BlockDepth, string.Join(",", copy.UsingNamespaces)));
        Assert.NotSame(copy.Parameters[0], parameters[0]);
    }
}
