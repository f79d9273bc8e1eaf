using Xunit;

public class PossibleContextTests
{
    [Theory]
    [InlineData("obj[i] = 5;", 3, "obj.set(i, 5);")]
    [InlineData("x = obj[i];", 7, "x = obj.get(i);")]
    [InlineData("obj[i] += 2;", 3, "obj.set(i, obj.get(i) + 2);")]
    [InlineData("grid [r, c] = v;", 4, "grid [r, c] = v;")]
    public void IndexerOnPointerBecomesGetterOrSetterCall(string line, int position, string expected)
    {
        bool processed = PossibleContext.TryProcessAsPointerIndexer(ref line, position, 1, "get", "set");
        Assert.Equal(expected, line);
        Assert.Equal(expected != "grid [r, c] = v;", processed);
    }

    [Theory]
    [InlineData("w.width = 5;", "w.setWidth(5);")]
    [InlineData("int a = w.width + 1;", "int a = w.getWidth() + 1;")]
    [InlineData("w.width += 2;", "w.setWidth(w.getWidth() + 2);")]
    [InlineData("w.width(); v.width == 3;", "w.width(); v.width == 3;")]
    public void PropertyAccessBecomesAccessorCall(string line, string expected)
    {
        PossibleContext.ProcessAsPossibleStatementEnd(ref line, "w", "width", "setWidth", "getWidth", true);
        Assert.Equal(expected, line);
    }

    [Theory]
    [InlineData("member", "n = strlen(a + b);", "n = (a + b).__len__();")]
    [InlineData("function", "n = a.b[0].size();", "n = len(a.b[0]);")]
    [InlineData("assignment", "obj.setName(first + last);", "obj.name = first + last;")]
    [InlineData("indexer assignment", "m.put(k, v);", "m[k] = v;")]
    [InlineData("indexer", "x = v.at(2);", "x = v[2];")]
    [InlineData("unwrap", "x = abs(y) + abs(z, w);", "x = y + abs(z, w);")]
    [InlineData("object member", "n = new Str(s).length;", "n = len(s);")]
    [InlineData("parameterless", "t = clock() + clock(1);", "t = time.time() + clock(1);")]
    public void CallsAreRewrittenToTheirPythonForm(string rewrite, string line, string expected)
    {
        switch (rewrite)
        {
            case "member": PossibleContext.RemoveAsPossibleStatementEnd(ref line, "strlen", "__len__"); break;
            case "function": PossibleContext.ConvertMethodCallToFunction(ref line, "size", "len"); break;
            case "assignment": PossibleContext.ConvertSetterCallToAssignment(ref line, "obj", "setName", "name"); break;
            case "indexer assignment": PossibleContext.ConvertSetterCallToIndexerAssignment(ref line, "m", "put"); break;
            case "indexer": PossibleContext.ConvertMethodCallToIndexer(ref line, "v", 4, "at"); break;
            case "unwrap": PossibleContext.RemoveFunctionWrapper(ref line, "abs", 1, true); break;
            case "object member": PossibleContext.ConvertObjectMemberToFunction(ref line, "length", "len", "Str", 1); break;
            case "parameterless": PossibleContext.ReplaceParameterlessCall(ref line, "clock", "time.time()"); break;
        }
        Assert.Equal(expected, line);
    }

    [Theory]
    [InlineData("len(\"abc\")", "int")]
    [InlineData("name", "object")]
    public void StringArgumentKeepsTheMethodWithoutWrapper(string argument, string inferred)
    {
        Assert.Equal(inferred, TypeInference.GetTypeNameOfExpression(argument).PythonName);
        string line = "n = length(" + argument + " + x);";
        PossibleContext.RemoveAsPossibleStatementEnd(ref line, "length", "upper", TypeInference.GetTypeNameOfExpression("\"\""), "str");
        Assert.Equal("n = str(" + argument + " + x).upper();", line);
    }
}

public class ExpressionParserTests
{
    [Theory]
    [InlineData("auto it = m.find(k);", true, "auto", "it")]
    [InlineData("const std::map<int, Foo*>& table{}", true, "const std::map<int, Foo*>&", "table")]
    [InlineData("x == 5", false, "", "")]
    [InlineData("return value", false, "", "")]
    [InlineData("a.b = c", false, "", "")]
    public void DeclarationIsToldFromAStatement(string text, bool expected, string type, string name)
    {
        Assert.Equal((expected, type, name), (ExpressionParser.IsDeclaration(text, out string t, out string n), t, n));
    }

    [Theory]
    [InlineData("x + 1", true)]
    [InlineData("p->next", true)]
    [InlineData("const Foo& other", false)]
    [InlineData("...", false)]
    public void ArgumentIsAnExpressionOrAParameter(string text, bool expected) => Assert.Equal(expected, ExpressionParser.IsExpression(text));

    [Fact]
    public void ElseIfWithInitializerIsSplitSoTheInitializerCanPrecedeTheIf()
    {
        var lines = new System.Collections.Generic.List<string> { "if (a) x();", "else if (b)", "{", "    y();", "}", "z();" };
        ExpressionParser.SplitElseIf(lines, 1, "");
        Assert.Equal(new[] { "if (a) x();", "else", "{", "    if (b)", "    {", "        y();", "    }", "}", "z();" }, lines);
        Assert.Equal("obj.items[i]", ExpressionParser.GetPrecedingExpression("n = obj.items[i] .size()", 17, ExpressionOptions.None));
        ExpressionParser.GetVariableType("const std::vector<int> values[3]", out string type, out string arguments, out string suffix);
        Assert.Equal(("std::vector", "int", "[3]"), (type, arguments, suffix));
    }
}
