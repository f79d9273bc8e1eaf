using System.Collections.Generic;
using System.Text;
using CPlusToPythonLogic;
using Xunit;

[Collection("Declarations")]
public class MemberRegistryTests
{
    private static UserMemberRegistry Registry => UserMemberRegistry.Instance;

    private static void EnterClass(string name)
    {
        _g2500.Copyright_LorriVik_g2501.Initialize(false);
        if (name.Length > 0)
            _g2500.Copyright_LorriVik_g2501._g2507(name, null, _g185.Class, null, false, false);
    }

    private static string Convert(string line, System.Action<UserMemberRegistry, List<string>, StringBuilder, ConversionContext> convert)
    {
        convert(Registry, new List<string>(), new StringBuilder(), new ConversionContext());
        return line;
    }

    [Fact]
    public void MembersAreReachedThroughSelfOrTheirClassAndTakeTheirNewNames()
    {
        Options.Renamer.FieldNames["size"] = "size_";
        Options.Renamer.FieldNames["Item"] = "Item_";
        try
        {
            EnterClass("Box");
            Registry.AddType("Box", "Box", 0, TypeKind.ClassicUserDefinedType, null);
            Registry.AddField("width", false, false, "Box", "int", false, false, false, TypeKind.ClassicUserDefinedType, false, "", "", -1, false);
            Registry.AddField("size", false, false, "Box", "int", false, false, false, TypeKind.ClassicUserDefinedType, false, "", "", -1, false);
            Registry.AddField("count", true, false, "Box", "int", false, false, false, TypeKind.ClassicUserDefinedType, false, "", "", -1, false);
            Registry.AddMethod("area", "Box", false, false, false, 1, 3, new List<MethodParameter>(), false, "int", "public", "", false, false, false, false,
                TypeKind.ClassicUserDefinedType, "", true, false);
            Registry.AddMethod("make", "Box", true, false, false, 4, 6, new List<MethodParameter>(), false, "Box", "public", "", false, false, false, false,
                TypeKind.ClassicUserDefinedType, "", true, false);
            string line = "return width * area() + count + this->size + make().width + other.width;";
            int index = 0;
            Registry.ConvertFieldReferences(ref line, "Box", true, new List<string>(), ref index, new StringBuilder(), false, false, new ConversionContext());
            Registry.ConvertMethodCalls(ref line, "Box", true, new StringBuilder(), new List<string>(), ref index, false, false, new ConversionContext());
            Assert.Equal("return self.width * self.area() + Box.count + self.size_ + Box.make().width + other.width;", line);

            Registry.AddType("Item", "Box.Item", 0, TypeKind.ClassicUserDefinedType, null);
            UserField clash = Registry.AddField("Item", false, false, "Box", "int", false, false, false, TypeKind.ClassicUserDefinedType, false, "", "", -1, false);
            Assert.Equal((MemberNameConflict.MemberNamedSameAsNestedType, "Item_"), (clash.Conflict, clash.FinalName));
            string inStatic = "int width = 1; return width + count;";
            Registry.ConvertFieldReferences(ref inStatic, "Box", true, new List<string>(), ref index, new StringBuilder(), true, false, new ConversionContext());
            Assert.Equal("int width = 1; return width + Box.count;", inStatic);
        }
        finally
        {
            Options.Renamer.FieldNames.Remove("size");
            Options.Renamer.FieldNames.Remove("Item");
        }
    }

    [Theory]
    [InlineData("Box* b = new Box(3);", "Box* b = Box(3);")]
    [InlineData("Box* b = new Box(1, 2, 3);", "Box* b = new Box(1, 2, 3);")]
    [InlineData("this(2);", "self.__init__(2);")]
    [InlineData("base(5);", "super().__init__(5);")]
    public void ConstructorCallsBecomePythonConstructions(string line, string expected)
    {
        EnterClass("Shape");
        if (!Registry.TypeExists("Shape"))
            Registry.AddConstructor("Shape", false, false, 1, 2, new List<MethodParameter> { new MethodParameter("side", "int", "") });
        EnterClass("Box");
        if (!Registry.TypeExists("Box"))
            Registry.AddType("Box", "Box", 0, TypeKind.ClassicUserDefinedType, null);
        Registry.AddConstructor("Box", false, false, 3, 4, new List<MethodParameter> { new MethodParameter("w", "int", ""), new MethodParameter("h", "int", "1") });
        int index = 0;
        Registry.ConvertConstructorCalls(ref line, new[] { new BaseTypeReference("Shape") }, new StringBuilder(), new List<string>(), ref index, false, new ConversionContext());
        Assert.Equal(expected, line);
    }

    [Fact]
    public void GlobalVariablesAndQualifiedMembersTakeTheirNewNames()
    {
        Options.Renamer.GlobalVariableNames["total"] = "grand_total";
        Options.Renamer.FieldNames["depth"] = "depth_";
        try
        {
            EnterClass("Crate");
            Registry.AddType("Crate", "Crate", 0, TypeKind.ClassicUserDefinedType, null);
            Registry.AddField("depth", false, false, "Crate", "int", false, false, false, TypeKind.ClassicUserDefinedType, false, "", "", -1, false);
            EnterClass("");
            Registry.AddGlobalVariable("total", "int", 10, false, false, TypeKind.ClassicUserDefinedType, true, "0", "", false);
            Registry.AddGlobalVariable("crate", "Crate*", 11, false, true, TypeKind.ClassicUserDefinedType, false, "", "", false);
            string line = "total = crate.depth + total2;";
            int index = 0;
            Registry.ConvertGlobalVariableReferences(ref line, new List<string>(), ref index, new StringBuilder(), false, false, new ConversionContext());
            Registry.ConvertQualifiedFieldReferences(ref line, "", new List<string>(), ref index, new StringBuilder(), false, false, new ConversionContext());
            Assert.Equal("grand_total = crate.depth_ + total2;", line);
            Registry.PruneFromLine(11);
            Assert.True(Registry.GlobalVariableExists("total") && !Registry.GlobalVariableExists("crate"));
            Registry.SplitQualifiedName("geo::util::depth", out string namespaceName, out string className, out string memberName);
            Assert.Equal(("geo::util", "", "depth"), (namespaceName, className, memberName));
        }
        finally
        {
            Options.Renamer.GlobalVariableNames.Remove("total");
            Options.Renamer.FieldNames.Remove("depth");
        }
    }
}
