/*
 * Unit tests that call the declaration helpers directly on one line or a short list of lines, then
 * check the rewritten text, the inheritance records, the access type and the notes gathered in
 * CPlusUtilityFunctions.Notes. Each helper takes the line by ref and may also edit the surrounding
 * list in place. Parallel runs are disabled for these tests because they clear the shared Notes
 * list and swap ConversionState.Current, restoring it in a finally block.
 */
using System.Collections.Generic;
using Xunit;

// Tests that set the shared conversion state run alone.
[CollectionDefinition("Declarations", DisableParallelization = true)]
public class DeclarationsCollection
{
}

/// <summary>
/// Joining the "Declarations" collection keeps these tests from overlapping with any other test
/// that uses the same shared state.
/// </summary>
[Collection("Declarations")]
public class DeclarationTests
{
    [Fact]
    public void StdFunctionTypedefBecomesFunctionPointerTypedef()
    {
        string line = "  typedef std::function<void(int, const char*)> Callback;";
        // It returns true only when it rewrites the line, and the line's leading spaces are kept;
        // a plain typedef returns false.
        Assert.True(CPlusFriendBase.CPlusConvertStdFunctionTypedef(ref line));
        Assert.Equal("  typedef void(*Callback)(int, const char*);", line);
        string plain = "typedef int Number;";
        Assert.False(CPlusFriendBase.CPlusConvertStdFunctionTypedef(ref plain));
    }

    [Fact]
    public void TypedefOfAnonymousStructTakesTheAliasAsItsName()
    {
        var lines = new List<string> { "typedef struct {", "    int x;", "}", "Point; // alias" };
        string line = lines[0];
        // The scan starts at index 1, below the header. The closing "}" becomes "};" and the alias
        // line is replaced with "ignore".
        CPlusFriendBase.CPlus_MoveTypedefName(ref line, lines, 1, "struct");
        Assert.Equal("struct Point {", line);
        Assert.Equal("};", lines[2]);
        Assert.Equal("ignore", lines[3]);
    }

    [Theory]
    [InlineData("friend void swap(A& a, A& b);", true)]
    [InlineData("int values[4];", false)]
    [InlineData("typedef decltype(f()) R;", false)]
    public void FriendFunctionImplementationIsACallDeclaration(string line, bool expected)
    {
        Assert.Equal(expected, CPlusFriendBase.CPlusIsFriendFunctionImplementation(line));
    }

    [Theory]
    [InlineData("class D : public B1, private ns::B2< int, T >", false, "B1|ns::B2|int, T|B2`2", "PrivateInheritance", CPlusConversionNotes.NoConceptOfPrivateInheritance)]
    [InlineData("class D : protected virtual Base", false, "Base", "ProtectedInheritance", CPlusConversionNotes.NoConceptOfProtectedInheritance)]
    [InlineData("struct S : Base", true, "Base", "PublicInheritance", null)]
    [InlineData("class C : Base", false, "Base", "PrivateInheritance", null)]
    public void InheritanceListIsTakenFromTheClassHeader(string header, bool unlessPublic, string bases, string access, string note)
    {
        CPlusUtilityFunctions.Notes.Clear();
        var info = new List<CInheritanceInformation>();
        string line = header;
        CPlusStatementTypeBase.CPlus_ExtractInheritanceList(ref line, unlessPublic, info, out CSharpClassAccessType accessType);
        // The header is cut at the colon and trailing spaces are trimmed, so "struct S : Base"
        // becomes "struct S".
        Assert.Equal(header.Substring(0, header.IndexOf(':')).TrimEnd(), line);
        string[] expected = bases.Split('|');
        Assert.Equal(expected[0], info[0].BaseClassWithoutSpaces);
        // For the two-base header, the second record keeps "ns::B2" with its spaces removed, the
        // type arguments "int, T" and the simple name "B2`2", whose 2 counts those arguments.
        if (expected.Length > 1)
            Assert.Equal((expected[1], expected[2], expected[3]), (info[1].BaseClassWithoutSpaces, info[1].GenericTypeArguments, info[1].SimpleName));
        // An explicit private or protected base yields that access type together with its note.
        // "class C : Base" is private without a note, and a struct with unlessPublic set is
        // public.
        Assert.Equal(access, accessType.ToString());
        Assert.Equal(note == null ? new string[0] : new[] { note }, CPlusUtilityFunctions.Notes);
    }

    [Theory]
    [InlineData("class Node : public std::enable_shared_from_this<Node>", "class Node")]
    [InlineData("class Node : public enable_shared_from_this<Node>, public Base", "class Node : public Base")]
    [InlineData("class Foo<int> : Base", "class Foo : Base")]
    [InlineData("class Node : public enable_shared_from_this<Other>", "class Node : enable_shared_from_this<Other>")]
    public void ClassHeaderLosesSpecializationAndSharedFromThisBase(string header, string expected)
    {
        // The name is the second token after splitting on space or '<', so "class Foo<int> : Base"
        // gives "Foo".
        string name = header.Split(' ', '<')[1];
        CPlusStatementTypeBase.CPlusHandleFriendshipDeclarations(ref header, name, 0, "class", false, "", false);
        // The enable_shared_from_this base is removed only when its argument is the class itself.
        // With Other it stays but loses "public".
        Assert.Equal(expected, header);
    }

    [Fact]
    public void ForwardDeclarationReceivesTheClassImplementationOrBecomesAComment()
    {
        var saved = ConversionState.Current;
        try
        {
            ConversionState.Current = new ConversionState.FileState { ClassImplementationCount = 1 };
            var lines = new List<string> { "class Impl;", "int x;", "class Impl // body", "{", "    int v;", "};", "int y;" };
            string line = lines[0];
            CPlusStatementTypeBase.CPlus_ConvertForwardClassToCSharp(ref line, lines, 0, "", out bool handled);
            Assert.True(handled);
            // The body from "class Impl // body" to "};" moves just below the forward declaration,
            // indented one level, and leaves its old place.
            Assert.Equal(new[] { "class Impl;", "    class Impl // body", "    {", "        int v;", "    };", "int x;", "int y;" }, lines);

            string missing = "struct Gone;";
            CPlusStatementTypeBase.CPlus_ConvertForwardClassToCSharp(ref missing, new List<string> { missing }, 0, "", out handled);
            // When the list has no body, handled is false and the line is turned into a comment.
            Assert.Equal((false, "//struct Gone;"), (handled, missing));

            ConversionState.Current = new ConversionState.FileState();
            CPlusUtilityFunctions.Notes.Clear();
            string unused = "  class Impl;";
            CPlusStatementTypeBase.CPlus_ConvertForwardClassToCSharp(ref unused, lines, 0, "", out _);
            // With a fresh state the declaration becomes a comment that keeps its leading spaces,
            // and one note is recorded.
            Assert.Equal("  //class Impl;", unused);
            Assert.Equal(new[] { CPlusConversionNotes.NoNeedOfForwardClassDeclarations }, CPlusUtilityFunctions.Notes);
        }
        finally
        {
            // The saved state is restored even after a failed assert, so later tests see it
            // unchanged.
            ConversionState.Current = saved;
        }
    }
}
