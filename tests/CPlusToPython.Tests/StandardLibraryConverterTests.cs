/*
 * Tests the rewriting of C++ standard-library usage into Python: container initializers, vector,
 * map and string members, iterator loops and algorithms, printf-family and cout output, and math
 * calls. Each test passes a line by ref and compares the rewritten text. The member converters
 * also receive a start and end index marking the receiver. The class is in the Passes xUnit
 * collection, so its tests run one at a time with the rest of that collection. Several tests set
 * static state that the conversions read, such as the std using-directive, cout class data,
 * pending notes and user functions.
 */
using System.Collections.Generic;
using CPlusToPythonLogic.HelperFunctions.BCLFunctions;
using Xunit;

[Collection("Passes")]
public class StandardLibraryConverterTests
{
    // vector and map initializers and members
    [Theory]
    [InlineData("{1, 2, 3}", "std::vector<int>", "list", "[1, 2, 3]")]
    [InlineData("{{1, 2}, {3}}", "std::vector<std::vector<int>>", "list", "[[1, 2], [3]]")]
    [InlineData("{{1, \"a\"}, {2, \"b\"}}", "std::map<int, std::string>", "dict", "{1: \"a\", 2: \"b\"}")]
    [InlineData("list<int>(n)", "std::vector<int>", "list", "list(n)")]
    public void ContainerInitializersBecomePythonLiterals(string initializer, string typeName, string pythonType, string expected)
    {
        // The initializer is rewritten in place and the call returns true when it converted it.
        // For the dict target, inner pairs become key: value entries, so {{1, "a"}, {2, "b"}}
        // gives {1: "a", 2: "b"}. Nested braces give nested lists, and the sized form list<int>(n)
        // becomes list(n).
        Assert.True(StandardLibraryConverter.ConvertContainerInitializer(ref initializer, typeName, pythonType));
        Assert.Equal(expected, initializer);
    }

    [Theory]
    [InlineData("v.push_back(1);", "v.append(1);")]
    [InlineData("v.pop_back();", "v.pop();")]
    [InlineData("x = v.at(i);", "x = v[i];")]
    [InlineData("n = v.size();", "n = len(v);")]
    [InlineData("y = v.back();", "y = v[len(v) - 1];")]
    [InlineData("if (!v.empty())", "if (len(v) > 0)")]
    [InlineData("v.erase(v.begin() + 2);", "v.pop(2);")]
    [InlineData("v.insert(v.end(), w.begin(), w.end());", "v.extend(w);")]
    public void VectorMembersBecomeListOperations(string line, string expected)
    {
        // start is set at the receiver v and end one past it; for "if (!v.empty())" start is 5.
        // back() becomes v[len(v) - 1], erase(v.begin() + 2) becomes pop(2), and inserting a full
        // range at end() becomes extend.
        int start = line.IndexOf("v"), end = start + 1;
        StandardLibraryConverter.ConvertVectorMember(ref line, "v", "std::vector<int>", ref start, ref end);
        Assert.Equal(expected, line);
    }

    [Theory]
    [InlineData("if (m.find(k) != m.end())", "if (k in m.keys())")]
    [InlineData("if (m.find(k) == m.end())", "if (k not in m.keys())")]
    [InlineData("m.erase(k);", "m.pop(k);")]
    [InlineData("n = m.size();", "n = len(m);")]
    [InlineData("m.insert(std::make_pair(1, 2));", "m.update({1: 2});")]
    [InlineData("m.emplace(k, v);", "m.update({k: v});")]
    public void MapMembersBecomeDictOperations(string line, string expected)
    {
        // Searching for "m." puts start on the map receiver. A find compared with end() becomes an
        // in or not in test on m.keys(), and both insert of make_pair and emplace become update
        // with a one-entry dict.
        int start = line.IndexOf("m."), end = start + 1;
        StandardLibraryConverter.ConvertMapMember(ref line, "m", ref start, ref end);
        Assert.Equal(expected, line);
    }

    [Theory]
    [InlineData("n = s.length();", "n = len(s);")]
    [InlineData("t = s.substr(2, 3);", "t = s[2:5];")]
    [InlineData("t = s.substr(i);", "t = s[i:];")]
    [InlineData("s.clear();", "s = \"\";")]
    public void StringMembersBecomePythonStringOperations(string line, string expected)
    {
        // substr(pos, count) becomes a slice ending at pos + count, so substr(2, 3) gives s[2:5].
        // With one argument the slice is open-ended.
        int start = line.IndexOf("s"), end = start + 1;
        StandardLibraryConverter.ConvertStringMember(ref line, "s", ref start, ref end);
        Assert.Equal(expected, line);
    }

    // iteration and algorithms over a container
    [Theory]
    [InlineData("for (auto it = v.begin(); it != v.end(); ++it)", "for it in v")]
    [InlineData("std::sort(v.begin(), v.end());", "v.sort()")]
    [InlineData("std::reverse(v.begin(), v.end());", "v.reverse()")]
    [InlineData("bool f = std::find(v.begin(), v.end(), 3) != v.end();", "bool f = 3 in v;")]
    public void IteratorLoopsAndAlgorithmsUseTheList(string line, string expected)
    {
        // The vector converter also rewrites whole statements here. A begin/end iterator loop
        // becomes a for over v, sort and reverse over the full range become list methods, and
        // std::find compared with end() becomes an in test.
        int start = line.IndexOf("v."), end = start + 1;
        StandardLibraryConverter.ConvertVectorMember(ref line, "v", "std::vector<int>", ref start, ref end);
        Assert.Equal(expected, line);
    }

    // printf and cout output
    [Theory]
    [InlineData("std::printf(\"%d items\\n\", n);", "python_print(\"{0:d} items\\n\".format(n), end = \"\");")]
    [InlineData("std::printf(\"%-5s|%05.2f\", name, x);", "python_print(\"{0:<5}|{1:0>5.2f}\".format(name, x), end = \"\");")]
    [InlineData("std::printf(\"{%d%%}\", n);", "python_print(\"{{{0:d}%}}\".format(n), end = \"\");")]
    [InlineData("std::puts(s);", "python_print(s);")]
    public void PrintfBecomesPythonPrintWithFormat(string line, string expected)
    {
        int lineIndex = 0;
        // Conversion specs map to format fields numbered by argument position: %-5s gives {0:<5}
        // and %05.2f gives {1:0>5.2f}. Literal braces are doubled and %% becomes %. The printf
        // forms get end = "", while puts keeps print's default ending.
        StandardLibraryConverter.ConvertStdioFunctions(ref line, new List<string> { line }, ref lineIndex, false, out _);
        Assert.Equal(expected, line);
    }

    [Fact]
    public void SprintfAssignsTheFormattedText()
    {
        string line = "std::sprintf(buffer, \"%x\", n);";
        int lineIndex = 0;
        StandardLibraryConverter.ConvertStdioFunctions(ref line, new List<string> { line }, ref lineIndex, false, out _);
        // sprintf writes into its first argument, so the formatted text is assigned to buffer
        // instead of printed.
        Assert.Equal("buffer = \"{0:x}\".format(n);", line);
    }

    [Fact]
    public void UnqualifiedPrintfIsConvertedOnlyAfterUsingNamespaceStd()
    {
        ConversionState.IsSnippet = false; // a file: 'using namespace std' is not assumed
        string line = "printf(\"%s\", s);";
        int lineIndex = 0;
        StandardLibraryConverter.ConvertStdioFunctions(ref line, new List<string> { line }, ref lineIndex, false, out _);
        Assert.Equal("printf(\"%s\", s);", line);
        // After the std using-directive is marked, the same unqualified printf converts; %s
        // becomes a field with no spec.
        UsingDirectives.MarkUsingDeclarationOccurred("std");
        StandardLibraryConverter.ConvertStdioFunctions(ref line, new List<string> { line }, ref lineIndex, false, out _);
        Assert.Equal("python_print(\"{0}\".format(s), end = \"\");", line);
        line = "std::printf(\"%d\", n);";
        StandardLibraryConverter.ConvertStdioFunctions(ref line, new List<string> { line }, ref lineIndex, false, out _);
        Assert.Equal("python_print(\"{0:d}\".format(n), end = \"\");", line);
    }

    [Fact]
    public void CoutSequenceBecomesOnePrintPerItem()
    {
        // Class-level cout data is reset first so this conversion does not start from what an
        // earlier test left.
        CInputOutputFunctions.ResetClassData();
        string output = "std::cout<<\"x = \"<<x<<std::endl;";
        var lines = new List<string> { output };
        // The generated prints are appended to lines after the original line, and the out flag
        // reports a cout statement.
        CInputOutputFunctions.TraceAndDebugConversion(ref output, new System.Text.StringBuilder(), lines, 0, false, out bool cout);
        Assert.True(cout);
        // Each item gets its own print with end = "", and endl becomes a bare python_print(). The
        // first expected element is output as it reads after the call.
        Assert.Equal(new List<string> { output, "python_print(\"x = \", end = \"\");", "python_print(x, end = \"\");", "python_print();" }, lines);
    }

    [Fact]
    public void CoutManipulatorsFormatTheFollowingItem()
    {
        CInputOutputFunctions.ResetClassData();
        string output = "cout<<std::fixed<<std::setprecision(2)<<std::setw(6)<<x;";
        var lines = new List<string> { output };
        CInputOutputFunctions.TraceAndDebugConversion(ref output, new System.Text.StringBuilder(), lines, 0, false, out _);
        // fixed with setprecision(2) supplies .2f and setw(6) a right-aligned width of 6, all
        // applied to the following item x. lines[^1] is the last print added.
        Assert.Equal("python_print(\"{0:>6.2f}\".format(x), end = \"\");", lines[^1]);
    }

    [Fact]
    public void CoutManipulatorWithoutPrintEquivalentIsReported()
    {
        CInputOutputFunctions.ResetClassData();
        // Pending notes are cleared so the flush below holds only what this conversion reported.
        ConversionProgress.ClearPending();
        string output = "cout<<std::boolalpha<<b;";
        var lines = new List<string> { output };
        CInputOutputFunctions.TraceAndDebugConversion(ref output, new System.Text.StringBuilder(), lines, 0, false, out _);
        var notes = new System.Text.StringBuilder();
        ConversionProgress.Flush(notes, "#");
        Assert.Contains("No equivalent to the stream's 'boolalpha'", notes.ToString());
        // boolalpha has no format equivalent, so b prints plainly and the manipulator is only
        // reported.
        Assert.Equal("python_print(b, end = \"\");", lines[^1]);
    }

    // library functions and user definitions
    [Fact]
    public void MathFunctionsBecomeMathModuleCallsUnlessUserDefined()
    {
        string line = "y = std::sqrt(x) + pow(a, 2) + abs(b);";
        // sqrt and pow, qualified or not, become math module calls, while abs stays as Python's
        // built-in abs.
        StandardLibraryConverter.ConvertMathFunctions(ref line);
        Assert.Equal("y = math.sqrt(x) + math.pow(a, 2) + abs(b);", line);
        // Once a user function named sqrt is registered, an unqualified sqrt call is left as
        // written.
        UserDefinitions.AddFunction("sqrt", "", 1);
        line = "y = sqrt(x);";
        StandardLibraryConverter.ConvertMathFunctions(ref line);
        Assert.Equal("y = sqrt(x);", line);
    }
}
