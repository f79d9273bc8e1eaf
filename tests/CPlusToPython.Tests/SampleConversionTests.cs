/*
 * Converts each sample as the console does and checks that every listed fragment is in both the
 * sample's expected Python and the converted output. A fragment that no longer matches the
 * expected file therefore fails as well as one missing from the output. Line ends are normalized
 * to \n on both sides before matching. Console output during a conversion is captured and thrown
 * away. The switch and for-loop tests instead convert source directly with Converted.Python and
 * compare the whole trimmed text.
 */
using Xunit;

// The desktop's samples converted as the console converts a file (ConversionRunner.ConvertCode: preprocessor pass,
// then the converter); each fragment must be in the sample's expected Python and in the converted one.
[Collection("Passes")]
public class SampleConversionTests
{
    public SampleConversionTests() => OutputFormatting.IndentText = "    ";

    /// <summary>
    /// The asynchronous ConvertCode is waited on synchronously, and a null result or null code
    /// becomes an empty string, so a failed conversion fails the fragment checks rather than
    /// throwing here; the file name is the sample's name plus .cpp.
    /// </summary>
    internal static string Convert(Sample sample, out string expected)
    {
        Samples.GetSourceAndTarget(sample, out string source, out expected);
        // Console.Out is swapped for a throwaway writer during the conversion and put back in the
        // finally, even when the conversion throws.
        TextWriter oldOut = Console.Out;
        Console.SetOut(new StringWriter());
        try
        {
            string code = ConversionRunner.ConvertCode(source, sample + ".cpp", Path.GetTempPath()).GetAwaiter().GetResult()?.ConvertedCode ?? "";
            return code.Replace("\r\n", "\n");
        }
        finally
        {
            Console.SetOut(oldOut);
        }
    }

    [Theory]
    [InlineData(Sample.Arrays, "class Arrays:", "    def __init__(self):\n        # instance fields found by C++ to Python Converter:\n        self._x1 = ", "def _LocalArrays(self, p1, p2, p3, p4):", "c1 = \"sample\"", "c3 = \"sample string\"", "c5 = \"sample string\"", "w1 = [[0 for _ in range(3)] for _ in range(2)]")]
    [InlineData(Sample.Collections, "class CollectionsDemo:", "myList.append(1)", "j = len(myDictionary)", "b = len(myDictionary) == 0")]
    [InlineData(Sample.ConstructorsAndDestructors, "class ClassOne:", "# ORIGINAL LINE: ClassTwo(int value1) : m_val1(value1), m_val2(2)\n    def __init__(self, value1):\n        self._initialize_instance_fields()", "self._m_obj1 = Foo(1,2)", "def close(self):", "y = InternalFoo(1)", "z = InternalFoo(1)", "u = InternalFoo(1)\n        v = InternalFoo()\n        w = InternalFoo(2)\n        x = f(g)")]
    [InlineData(Sample.DeclspecProperties, "class X:", "def get_Size(self):", "def set_Size(self, size):", "self._size_ = size", "def set_the_prop(self, j):", "def get_the_prop(self):")]
    [InlineData(Sample.DefaultParameterValues, "def __init__(self, i=0):", "def Method2(self, i=0, j=1):", "def Method3(self, i, j=1, k=2):")]
    [InlineData(Sample.DefinesSample, "x = DefineConstants.PI * 3", "y = AB", "y = \"test\"", "x = 'c'", "SomeFunction(x, y, z)", "class DefineConstants:\n    TEST_STRING = \"abc\"",
        "##define BLANK_TEXT\n# C++ TO PYTHON CONVERTER NOTE: The following #define macro was replaced in-line:\n# ORIGINAL LINE: #define XX YY\n", "##if XX\n", "##elif ! FOO\n", "##if ! FOO\n", "##undef FOO")]
    [InlineData(Sample.ExceptionHandling, "try:\n        pass\n    except Foo as f:\n        raise Foo()", "except Bar:\n        raise Bar()", "except:\n        raise FooBar()")]
    [InlineData(Sample.FunctionPointers, "class FunctionPointers:", "    class Foo1:\n        def invoke(self):\n            pass", "Ptr2 = lambda : self._matchedMethod()", "def _method(self):", "def _matchedMethod(self):", "        Ptr1.invoke()\n", "        Ptr2.invoke()\n")]
    [InlineData(Sample.Indexers, "class indexers:", "    def get(self, i):\n        return self.z[i]\n    def set(self, i, value):\n        self.z[i] = value")]
    [InlineData(Sample.Inheritance, "class DerivedClass(BaseClass):", "def MethodOverrideOne(self):", "def MethodOverrideTwo(self):")]
    [InlineData(Sample.Loops, "while while_condition:\n        foo()", "    loop_condition = True\n    while loop_condition:\n        foo()\n        loop_condition = do_condition", "for i in range(0, 10):", "    i = 0\n    j = 2\n    while i < x:\n        i += 1\n        j += 1", "for f in FooList:\n        foo()")]
    [InlineData(Sample.OperatorOverloading, "    def add(self, other):\n        pass", "    def not(self):", "x = o.add(o)", "x = o.not()", "x = o.increment()", "x = o\n        o.increment()", "x = o.greater_than_or_equal_to(u)")]
    [InlineData(Sample.PureVirtualMethods, "class PureVirtualMethods:\n    def A(self):\n        pass\n    def B(self):")]
    [InlineData(Sample.Switch, "    elif pivot == 4:\n        foo()\n\n    if pivot != 1 and pivot != 2:\n        ack()", "    if pivot == 1:\n        foo()\n    if (pivot == 1) or (pivot == 2) or (pivot == 3):\n        bar()")]
    public void SamplesConvertAsTheConsoleConvertsAFile(Sample sample, params string[] fragments)
    {
        string python = Convert(sample, out string expected);
        // Expected files may end lines with \r\n or a lone \r; both become \n so the fragments
        // match either way.
        expected = expected.Replace("\r\n", "\n").Replace('\r', '\n');
        foreach (string fragment in fragments)
        {
            Assert.Contains(fragment, expected);
            Assert.Contains(fragment, python);
        }
        // No converted line may end in a semicolon, so every C++ statement terminator must be
        // gone.
        Assert.DoesNotContain(";\n", python);
    }

    [Theory]
    [InlineData("void f(int a, int b)\n{\n    switch (a) {\n    case 1:\n        switch (b)\n        {\n        case 2:\n            g();\n            break;\n        default:\n            h();\n        }\n        break;\n    default:\n        return;\n    }\n}\n",
        "def f(a, b):\n    if a == 1:\n        if b == 2:\n            g()\n        else:\n            h()\n    else:\n        return")]
    [InlineData("int f(char c)\n{\n    switch (c)\n    {\n    case 'a': return 1;\n    case 'c': foo(); break;\n    }\n    return 0;\n}\n",
        "def f(c):\n    if c == 'a':\n        return 1\n    elif c == 'c':\n        foo()\n    return 0")]
    public void SwitchesWithLabelsAtTheSwitchIndentBecomeIfChains(string source, string expected)
    {
        // Nested switches become nested if/else, a default becomes else, and a default that only
        // returns stays as 'else: return'. In the second source the cases become if/elif, and the
        // break after foo() leaves nothing behind.
        Assert.Equal(expected, Converted.Python(source.Replace("\n", "\r\n")).Trim().Replace("\r\n", "\n"));
    }

    // a loop whose condition is more than one comparison of its variable is no counting loop: a while loop
    [Fact]
    public void ForLoopWithSeveralComparisonsBecomesAWhileLoop()
    {
        string python = Converted.Python("void f(int n)\r\n{\r\n    for (int i = 0; i < 5 && i < n; i++)\r\n        g(i);\r\n}\r\n");
        // i = 0 moves before the loop, the two comparisons joined with && become 'and', and i++
        // moves to the end of the body as i += 1.
        Assert.Equal("def f(n):\n    i = 0\n    while i < 5 and i < n:\n        g(i)\n        i += 1", python.Trim().Replace("\r\n", "\n"));
    }
}
