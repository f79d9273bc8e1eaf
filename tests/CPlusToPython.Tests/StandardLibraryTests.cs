using System.Collections.Generic;
using CPlusToPythonLogic;
using CPlusToPythonLogic.HelperFunctions;
using Xunit;

[Collection("Passes")]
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
        Assert.Contains("Python does not have an equivalent to references to value types", notes.ToString());
    }

    // new, ->, dereference and copies
    [Theory]
    [InlineData("int* p = (int*)malloc(10 * sizeof(int));", "int* p = new int[10];")]
    [InlineData("int* p = (int*)malloc(sizeof(int) * n);", "int* p = new int[n];")]
    [InlineData("int* p = (int*)calloc(n, sizeof(int));", "int* p = new int[n];")]
    [InlineData("int* p = (int*)malloc(size);", "int* p = (int*)malloc(size);")]
    public void MallocAndCallocBecomeNewArrays(string line, string expected)
    {
        int start = line.IndexOf("p =");
        Assert.Equal(line != expected, PointerConversion.ConvertAllocation(ref line, "p", "int", start));
        Assert.Equal(expected, line);
    }

    [Fact]
    public void ArrowOnSmartPointerCallsItsAccessor()
    {
        string line = "p->x = 1;";
        PointerConversion.ConvertArrowAccess(ref line, "std::unique_ptr<Foo>", "get", 1);
        Assert.Equal("p.get().x = 1;", line);
    }

    [Theory]
    [InlineData("y = *p;", "y = p.get();")]
    [InlineData("y = *(p);", "y = (p).get();")]
    [InlineData("y = a * p;", "y = a * p;")]
    [InlineData("y = *p.x;", "y = *p.x;")]
    public void DereferenceBecomesAccessorCall(string line, string expected)
    {
        int start = line.LastIndexOf('p'), end = start + 1;
        PointerConversion.ConvertDereference(ref line, "p", "Ptr", "get", false, ref start, ref end);
        Assert.Equal(expected, line);
    }

    [Theory]
    [InlineData("x = *arr;", "x = arr[0];", false)]
    [InlineData("x = *(arr + i);", "x = arr[i];", false)]
    [InlineData("g(*arr);", "g(arr[0]);", false)]
    [InlineData("x = arr++;", "x = arr++;", true)]
    public void ArrayPointerDereferenceBecomesIndexing(string line, string expected, bool noted)
    {
        _g1255.ClearPending();
        int start = line.IndexOf("arr"), end = start + 3;
        PointerConversion.ConvertArrayPointerDereference(ref line, "arr", ref start, ref end);
        Assert.Equal(expected, line);
        var notes = new System.Text.StringBuilder();
        _g1255.Flush(notes, "#");
        Assert.Equal(noted, notes.ToString().Contains("pointer arithmetic"));
    }

    [Theory]
    [InlineData(true, false, "a = new Point(b)")]
    [InlineData(false, true, "a.copy_from(b)")]
    public void ObjectAssignmentCopiesTheSource(bool copyConstructor, bool assignmentOperator, string expected)
    {
        CodeModel.Current.AddClass(new ClassDefinition("Point") { DefinesCopyConstructor = copyConstructor, DefinesAssignmentOperator = assignmentOperator });
        CodeModel.Current.AddVariable("b", "Point");
        string line = "a = b;";
        PointerConversion.ConvertObjectAssignment(ref line, "a", VariableKind.ClassicUserDefinedType, false, "Point", "", false);
        Assert.Equal(expected, line);
    }

    [Fact]
    public void StaticMemberThroughInstanceUsesTheClass()
    {
        var counter = new ClassDefinition("Counter");
        counter.Methods.Add(new MethodDefinition("count", 0, true));
        CodeModel.Current.AddClass(counter);
        string line = "n = c.count();";
        Assert.True(PointerConversion.ConvertStaticMemberAccess(new Identifier("c", "Counter"), ref line, "c", 4, 5));
        Assert.Equal("n = Counter.count();", line);
    }

    [Fact]
    public void CharArrayInitializerBecomesString()
    {
        string line = "s = new char[] {'h', 'i', '\\0'};";
        int start = 0, end = 1;
        PointerConversion.ConvertCharArrayDeclaration(ref line, ref start, ref end);
        Assert.Equal("s = \"hi\";", line);
    }

    // container declarations and iterator types
    [Theory]
    [InlineData("std::vector<int> v;", true, "list<int> v;")]
    [InlineData("std::map<std::string, int> m;", true, "dict<std::string, int> m;")]
    [InlineData("vector<int> v;", false, "vector<int> v;")]
    [InlineData("unordered_map<int, int> m;", true, "dict<int, int> m;")]
    [InlineData("std::vector<int>::iterator it;", true, "list_iterator<int> it;")]
    public void ContainerDeclarationsBecomePythonCollections(string code, bool includeUnqualified, string expected)
    {
        ContainerTypes.ConvertContainerTypes(ref code, includeUnqualified);
        Assert.Equal(expected, code);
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
        _g1912._g1962.Clear();
        _g1912._g1962.Add(new FunctionReplacementData("strlen", namespaceName, 1, 1, instance, method, "Length", "Text", 1));
        CallConverter.ConvertCalls(ref line);
        _g1912._g1962.Clear();
        Assert.Equal(expected, line);
    }

    [Fact]
    public void ReplacementOfAFunctionTheConverterMapsReplacesTheWholeCall()
    {
        _g1912._g1962.Clear();
        _g1912._g1962.Add(new FunctionReplacementData("sqrt", "", 1, 1, false, true, "sq_root", "MyMath", 0));
        try
        {
            _g158._g3();
            var converter = new CppToPythonConverter("double root(double x)\r\n{\r\n    return sqrt(x);\r\n}", false, "root.cpp", false);
            converter.Convert();
            Assert.Contains("    return MyMath.sq_root(x)", converter.ConvertedCode);
            Assert.DoesNotContain("math.", converter.ConvertedCode);
        }
        finally
        {
            _g1912._g1962.Clear();
        }
    }

    [Fact]
    public void FreeFunctionReplacementNeedsTheExpectedArgumentCount()
    {
        _g1912._g1962.Clear();
        _g1912._g1962.Add(new FunctionReplacementData("strlen", "", 1, 1, true, false, "Length", "", 1));
        Assert.True(ConversionMethodsReplacementFunctions.FunctionShouldBeReplaced("strlen", 1));
        Assert.False(ConversionMethodsReplacementFunctions.FunctionShouldBeReplaced("strlen", 2));
        string line = "n = strlen(s, 4);";
        CallConverter.ConvertCalls(ref line);
        _g1912._g1962.Clear();
        Assert.Equal("n = strlen(s, 4);", line);
    }
}
