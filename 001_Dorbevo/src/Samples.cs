/*
 * Supplies paired before-and-after code text for a fixed set of demo samples: a display label for
 * each Sample value and, through GetSourceAndTarget, a C++ snippet together with the Python text
 * it is shown converting into. Each sample has one private Source method and one private Target
 * method that return fixed strings. The two public methods dispatch to them with parallel switch
 * statements over the same fourteen Sample values, and no state is held. Inside every snippet,
 * lines are joined with a lone carriage return and the last line has no terminator, so a caller
 * must treat "\r" as the line break.
 */
using System;

public static class Samples
{
    /// <summary>
    /// Maps a Sample value to its label. Any value not listed, including a number outside the
    /// enum's named members, falls to default and yields an empty string instead of throwing.
    /// </summary>
    public static string DisplayedName(Sample sample)
    {
        switch (sample)
        {
            case Sample.Arrays:
                return "Arrays";
            case Sample.Collections:
                return "Collections";
            case Sample.ConstructorsAndDestructors:
                return "Constructors and Destructors";
            case Sample.DeclspecProperties:
                return "Declspec Properties";
            case Sample.DefaultParameterValues:
                return "Default Parameter Values";
            case Sample.DefinesSample:
                return "Defines";
            case Sample.ExceptionHandling:
                return "Exception Handling";
            case Sample.FunctionPointers:
                return "Function Pointers";
            case Sample.Indexers:
                return "Indexers";
            case Sample.Inheritance:
                return "Inheritance";
            case Sample.Loops:
                return "Loops";
            case Sample.OperatorOverloading:
                return "Operator Overloading";
            case Sample.PureVirtualMethods:
                return "Pure Virtual Methods";
            case Sample.Switch:
                return "Switch";
            default:
                return "";
        }
    }

    /// <summary>
    /// Fills both out parameters by calling the matching Source and Target methods, so the two
    /// strings always belong to the same sample. Out parameters must be assigned on every path, so
    /// the default branch sets both to empty strings. The case list mirrors DisplayedName one for
    /// one, so every value with a label also has text, and adding a sample means a case in both
    /// switches.
    /// </summary>
    public static void GetSourceAndTarget(Sample sample, out string source, out string target)
    {
        switch (sample)
        {
            case Sample.Arrays:
                source = ArraysSource();
                target = ArraysTarget();
                break;
            case Sample.Collections:
                source = CollectionsSource();
                target = CollectionsTarget();
                break;
            case Sample.ConstructorsAndDestructors:
                source = ConstructorsAndDestructorsSource();
                target = ConstructorsAndDestructorsTarget();
                break;
            case Sample.DeclspecProperties:
                source = DeclspecPropertiesSource();
                target = DeclspecPropertiesTarget();
                break;
            case Sample.DefaultParameterValues:
                source = DefaultParameterValuesSource();
                target = DefaultParameterValuesTarget();
                break;
            // The enum member carries a Sample suffix but maps to the Defines pair, as
            // DisplayedName also does.
            case Sample.DefinesSample:
                source = DefinesSource();
                target = DefinesTarget();
                break;
            case Sample.ExceptionHandling:
                source = ExceptionHandlingSource();
                target = ExceptionHandlingTarget();
                break;
            case Sample.FunctionPointers:
                source = FunctionPointersSource();
                target = FunctionPointersTarget();
                break;
            case Sample.Indexers:
                source = IndexersSource();
                target = IndexersTarget();
                break;
            case Sample.Inheritance:
                source = InheritanceSource();
                target = InheritanceTarget();
                break;
            case Sample.Loops:
                source = LoopsSource();
                target = LoopsTarget();
                break;
            case Sample.OperatorOverloading:
                source = OperatorOverloadingSource();
                target = OperatorOverloadingTarget();
                break;
            case Sample.PureVirtualMethods:
                source = PureVirtualMethodsSource();
                target = PureVirtualMethodsTarget();
                break;
            case Sample.Switch:
                source = SwitchSource();
                target = SwitchTarget();
                break;
            default:
                source = "";
                target = "";
                break;
        }
    }

    /// <summary>
    /// A C++ class with two pure virtual methods, one written "=0" without spaces and one with
    /// them, so both spacings of the abstract marker appear in the input.
    /// </summary>
    private static string PureVirtualMethodsSource()
    {
        return
"class PureVirtualMethods" + "\r" +
"{" + "\r" +
"public:" + "\r" +
"	virtual void A()=0;" + "\r" +
"	virtual void B() = 0;" + "\r" +
"};";
    }

    /// <summary>
    /// Each "= 0" declaration becomes a method taking self whose body is only pass, because a
    /// Python def needs at least one statement. The class header gains a trailing colon and the
    /// braces disappear.
    /// </summary>
    private static string PureVirtualMethodsTarget()
    {
        return
"class PureVirtualMethods:" + "\r" +
"    def A(self):" + "\r" +
"        pass" + "\r" +
"    def B(self):" + "\r" +
"        pass";
    }

    /// <summary>
    /// A preprocessor sample covering object-like defines (empty, identifier, string, integer,
    /// float and character values), a function-like macro, token pasting (##), stringizing (#),
    /// charizing (#@), a variadic macro with __VA_ARGS__, and conditional blocks using #if defined,
    /// #ifdef, #elif ! defined, #ifndef, #undef and value comparisons. FOO is defined as 5,
    /// redefined as AAA and then undefined, which exercises redefinition. The C# escape '\\n' puts
    /// a backslash and an n in the text, not a real newline.
    /// </summary>
    private static string DefinesSource()
    {
        return
"#define BLANK_TEXT" + "\r" +
"#define XX YY" + "\r" +
"#define TEST_STRING \"abc\"" + "\r" +
"#define FOO 5" + "\r" +
"#define PI 3.14159" + "\r" +
"#define NEWLINE '\\n'" + "\r" +
"#define MAX_TEST(y, z)y>z?y:z" + "\r" +
"void Defines()" + "\r" +
"{" + "\r" +
"	XX;" + "\r" +
"	x = PI * 3;" + "\r" +
"	x = s + NEWLINE;" + "\r" +
"	int i = MAX_TEST(2, 3);" + "\r" +
"" + "\r" +
"	#if defined(XX)" + "\r" +
"		// ..." + "\r" +
"	#elif defined(FOO)" + "\r" +
"		// ..." + "\r" +
"	#elif defined(MAX_TEST)" + "\r" +
"		// ..." + "\r" +
"	#endif" + "\r" +
"}" + "\r" +
"" + "\r" +
"#define CONCAT(x,y) x##y" + "\r" +
"void Concat()" + "\r" +
"{" + "\r" +
"	y = CONCAT(A, B);" + "\r" +
"}" + "\r" +
"" + "\r" +
"#define STRINGIZE(s) #s" + "\r" +
"void Stringize()" + "\r" +
"{" + "\r" +
"	y = STRINGIZE(test);" + "\r" +
"}" + "\r" +
"" + "\r" +
"#define CHARIZE(a) #@a" + "\r" +
"void Charize()" + "\r" +
"{" + "\r" +
"	x = CHARIZE(c);" + "\r" +
"}" + "\r" +
"" + "\r" +
"#define VARIADIC(a, ...) SomeFunction(a, __VA_ARGS__)" + "\r" +
"void Variadic()" + "\r" +
"{" + "\r" +
"	VARIADIC(x, y, z);" + "\r" +
"}" + "\r" +
"" + "\r" +
"#define FOO AAA" + "\r" +
"" + "\r" +
"#ifdef FOO" + "\r" +
"	// ..." + "\r" +
"#elif defined(FOOBAR)" + "\r" +
"	// ..." + "\r" +
"#elif ! defined(FOO)" + "\r" +
"	// ..." + "\r" +
"#endif" + "\r" +
"" + "\r" +
"// don't need parentheses for the 'defined' arg:" + "\r" +
"#if defined FOOBAR" + "\r" +
"	// ..." + "\r" +
"#elif ! defined FOOBAR" + "\r" +
"	// ..." + "\r" +
"#endif" + "\r" +
"" + "\r" +
"#undef FOO" + "\r" +
"" + "\r" +
"#ifndef FOO" + "\r" +
"	// ..." + "\r" +
"#endif" + "\r" +
"" + "\r" +
"// testing specific values of the replacement-style defines:" + "\r" +
"#if FOO == AAA" + "\r" +
"	// ..." + "\r" +
"#elif FOO == BBB" + "\r" +
"	// ..." + "\r" +
"#endif";
    }

    /// <summary>
    /// The expected Python treats defines three ways. Identifier and function-like macros are
    /// expanded in place, with the original line kept under a marker comment: XX becomes YY, and
    /// MAX_TEST(2, 3) becomes "2 if 2 &gt; 3 else 3". Constant values move into a DefineConstants
    /// class at the end and their uses are qualified, so PI becomes DefineConstants.PI. Directives
    /// are kept as comments with a doubled '#' under a note that Python has no preprocessor.
    /// CONCAT(A, B) gives AB, STRINGIZE(test) gives "test" in double quotes, and CHARIZE(c) gives
    /// 'c' in single quotes.
    /// </summary>
    private static string DefinesTarget()
    {
        // DefineConstants holds only the first FOO value, 5; the later "#define FOO AAA" counts as
        // an in-line replacement and becomes a marker comment. In the conditionals the defined
        // operator is dropped, so "defined(XX)" becomes XX and "! defined(FOO)" becomes "! FOO".
        // Directives inside the function body keep a four-space indent, and the empty BLANK_TEXT
        // define survives only as a commented line.
        return
"##define BLANK_TEXT" + "\r" +
"# C++ TO PYTHON CONVERTER NOTE: The following #define macro was replaced in-line:" + "\r" +
"# ORIGINAL LINE: #define XX YY" + "\r" +
"# C++ TO PYTHON CONVERTER NOTE: The following #define macro was replaced in-line:" + "\r" +
"# ORIGINAL LINE: #define MAX_TEST(y, z)y>z?y:z" + "\r" +
"def Defines():" + "\r" +
"    YY" + "\r" +
"    x = DefineConstants.PI * 3" + "\r" +
"    x = s + DefineConstants.NEWLINE" + "\r" +
"    i = 2 if 2 > 3 else 3" + "\r" +
"" + "\r" +
"# C++ TO PYTHON CONVERTER TASK: There is no preprocessor in Python:" + "\r" +
"    ##if XX" + "\r" +
"    # ..." + "\r" +
"    ##elif FOO" + "\r" +
"    # ..." + "\r" +
"    ##elif MAX_TEST" + "\r" +
"    # ..." + "\r" +
"    ##endif" + "\r" +
"" + "\r" +
"# C++ TO PYTHON CONVERTER NOTE: The following #define macro was replaced in-line:" + "\r" +
"# ORIGINAL LINE: #define CONCAT(x,y) x##y" + "\r" +
"def Concat():" + "\r" +
"    y = AB" + "\r" +
"" + "\r" +
"# C++ TO PYTHON CONVERTER NOTE: The following #define macro was replaced in-line:" + "\r" +
"# ORIGINAL LINE: #define STRINGIZE(s) #s" + "\r" +
"def Stringize():" + "\r" +
"    y = \"test\"" + "\r" +
"" + "\r" +
"# C++ TO PYTHON CONVERTER NOTE: The following #define macro was replaced in-line:" + "\r" +
"# ORIGINAL LINE: #define CHARIZE(a) #@a" + "\r" +
"def Charize():" + "\r" +
"    x = 'c'" + "\r" +
"" + "\r" +
"# C++ TO PYTHON CONVERTER NOTE: The following #define macro was replaced in-line:" + "\r" +
"# ORIGINAL LINE: #define VARIADIC(a, ...) SomeFunction(a, __VA_ARGS__)" + "\r" +
"def Variadic():" + "\r" +
"    SomeFunction(x, y, z)" + "\r" +
"" + "\r" +
"# C++ TO PYTHON CONVERTER NOTE: The following #define macro was replaced in-line:" + "\r" +
"# ORIGINAL LINE: #define FOO AAA" + "\r" +
"" + "\r" +
"# C++ TO PYTHON CONVERTER TASK: There is no preprocessor in Python:" + "\r" +
"##if FOO" + "\r" +
"# ..." + "\r" +
"##elif FOOBAR" + "\r" +
"# ..." + "\r" +
"##elif ! FOO" + "\r" +
"# ..." + "\r" +
"##endif" + "\r" +
"" + "\r" +
"# don't need parentheses for the 'defined' arg:" + "\r" +
"# C++ TO PYTHON CONVERTER TASK: There is no preprocessor in Python:" + "\r" +
"##if FOOBAR" + "\r" +
"# ..." + "\r" +
"##elif ! FOOBAR" + "\r" +
"# ..." + "\r" +
"##endif" + "\r" +
"" + "\r" +
"# C++ TO PYTHON CONVERTER TASK: There is no preprocessor in Python:" + "\r" +
"##undef FOO" + "\r" +
"" + "\r" +
"# C++ TO PYTHON CONVERTER TASK: There is no preprocessor in Python:" + "\r" +
"##if ! FOO" + "\r" +
"# ..." + "\r" +
"##endif" + "\r" +
"" + "\r" +
"# testing specific values of the replacement-style defines:" + "\r" +
"# C++ TO PYTHON CONVERTER TASK: There is no preprocessor in Python:" + "\r" +
"##if FOO == AAA" + "\r" +
"# ..." + "\r" +
"##elif FOO == BBB" + "\r" +
"# ..." + "\r" +
"##endif" + "\r" +
"" + "\r" +
"class DefineConstants:" + "\r" +
"    TEST_STRING = \"abc\"" + "\r" +
"    FOO = 5" + "\r" +
"    PI = 3.14159" + "\r" +
"    NEWLINE = '\\n'";
    }

    /// <summary>
    /// Two classes use the __declspec(property) extension. X declares the property before its
    /// get_Size and set_Size accessors, with the declspec after the type. S declares it after
    /// getprop and putprop, with the declspec before the type, so both placements are covered.
    /// </summary>
    private static string DeclspecPropertiesSource()
    {
        return
"class X" + "\r" +
"{" + "\r" +
"public:" + "\r" +
"   int __declspec(property(get=get_Size, put=set_Size)) Size;" + "\r" +
"" + "\r" +
"   int get_Size()" + "\r" +
"   {" + "\r" +
"      return size_;" + "\r" +
"   }" + "\r" +
"   void set_Size(int size)" + "\r" +
"   {" + "\r" +
"      size_ = size;" + "\r" +
"   }" + "\r" +
"" + "\r" +
"private:" + "\r" +
"   int size_;" + "\r" +
"};" + "\r" +
"" + "\r" +
"struct S {" + "\r" +
"   int i;" + "\r" +
"   void putprop(int j) { " + "\r" +
"      i = j;" + "\r" +
"   }" + "\r" +
"   int getprop() {" + "\r" +
"      return i;" + "\r" +
"   }" + "\r" +
"" + "\r" +
"   __declspec(property(get = getprop, put = putprop)) int the_prop;" + "\r" +
"};";
    }

    /// <summary>
    /// The property declaration produces no Python member; only the accessors survive, as methods.
    /// X keeps get_Size and set_Size under their own names, while the getprop and putprop of S are
    /// renamed after the property to get_the_prop and set_the_prop. Fields become attributes set to
    /// 0 in __init__. The private size_ gains a leading underscore, while the public i does not.
    /// </summary>
    private static string DeclspecPropertiesTarget()
    {
        return
"class X:" + "\r" +
"" + "\r" +
"    def __init__(self):" + "\r" +
"        # instance fields found by C++ to Python Converter:" + "\r" +
"        self._size_ = 0" + "\r" +
"" + "\r" +
"" + "\r" +
"    def get_Size(self):" + "\r" +
"        return self._size_" + "\r" +
"    def set_Size(self, size):" + "\r" +
"        self._size_ = size" + "\r" +
"" + "\r" +
"" + "\r" +
"class S:" + "\r" +
"" + "\r" +
"    def __init__(self):" + "\r" +
"        # instance fields found by C++ to Python Converter:" + "\r" +
"        self.i = 0" + "\r" +
"" + "\r" +
"    def set_the_prop(self, j):" + "\r" +
"        self.i = j" + "\r" +
"    def get_the_prop(self):" + "\r" +
"        return self.i";
    }

    /// <summary>
    /// A try block with an empty body and three handlers: a named const reference catch, an unnamed
    /// const type catch and a catch-all ellipsis, each throwing a newly built object.
    /// </summary>
    private static string ExceptionHandlingSource()
    {
        return
"void ExceptionHandling()" + "\r" +
"{" + "\r" +
"	try" + "\r" +
"	{" + "\r" +
"	}" + "\r" +
"	catch (const Foo &f)" + "\r" +
"	{" + "\r" +
"		throw Foo();" + "\r" +
"	}" + "\r" +
"	catch (const Bar)" + "\r" +
"	{" + "\r" +
"		throw Bar();" + "\r" +
"	}" + "\r" +
"	catch (...)" + "\r" +
"	{" + "\r" +
"		throw FooBar();" + "\r" +
"	}" + "\r" +
"}";
    }

    /// <summary>
    /// The empty try body becomes pass, and "catch (const Foo &amp;f)" becomes "except Foo as f"
    /// with const and the reference marker dropped. The unnamed catch loses the as clause, "catch
    /// (...)" becomes a bare except, and "throw X()" becomes "raise X()".
    /// </summary>
    private static string ExceptionHandlingTarget()
    {
        return
"def ExceptionHandling():" + "\r" +
"    try:" + "\r" +
"        pass" + "\r" +
"    except Foo as f:" + "\r" +
"        raise Foo()" + "\r" +
"    except Bar:" + "\r" +
"        raise Bar()" + "\r" +
"    except:" + "\r" +
"        raise FooBar()";
    }

    /// <summary>
    /// Array forms to convert: a sized field, and array parameters with and without dimensions.
    /// Char arrays are filled from character lists ending in an explicit '\\0' or from string
    /// literals, and a char pointer points to a literal. Int arrays appear sized, initialized and
    /// with an inferred size, and two-dimensional arrays appear with and without initializers. The
    /// C# '\\0' puts a backslash and a zero in the text.
    /// </summary>
    private static string ArraysSource()
    {
        return
"class Arrays" + "\r" +
"{" + "\r" +
"	int x1[2];" + "\r" +
"" + "\r" +
"	void LocalArrays(int p1[], int p2[2], int p3[][2], int p4[2][3])" + "\r" +
"	{" + "\r" +
"		char c1[] = {'s', 'a', 'm', 'p', 'l', 'e', '\\0'};" + "\r" +
"		char c2[7] = {'s', 'a', 'm', 'p', 'l', 'e', '\\0'};" + "\r" +
"		char c3[] = \"sample string\";" + "\r" +
"		char c4[14] = \"sample string\";" + "\r" +
"		char *c5 = \"sample string\";" + "\r" +
"" + "\r" +
"		int x1[3];" + "\r" +
"		int y1[3] = {1,2,3};" + "\r" +
"		int z1[] = {1,2};" + "\r" +
"" + "\r" +
"		int w1[2][3];" + "\r" +
"		int w2[2][3] = {{1,2,3}, {4,5,6}};" + "\r" +
"		int w3[][3] = {{1,2,3}, {4,5,6}};" + "\r" +
"	}" + "\r" +
"};";
    }

    /// <summary>
    /// All five char forms become the same plain string with the terminator dropped, so {'s', ...,
    /// '\\0'} becomes "sample". Uninitialized int arrays become zero-filled comprehensions of the
    /// declared size; int w1[2][3] gives an outer range(2) of inner range(3) lists, so the first
    /// index stays the row count. Initializer lists become list literals, parameters lose their
    /// brackets, and the field x1 and the method LocalArrays, private by default in a C++ class,
    /// gain a leading underscore.
    /// </summary>
    private static string ArraysTarget()
    {
        return
"class Arrays:" + "\r" +
"" + "\r" +
"    def __init__(self):" + "\r" +
"        # instance fields found by C++ to Python Converter:" + "\r" +
"        self._x1 = [0 for _ in range(2)]" + "\r" +
"" + "\r" +
"" + "\r" +
"    def _LocalArrays(self, p1, p2, p3, p4):" + "\r" +
"        c1 = \"sample\"" + "\r" +
"        c2 = \"sample\"" + "\r" +
"        c3 = \"sample string\"" + "\r" +
"        c4 = \"sample string\"" + "\r" +
"        c5 = \"sample string\"" + "\r" +
"" + "\r" +
"        x1 = [0 for _ in range(3)]" + "\r" +
"        y1 = [1, 2, 3]" + "\r" +
"        z1 = [1, 2]" + "\r" +
"" + "\r" +
"        w1 = [[0 for _ in range(3)] for _ in range(2)]" + "\r" +
"        w2 = [[1, 2, 3], [4, 5, 6]]" + "\r" +
"        w3 = [[1, 2, 3], [4, 5, 6]]";
    }

    /// <summary>
    /// A class derived from a public base with two virtual overrides, the second also marked final.
    /// </summary>
    private static string InheritanceSource()
    {
        return
"class DerivedClass : public BaseClass" + "\r" +
"{" + "\r" +
"public:" + "\r" +
"	virtual void MethodOverrideOne() override" + "\r" +
"	{" + "\r" +
"	}" + "\r" +
"	virtual void MethodOverrideTwo() final override" + "\r" +
"	{" + "\r" +
"	}" + "\r" +
"};";
    }

    /// <summary>
    /// The public base specifier becomes a parenthesized base class, virtual, override and final
    /// are dropped, and each empty body becomes pass.
    /// </summary>
    private static string InheritanceTarget()
    {
        return
"class DerivedClass(BaseClass):" + "\r" +
"    def MethodOverrideOne(self):" + "\r" +
"        pass" + "\r" +
"    def MethodOverrideTwo(self):" + "\r" +
"        pass";
    }

    /// <summary>
    /// Standard-library collections: a vector and an unordered_map are built, filled with
    /// push_back, insert(make_pair) and indexing, queried with size and empty, and trimmed with
    /// erase. Brace initialization follows, including empty braces and types written without the
    /// std:: prefix.
    /// </summary>
    private static string CollectionsSource()
    {
        return
"#include <string>" + "\r" +
"#include <unordered_map>" + "\r" +
"#include <vector>" + "\r" +
"" + "\r" +
"class CollectionsDemo" + "\r" +
"{" + "\r" +
"private:" + "\r" +
"	void VectorsAndMaps()" + "\r" +
"	{" + "\r" +
"		std::vector<int> myList = std::vector<int>();" + "\r" +
"		myList.push_back(1);" + "\r" +
"		int i = 1;" + "\r" +
"		myList[0] = i;" + "\r" +
"		i = myList[0];" + "\r" +
"" + "\r" +
"		std::unordered_map<std::wstring, int> myDictionary = std::unordered_map<std::wstring, int>();" + "\r" +
"		std::wstring s = L\"test\";" + "\r" +
"		myDictionary.insert(std::make_pair(s, 1));" + "\r" +
"		myDictionary[s] = 2;" + "\r" +
"		int j = myDictionary[s];" + "\r" +
"		j = myDictionary.size();" + "\r" +
"		bool b = myDictionary.empty();" + "\r" +
"		myDictionary.erase(s);" + "\r" +
"	}" + "\r" +
"" + "\r" +
"	void VectorAndMapInitialization()" + "\r" +
"	{" + "\r" +
"		std::vector<int> v1 = { 1, 2, 3 };" + "\r" +
"		vector<int> v2 = {}; // no elements" + "\r" +
"" + "\r" +
"		std::unordered_map<string, string> map1 = { {\"Key1\", \"Value1\"}, {\"Key2\", \"Value2\"} };" + "\r" +
"		unordered_map<string, string> map2 = {}; // no elements" + "\r" +
"	}" + "\r" +
"};";
    }

    /// <summary>
    /// The include lines vanish, vectors become lists and maps become dicts. push_back maps to
    /// append, insert(make_pair(s, 1)) to update({s: 1}), size() to len(), empty() to a len() == 0
    /// comparison and erase to pop, and L"test" loses its L prefix. Brace pairs become dict
    /// entries, so {"Key1", "Value1"} becomes "Key1": "Value1", and trailing comments are kept
    /// behind #. Both methods sit in a private section, so their names gain a leading underscore.
    /// </summary>
    private static string CollectionsTarget()
    {
        return
"class CollectionsDemo:" + "\r" +
"    def _VectorsAndMaps(self):" + "\r" +
"        myList = []" + "\r" +
"        myList.append(1)" + "\r" +
"        i = 1" + "\r" +
"        myList[0] = i" + "\r" +
"        i = myList[0]" + "\r" +
"" + "\r" +
"        myDictionary = {}" + "\r" +
"        s = \"test\"" + "\r" +
"        myDictionary.update({s: 1})" + "\r" +
"        myDictionary[s] = 2" + "\r" +
"        j = myDictionary[s]" + "\r" +
"        j = len(myDictionary)" + "\r" +
"        b = len(myDictionary) == 0" + "\r" +
"        myDictionary.pop(s)" + "\r" +
"" + "\r" +
"    def _VectorAndMapInitialization(self):" + "\r" +
"        v1 = [1, 2, 3]" + "\r" +
"        v2 = [] # no elements" + "\r" +
"" + "\r" +
"        map1 = {\"Key1\": \"Value1\", \"Key2\": \"Value2\"}" + "\r" +
"        map2 = {} # no elements";
    }

    /// <summary>
    /// Member function pointer types are declared once by typedef and once by a using alias. Each
    /// is assigned the address of matchedMethod and called through this-&gt;*, so both declaration
    /// forms appear with the same call pattern.
    /// </summary>
    private static string FunctionPointersSource()
    {
        return
"class FunctionPointers" + "\r" +
"{" + "\r" +
"	typedef void(FunctionPointers::*Foo1)();" + "\r" +
"	using Foo2 = void(FunctionPointers::*)();" + "\r" +
"" + "\r" +
"	void method()" + "\r" +
"	{" + "\r" +
"		Foo1 Ptr1 = &FunctionPointers::matchedMethod;" + "\r" +
"		(this->*Ptr1)();" + "\r" +
"" + "\r" +
"		Foo2 Ptr2 = &FunctionPointers::matchedMethod;" + "\r" +
"		(this->*Ptr2)();" + "\r" +
"	}" + "\r" +
"" + "\r" +
"	void matchedMethod()" + "\r" +
"	{" + "\r" +
"	}" + "\r" +
"};";
    }

    /// <summary>
    /// Each pointer type becomes a nested class with an invoke method whose body is pass, and each
    /// pointer assignment becomes a lambda that calls self._matchedMethod. The methods are private
    /// by default in a C++ class, so they gain a leading underscore.
    /// </summary>
    private static string FunctionPointersTarget()
    {
        return
"class FunctionPointers:" + "\r" +
"    class Foo1:" + "\r" +
"        def invoke(self):" + "\r" +
"            pass" + "\r" +
"" + "\r" +
"    class Foo2:" + "\r" +
"        def invoke(self):" + "\r" +
"            pass" + "\r" +
"" + "\r" +
"" + "\r" +
"    def _method(self):" + "\r" +
"        Ptr1 = lambda : self._matchedMethod()" + "\r" +
"        Ptr1.invoke()" + "\r" +
"" + "\r" +
"        Ptr2 = lambda : self._matchedMethod()" + "\r" +
"        Ptr2.invoke()" + "\r" +
"" + "\r" +
"    def _matchedMethod(self):" + "\r" +
"        pass";
    }

    /// <summary>
    /// Default arguments on a constructor and on methods with one, two, and a mix of required and
    /// defaulted parameters. Method3 puts the required i before two defaulted ones, the order
    /// Python also demands.
    /// </summary>
    private static string DefaultParameterValuesSource()
    {
        return
"class Sample" + "\r" +
"{" + "\r" +
"public:" + "\r" +
"" + "\r" +
"	Sample(int i = 0)" + "\r" +
"	{" + "\r" +
"	}" + "\r" +
"" + "\r" +
"	void Method1(int i = 0)" + "\r" +
"	{" + "\r" +
"	}" + "\r" +
"" + "\r" +
"	void Method2(int i = 0, int j = 1)" + "\r" +
"	{" + "\r" +
"	}" + "\r" +
"" + "\r" +
"	void Method3(int i, int j = 1, int k = 2)" + "\r" +
"	{" + "\r" +
"	}" + "\r" +
"};";
    }

    /// <summary>
    /// The constructor becomes __init__, int types are dropped, and each default is written as
    /// name=value with no spaces, so Method3 becomes (self, i, j=1, k=2). Empty bodies become pass.
    /// </summary>
    private static string DefaultParameterValuesTarget()
    {
        return
"class Sample:" + "\r" +
"" + "\r" +
"    def __init__(self, i=0):" + "\r" +
"        pass" + "\r" +
"" + "\r" +
"    def Method1(self, i=0):" + "\r" +
"        pass" + "\r" +
"" + "\r" +
"    def Method2(self, i=0, j=1):" + "\r" +
"        pass" + "\r" +
"" + "\r" +
"    def Method3(self, i, j=1, k=2):" + "\r" +
"        pass";
    }

    /// <summary>
    /// Constructor and destructor forms: a default constructor with a virtual destructor, and a
    /// class with two overloaded constructors using member initializer lists, one of which lists
    /// m_obj1 out of declaration order. A nested class is also constructed with direct, copy and
    /// mixed multi-variable declarations.
    /// </summary>
    private static string ConstructorsAndDestructorsSource()
    {
        return
"class ClassOne" + "\r" +
"{" + "\r" +
"public:" + "\r" +
"	ClassOne()" + "\r" +
"	{" + "\r" +
"	}" + "\r" +
"	virtual ~ClassOne()" + "\r" +
"	{" + "\r" +
"	}" + "\r" +
"};" + "\r" +
"" + "\r" +
"// member initialization syntax:" + "\r" +
"class ClassTwo" + "\r" +
"{" + "\r" +
"	int m_val1;" + "\r" +
"	int m_val2;" + "\r" +
"	Foo m_obj1;" + "\r" +
"	Foo *m_pointer;" + "\r" +
"	const int constant;" + "\r" +
"" + "\r" +
"	ClassTwo(int value1) : m_val1(value1), m_val2(2)" + "\r" +
"	{" + "\r" +
"	}" + "\r" +
"" + "\r" +
"	ClassTwo() : m_obj1(1,2), m_val1(1), m_val2(2)" + "\r" +
"	{" + "\r" +
"	}" + "\r" +
"};" + "\r" +
"" + "\r" +
"// calling constructors" + "\r" +
"class ExternalFoo" + "\r" +
"{" + "\r" +
"	class InternalFoo" + "\r" +
"	{" + "\r" +
"		int m_value;" + "\r" +
"	public:" + "\r" +
"		InternalFoo(int x): m_value(x)" + "\r" +
"		{" + "\r" +
"		}" + "\r" +
"	};" + "\r" +
"" + "\r" +
"	void CallInternalFoo()" + "\r" +
"	{" + "\r" +
"		// short version:" + "\r" +
"		InternalFoo y(1);" + "\r" +
"		// long version:" + "\r" +
"		InternalFoo z = InternalFoo(1);" + "\r" +
"" + "\r" +
"		// multiple variables declared, some using constructor, some not:" + "\r" +
"		InternalFoo u(1), v, w(2), x = f(g);" + "\r" +
"	}" + "\r" +
"};";
    }

    /// <summary>
    /// The destructor becomes close() and the constructor becomes __init__. Both ClassTwo
    /// constructors appear as __init__ under a note on multiple constructors that keeps each
    /// original line. Field defaults move into _initialize_instance_fields, which each __init__
    /// calls before applying its initializer list. Defaults follow the declared type: 0 for int and
    /// const int, Foo() for an object member, None for a pointer. "InternalFoo u(1), v, w(2), x =
    /// f(g)" splits into four assignments, with the argument-less v becoming InternalFoo().
    /// </summary>
    private static string ConstructorsAndDestructorsTarget()
    {
        return
"class ClassOne:" + "\r" +
"    def __init__(self):" + "\r" +
"        pass" + "\r" +
"    def close(self):" + "\r" +
"        pass" + "\r" +
"" + "\r" +
"# member initialization syntax:" + "\r" +
"class ClassTwo:" + "\r" +
"" + "\r" +
"    def _initialize_instance_fields(self):" + "\r" +
"        # instance fields found by C++ to Python Converter:" + "\r" +
"        self._m_val1 = 0" + "\r" +
"        self._m_val2 = 0" + "\r" +
"        self._m_obj1 = Foo()" + "\r" +
"        self._m_pointer = None" + "\r" +
"        self._constant = 0" + "\r" +
"" + "\r" +
"" + "\r" +
"# C++ TO PYTHON CONVERTER TASK: There is no Python equivalent to multiple constructors:" + "\r" +
"# ORIGINAL LINE: ClassTwo(int value1) : m_val1(value1), m_val2(2)" + "\r" +
"    def __init__(self, value1):" + "\r" +
"        self._initialize_instance_fields()" + "\r" +
"" + "\r" +
"        self._m_val1 = value1" + "\r" +
"        self._m_val2 = 2" + "\r" +
"" + "\r" +
"# C++ TO PYTHON CONVERTER TASK: There is no Python equivalent to multiple constructors:" + "\r" +
"# ORIGINAL LINE: ClassTwo() : m_obj1(1,2), m_val1(1), m_val2(2)" + "\r" +
"    def __init__(self):" + "\r" +
"        self._initialize_instance_fields()" + "\r" +
"" + "\r" +
"        self._m_obj1 = Foo(1,2)" + "\r" +
"        self._m_val1 = 1" + "\r" +
"        self._m_val2 = 2" + "\r" +
"" + "\r" +
"# calling constructors" + "\r" +
"class ExternalFoo:" + "\r" +
"    class InternalFoo:" + "\r" +
"        def __init__(self, x):" + "\r" +
"            # instance fields found by C++ to Python Converter:" + "\r" +
"            self._m_value = 0" + "\r" +
"" + "\r" +
"            self._m_value = x" + "\r" +
"" + "\r" +
"    def _CallInternalFoo(self):" + "\r" +
"        # short version:" + "\r" +
"        y = InternalFoo(1)" + "\r" +
"        # long version:" + "\r" +
"        z = InternalFoo(1)" + "\r" +
"" + "\r" +
"        # multiple variables declared, some using constructor, some not:" + "\r" +
"        u = InternalFoo(1)" + "\r" +
"        v = InternalFoo()" + "\r" +
"        w = InternalFoo(2)" + "\r" +
"        x = f(g)";
    }

    /// <summary>
    /// Twenty-two operator overloads are declared in the class and then defined out of line with
    /// empty bodies; the definitions name the parameter other, while the declarations use
    /// other_instance. OperatorCalls then uses binary operators, unary operators (including prefix
    /// and postfix increment and decrement) and relational operators.
    /// </summary>
    private static string OperatorOverloadingSource()
    {
        return
"class OpSample" + "\r" +
"{" + "\r" +
"public:" + "\r" +
"	OpSample operator+(OpSample other_instance);" + "\r" +
"	OpSample operator-(OpSample other_instance);" + "\r" +
"	OpSample operator*(OpSample other_instance);" + "\r" +
"	OpSample operator/(OpSample other_instance);" + "\r" +
"	bool operator ==(OpSample other_instance);" + "\r" +
"	bool operator !=(OpSample other_instance);" + "\r" +
"	OpSample operator ++();" + "\r" +
"	OpSample operator --();" + "\r" +
"	OpSample operator %(OpSample other_instance);" + "\r" +
"	OpSample operator ^(OpSample other_instance);" + "\r" +
"	bool operator &(OpSample other_instance);" + "\r" +
"	bool operator |(OpSample other_instance);" + "\r" +
"	OpSample operator <<(OpSample other_instance);" + "\r" +
"	OpSample operator >>(OpSample other_instance);" + "\r" +
"	bool operator >(OpSample other_instance);" + "\r" +
"	bool operator <(OpSample other_instance);" + "\r" +
"	bool operator >=(OpSample other_instance);" + "\r" +
"	bool operator <=(OpSample other_instance);" + "\r" +
"	OpSample operator ~();" + "\r" +
"	bool operator !();" + "\r" +
"	bool operator &&(OpSample other_instance);" + "\r" +
"	bool operator ||(OpSample other_instance);" + "\r" +
"};" + "\r" +
"" + "\r" +
"OpSample OpSample::operator+(OpSample other){}" + "\r" +
"OpSample OpSample::operator-(OpSample other){}" + "\r" +
"OpSample OpSample::operator*(OpSample other){}" + "\r" +
"OpSample OpSample::operator/(OpSample other){}" + "\r" +
"bool OpSample::operator ==(OpSample other){}" + "\r" +
"bool OpSample::operator !=(OpSample other){}" + "\r" +
"OpSample OpSample::operator ++(){}" + "\r" +
"OpSample OpSample::operator --(){}" + "\r" +
"OpSample OpSample::operator %(OpSample other){}" + "\r" +
"OpSample OpSample::operator ^(OpSample other){}" + "\r" +
"bool OpSample::operator &(OpSample other){}" + "\r" +
"bool OpSample::operator |(OpSample other){}" + "\r" +
"OpSample OpSample::operator <<(OpSample other){}" + "\r" +
"OpSample OpSample::operator >>(OpSample other){}" + "\r" +
"bool OpSample::operator >(OpSample other){}" + "\r" +
"bool OpSample::operator <(OpSample other){}" + "\r" +
"bool OpSample::operator >=(OpSample other){}" + "\r" +
"bool OpSample::operator <=(OpSample other){}" + "\r" +
"OpSample OpSample::operator ~(){}" + "\r" +
"bool OpSample::operator !(){}" + "\r" +
"bool OpSample::operator &&(OpSample other){}" + "\r" +
"bool OpSample::operator ||(OpSample other){}" + "\r" +
"" + "\r" +
"class OperatorCalls" + "\r" +
"{" + "\r" +
"	void Method()" + "\r" +
"	{" + "\r" +
"		OpSample o;" + "\r" +
"" + "\r" +
"		// binary operators:" + "\r" +
"		x = o + o;" + "\r" +
"		x = o - o;" + "\r" +
"		x = o * o;" + "\r" +
"		x = o / o;" + "\r" +
"		x = o % 2;" + "\r" +
"		x = o & o;" + "\r" +
"		x = o | o;" + "\r" +
"		x = o << 2;" + "\r" +
"		x = o >> 2;" + "\r" +
"		x = o ^ o;" + "\r" +
"" + "\r" +
"		// unary operators:" + "\r" +
"		x = !o;" + "\r" +
"		x = ~o;" + "\r" +
"		x = ++o;" + "\r" +
"		x = o++;" + "\r" +
"		x = --o;" + "\r" +
"		x = o--;" + "\r" +
"" + "\r" +
"		// relational operators:" + "\r" +
"		OpSample u;" + "\r" +
"		x = o == u;" + "\r" +
"		x = o != u;" + "\r" +
"		x = o < u;" + "\r" +
"		x = o <= u;" + "\r" +
"		x = o > u;" + "\r" +
"		x = o >= u;" + "\r" +
"	}" + "\r" +
"};";
    }

    /// <summary>
    /// Each operator becomes a named method, e.g. + to add, ^ to exclusive_or, ~ to ones_complement
    /// and ! to not, and each use becomes a call on the left operand, so "o % 2" becomes
    /// "o.modulus(2)". The declaration and the definition of each operator merge into one method
    /// that takes the definition's parameter name, other. Prefix "x = ++o" becomes "x =
    /// o.increment()", while postfix "x = o++" splits into "x = o" followed by "o.increment()", so
    /// the assignment reads o before the increment runs.
    /// </summary>
    private static string OperatorOverloadingTarget()
    {
        return
"class OpSample:" + "\r" +
"    def add(self, other):" + "\r" +
"        pass" + "\r" +
"" + "\r" +
"    def subtract(self, other):" + "\r" +
"        pass" + "\r" +
"" + "\r" +
"    def multiply(self, other):" + "\r" +
"        pass" + "\r" +
"" + "\r" +
"    def divide(self, other):" + "\r" +
"        pass" + "\r" +
"" + "\r" +
"    def equals_to(self, other):" + "\r" +
"        pass" + "\r" +
"" + "\r" +
"    def not_equals_to(self, other):" + "\r" +
"        pass" + "\r" +
"" + "\r" +
"    def increment(self):" + "\r" +
"        pass" + "\r" +
"" + "\r" +
"    def decrement(self):" + "\r" +
"        pass" + "\r" +
"" + "\r" +
"    def modulus(self, other):" + "\r" +
"        pass" + "\r" +
"" + "\r" +
"    def exclusive_or(self, other):" + "\r" +
"        pass" + "\r" +
"" + "\r" +
"    def bitwise_and(self, other):" + "\r" +
"        pass" + "\r" +
"" + "\r" +
"    def bitwise_or(self, other):" + "\r" +
"        pass" + "\r" +
"" + "\r" +
"    def left_shift(self, other):" + "\r" +
"        pass" + "\r" +
"" + "\r" +
"    def right_shift(self, other):" + "\r" +
"        pass" + "\r" +
"" + "\r" +
"    def greater_than(self, other):" + "\r" +
"        pass" + "\r" +
"" + "\r" +
"    def less_than(self, other):" + "\r" +
"        pass" + "\r" +
"" + "\r" +
"    def greater_than_or_equal_to(self, other):" + "\r" +
"        pass" + "\r" +
"" + "\r" +
"    def less_than_or_equal_to(self, other):" + "\r" +
"        pass" + "\r" +
"" + "\r" +
"    def ones_complement(self):" + "\r" +
"        pass" + "\r" +
"" + "\r" +
"    def not(self):" + "\r" +
"        pass" + "\r" +
"" + "\r" +
"    def logical_and(self, other):" + "\r" +
"        pass" + "\r" +
"" + "\r" +
"    def logical_or(self, other):" + "\r" +
"        pass" + "\r" +
"" + "\r" +
"class OperatorCalls:" + "\r" +
"    def _Method(self):" + "\r" +
"        o = OpSample()" + "\r" +
"" + "\r" +
"        # binary operators:" + "\r" +
"        x = o.add(o)" + "\r" +
"        x = o.subtract(o)" + "\r" +
"        x = o.multiply(o)" + "\r" +
"        x = o.divide(o)" + "\r" +
"        x = o.modulus(2)" + "\r" +
"        x = o.bitwise_and(o)" + "\r" +
"        x = o.bitwise_or(o)" + "\r" +
"        x = o.left_shift(2)" + "\r" +
"        x = o.right_shift(2)" + "\r" +
"        x = o.exclusive_or(o)" + "\r" +
"" + "\r" +
"        # unary operators:" + "\r" +
"        x = o.not()" + "\r" +
"        x = o.ones_complement()" + "\r" +
"        x = o.increment()" + "\r" +
"        x = o" + "\r" +
"        o.increment()" + "\r" +
"        x = o.decrement()" + "\r" +
"        x = o" + "\r" +
"        o.decrement()" + "\r" +
"" + "\r" +
"        # relational operators:" + "\r" +
"        u = OpSample()" + "\r" +
"        x = o.equals_to(u)" + "\r" +
"        x = o.not_equals_to(u)" + "\r" +
"        x = o.less_than(u)" + "\r" +
"        x = o.less_than_or_equal_to(u)" + "\r" +
"        x = o.greater_than(u)" + "\r" +
"        x = o.greater_than_or_equal_to(u)";
    }

    /// <summary>
    /// A class wrapping a ten-element int array, with an operator[] that returns a reference and so
    /// can be read or written.
    /// </summary>
    private static string IndexersSource()
    {
        return
"class indexers" + "\r" +
"{" + "\r" +
"public:" + "\r" +
"	int z[10];" + "\r" +
"" + "\r" +
"	int &operator[](int i)" + "\r" +
"	{" + "\r" +
"		return z[i];" + "\r" +
"	}" + "\r" +
"};";
    }

    /// <summary>
    /// Because the returned reference can stand on either side of an assignment, the operator
    /// becomes two methods: get(self, i), which returns self.z[i], and set(self, i, value), which
    /// stores into it. The field int z[10] becomes a list of ten zeros, and z is public, so it gets
    /// no underscore.
    /// </summary>
    private static string IndexersTarget()
    {
        return
"class indexers:" + "\r" +
"" + "\r" +
"    def __init__(self):" + "\r" +
"        # instance fields found by C++ to Python Converter:" + "\r" +
"        self.z = [0 for _ in range(10)]" + "\r" +
"" + "\r" +
"" + "\r" +
"    def get(self, i):" + "\r" +
"        return self.z[i]" + "\r" +
"    def set(self, i, value):" + "\r" +
"        self.z[i] = value";
    }

    /// <summary>
    /// Seven switch statements on the same pivot cover grouped cases, an empty case and default.
    /// They also cover several fall-through patterns: a case falling into default, cases ending
    /// with no break, a case falling into grouped labels, and an empty case label stacked over
    /// default.
    /// </summary>
    private static string SwitchSource()
    {
        return
"void Switch()" + "\r" +
"{" + "\r" +
"	switch (pivot)" + "\r" +
"	{" + "\r" +
"		case 1:" + "\r" +
"			foo();" + "\r" +
"			break;" + "\r" +
"		case 2:" + "\r" +
"		case 3:" + "\r" +
"			bar();" + "\r" +
"			break;" + "\r" +
"		case 4:" + "\r" +
"			break;" + "\r" +
"		default:" + "\r" +
"			ack();" + "\r" +
"			break;" + "\r" +
"	}" + "\r" +
"" + "\r" +
"	switch (pivot)" + "\r" +
"	{" + "\r" +
"		case 1:" + "\r" +
"			foo();" + "\r" +
"			break;" + "\r" +
"		case 2:" + "\r" +
"			bar();" + "\r" +
"			break;" + "\r" +
"		case 4:" + "\r" +
"			foo();" + "\r" +
"		default:" + "\r" +
"			ack();" + "\r" +
"			break;" + "\r" +
"	}" + "\r" +
"" + "\r" +
"	switch (pivot)" + "\r" +
"	{" + "\r" +
"		case 1:" + "\r" +
"			foo();" + "\r" +
"		case 2:" + "\r" +
"			bar();" + "\r" +
"	}" + "\r" +
"" + "\r" +
"	switch (pivot)" + "\r" +
"	{" + "\r" +
"		case 1:" + "\r" +
"			foo();" + "\r" +
"		case 2:" + "\r" +
"		case 3:" + "\r" +
"			bar();" + "\r" +
"			break;" + "\r" +
"	}" + "\r" +
"" + "\r" +
"	switch (pivot)" + "\r" +
"	{" + "\r" +
"		case 1:" + "\r" +
"			foo();" + "\r" +
"		default:" + "\r" +
"			ack();" + "\r" +
"	}" + "\r" +
"" + "\r" +
"	switch (pivot)" + "\r" +
"	{" + "\r" +
"		case 1:" + "\r" +
"			foo();" + "\r" +
"		case 2:" + "\r" +
"			bar();" + "\r" +
"		default:" + "\r" +
"			ack();" + "\r" +
"	}" + "\r" +
"" + "\r" +
"	switch (pivot)" + "\r" +
"	{" + "\r" +
"		case 1:" + "\r" +
"		default:" + "\r" +
"			ack();" + "\r" +
"	}" + "\r" +
"}";
    }

    /// <summary>
    /// A switch whose cases all end in break becomes a match statement: "case 2: case 3:" joins as
    /// "case 2 | 3", an empty case becomes pass, and default becomes "case other". Fall-through
    /// forces an if chain, where each body runs under a condition listing every label that reaches
    /// it. In the third switch, bar() runs when pivot is 1 or 2, because case 1 falls into case 2.
    /// In the second switch, case 4 falls into default, so ack() runs when pivot is neither 1 nor
    /// 2.
    /// </summary>
    private static string SwitchTarget()
    {
        // When every case falls into a default that has no break, the default body runs on every
        // path, hence the bare ack() lines. In the final switch, the empty case 1 over default
        // collapses to a single "case other", because both labels run ack().
        return
"def Switch():" + "\r" +
"    match pivot:" + "\r" +
"        case 1:" + "\r" +
"            foo()" + "\r" +
"        case 2 | 3:" + "\r" +
"            bar()" + "\r" +
"        case 4:" + "\r" +
"            pass" + "\r" +
"        case other:" + "\r" +
"            ack()" + "\r" +
"" + "\r" +
"    if pivot == 1:" + "\r" +
"        foo()" + "\r" +
"    elif pivot == 2:" + "\r" +
"        bar()" + "\r" +
"    elif pivot == 4:" + "\r" +
"        foo()" + "\r" +
"" + "\r" +
"    if pivot != 1 and pivot != 2:" + "\r" +
"        ack()" + "\r" +
"" + "\r" +
"    if pivot == 1:" + "\r" +
"        foo()" + "\r" +
"    if (pivot == 1) or (pivot == 2):" + "\r" +
"        bar()" + "\r" +
"" + "\r" +
"    if pivot == 1:" + "\r" +
"        foo()" + "\r" +
"    if (pivot == 1) or (pivot == 2) or (pivot == 3):" + "\r" +
"        bar()" + "\r" +
"" + "\r" +
"    if pivot == 1:" + "\r" +
"        foo()" + "\r" +
"" + "\r" +
"    ack()" + "\r" +
"" + "\r" +
"    if pivot == 1:" + "\r" +
"        foo()" + "\r" +
"    if (pivot == 1) or (pivot == 2):" + "\r" +
"        bar()" + "\r" +
"" + "\r" +
"    ack()" + "\r" +
"" + "\r" +
"    match pivot:" + "\r" +
"        case other:" + "\r" +
"            ack()";
    }

    /// <summary>
    /// While, do-while, counting for and range-based for loops, each with and without braces. Some
    /// for loops put two variables in the initializer, use comma-separated increments or have a
    /// compound condition, and the last one assigns existing variables instead of declaring them.
    /// </summary>
    private static string LoopsSource()
    {
        return
"void WhileLoops()" + "\r" +
"{" + "\r" +
"	while (while_condition)" + "\r" +
"		foo();" + "\r" +
"" + "\r" +
"	while (while_condition)" + "\r" +
"	{" + "\r" +
"		foo();" + "\r" +
"	}" + "\r" +
"}" + "\r" +
"" + "\r" +
"void DoWhileLoops()" + "\r" +
"{" + "\r" +
"	do" + "\r" +
"		foo();" + "\r" +
"	while (do_condition);" + "\r" +
"" + "\r" +
"	do" + "\r" +
"	{" + "\r" +
"		foo();" + "\r" +
"	} while (do_condition);" + "\r" +
"}" + "\r" +
"" + "\r" +
"void ForLoops()" + "\r" +
"{" + "\r" +
"	for (int i = 0; i < 10; i++)" + "\r" +
"	{" + "\r" +
"		foo();" + "\r" +
"	}" + "\r" +
"" + "\r" +
"	for (int i = 0, j = 2; i < x; i++, j++)" + "\r" +
"	{" + "\r" +
"	}" + "\r" +
"" + "\r" +
"	for (int j=9, k=1; j == k + 1 || j != k; j--, k++)" + "\r" +
"	{" + "\r" +
"		code;" + "\r" +
"	}" + "\r" +
"" + "\r" +
"	for (i=9, j=1; i>0 && j<9; i--, j++)" + "\r" +
"	{" + "\r" +
"		code;" + "\r" +
"	}" + "\r" +
"}" + "\r" +
"" + "\r" +
"void ForEachLoops()" + "\r" +
"{" + "\r" +
"	for (Foo f : FooList)" + "\r" +
"	{" + "\r" +
"	}" + "\r" +
"" + "\r" +
"	for (Foo f : FooList)" + "\r" +
"		foo();" + "\r" +
"}";
    }

    /// <summary>
    /// Braced and unbraced bodies give the same Python. A do-while becomes a while over a
    /// loop_condition flag that is set to True first, so the body runs at least once, and is
    /// reloaded from do_condition at the end of each pass. Only "for (int i = 0; i &lt; 10; i++)"
    /// becomes range(0, 10). The other for loops become assignments before a while, with the steps
    /// appended after the body, so "j--, k++" gives "j -= 1" and "k += 1", and || and &amp;&amp;
    /// become or and and. "for (Foo f : FooList)" becomes "for f in FooList".
    /// </summary>
    private static string LoopsTarget()
    {
        return
"def WhileLoops():" + "\r" +
"    while while_condition:" + "\r" +
"        foo()" + "\r" +
"" + "\r" +
"    while while_condition:" + "\r" +
"        foo()" + "\r" +
"" + "\r" +
"def DoWhileLoops():" + "\r" +
"    loop_condition = True" + "\r" +
"    while loop_condition:" + "\r" +
"        foo()" + "\r" +
"        loop_condition = do_condition" + "\r" +
"" + "\r" +
"    loop_condition = True" + "\r" +
"    while loop_condition:" + "\r" +
"        foo()" + "\r" +
"        loop_condition = do_condition" + "\r" +
"" + "\r" +
"def ForLoops():" + "\r" +
"    for i in range(0, 10):" + "\r" +
"        foo()" + "\r" +
"" + "\r" +
"    i = 0" + "\r" +
"    j = 2" + "\r" +
"    while i < x:" + "\r" +
"        i += 1" + "\r" +
"        j += 1" + "\r" +
"" + "\r" +
"    j = 9" + "\r" +
"    k = 1" + "\r" +
"    while j == k + 1 or j != k:" + "\r" +
"        code" + "\r" +
"        j -= 1" + "\r" +
"        k += 1" + "\r" +
"" + "\r" +
"    i = 9" + "\r" +
"    j = 1" + "\r" +
"    while i > 0 and j < 9:" + "\r" +
"        code" + "\r" +
"        i -= 1" + "\r" +
"        j += 1" + "\r" +
"" + "\r" +
"def ForEachLoops():" + "\r" +
"    for f in FooList:" + "\r" +
"        pass" + "\r" +
"" + "\r" +
"    for f in FooList:" + "\r" +
"        foo()";
    }
}
