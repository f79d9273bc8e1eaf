/*
 * Runs FinalPass.Execute on single lines or short blocks and checks the Python it writes: keyword
 * and operator rewrites, raw strings, the free edition line limit, conversion notes, switch
 * statements, prototypes and comments. Final resets AppCore and sets the snippet flag before every
 * run because the pass reads shared static state. A file run passes the name test.cpp and a
 * snippet passes an empty name.
 */
using System.Linq;
using System.Text;
using Xunit;

// the passes share static conversion state (imports, pending messages): run alone
[CollectionDefinition("Passes", DisableParallelization = true)]
public class PassesCollection { }

[Collection("Passes")]
public class FinalPassTests
{
    // other tests change the indentation option
    public FinalPassTests() => OutputFormatting.IndentText = "    ";

    private static string Final(string code, bool snippet)
    {
        // Clears state left over from the previous test.
        AppCore.Reset();
        ConversionState.IsSnippet = snippet;
        return FinalPass.Execute(code, snippet ? "" : "test.cpp", snippet);
    }

    /// <summary>
    /// Each row runs as a snippet. For example, a loop counting down to 1 becomes range(n, 1 - 1,
    /// -1), with the stop moved one past the inclusive bound, and a trailing "while (more);"
    /// becomes an indented break test.
    /// </summary>
    [Theory]
    [InlineData("x = this.value", "x = self.value")]
    [InlineData("if done == true:", "if done == True:")]
    [InlineData("throw ValueError(\"this is null\")", "raise ValueError(\"this is null\")")]
    [InlineData("if node == null:", "if node is None:")]
    [InlineData("if node != nullptr_t:", "if node != nullptr_t:")]
    [InlineData("ok = !found && count > 0", "ok = not found and count > 0")]
    [InlineData("i++;", "i += 1")]
    [InlineData("if (ready):", "if ready:")]
    [InlineData("value = flag ? 1 : 2;", "value = 1 if flag else 2")]
    [InlineData("value = n + (flag ? 1 : 2);", "value = n + (1 if flag else 2)")]
    [InlineData("n = pick(x, y > 0 ? 1 : 0, 7);", "n = pick(x, 1 if y > 0 else 0, 7)")]
    [InlineData("} else if (a > b) {", "elif a > b:")]
    [InlineData("} else {", "else:")]
    [InlineData("do {", "while True:")]
    [InlineData("while (n != 0)", "while n != 0:")]
    [InlineData("for (const auto& item : items)", "for item in items:")]
    [InlineData("catch (const std::exception& e)", "except std.exception as e:")]
    [InlineData("catch (MyError const&)", "except MyError:")]
    [InlineData("n = static_cast<int>(x) + (int)y;", "n = int(x) + int(y)")]
    [InlineData("names.push_back(name);", "names.append(name)")]
    [InlineData("for (int i = 0; i < 10; i++)", "for i in range(0, 10):")]
    [InlineData("for (int i = n; i >= 1; i--)", "for i in range(n, 1 - 1, -1):")]
    [InlineData("while (more);", "    if not (more):\r\n        break")]
    [InlineData("int values[3];", "values = [0 for _ in range(3)]")]
    [InlineData("Widget* owner;", "owner = None")]
    [InlineData("Widget main_window(640, 480);", "main_window = Widget(640, 480)")]
    [InlineData("vector<int> v = {1, 2};", "v = [1, 2]")]
    [InlineData("s = L\"wide\";", "s = \"wide\"")]
    [InlineData("if (names.empty())", "if len(names) == 0:")]
    [InlineData("n = w.items.size() + v.at(2);", "n = len(w.items) + v[2]")]
    public void KeywordsAndOperatorsBecomePython(string line, string expected)
    {
        Assert.Equal(expected, Final(line, true));
    }

    [Fact]
    public void RawStringsBecomeTripleQuotedStrings()
    {
        // The input holds marker tokens for the raw string's parts. The expected text has the
        // close-tag token removed, triple quotes, and escaped quotes and backslash.
        string line = "s = \"DorbevoTempRawStringOpenTaga DorbevoTempRawStringDoubleQuoteqDorbevoTempRawStringDoubleQuote DorbevoTempRawStringBackslashnDorbevoTempRawStringCloseTag\"";
        Assert.Equal("s = \"\"\"a \\\"q\\\" \\\\nDorbevoTempRawStringCloseTag\"\"\"".Replace("DorbevoTempRawStringCloseTag", ""), Final(line, true));
    }

    [Fact]
    public void FilesStopAtTheFreeEditionLineLimitButSnippetsDoNot()
    {
        // limit + 20 numbered assignment lines, from x1 = 1 up.
        string code = string.Join("\r\n", Enumerable.Range(1, AppCore.FreeEditionLineLimit + 20).Select(i => "x" + i + " = " + i));

        // A file run starts with the notice, keeps line x<limit> but not the one after it, and
        // explains where it stopped.
        string file = Final(code, false);
        Assert.StartsWith(AppCore.LimitedEditionNotice, file);
        Assert.Contains("x" + AppCore.FreeEditionLineLimit + " = ", file);
        Assert.DoesNotContain("x" + (AppCore.FreeEditionLineLimit + 1) + " = ", file);
        Assert.Contains("stops converting after " + AppCore.FreeEditionLineLimit + " lines", file);

        // A snippet run has no limit, so the last line is kept.
        string snippet = Final(code, true);
        Assert.DoesNotContain("Free Edition", snippet);
        Assert.Contains("x" + (AppCore.FreeEditionLineLimit + 20) + " = ", snippet);
    }

    [Fact]
    public void ConversionNotesAreWrittenAboveTheLine()
    {
        // The note goes on the line before the statement as a Python comment, and the statement
        // itself is kept as it was.
        string result = Final("n = sizeof(buffer)", true);
        string[] lines = result.Split("\r\n");
        Assert.Contains("There is no Python equivalent to 'sizeof'", lines[0]);
        Assert.StartsWith("#", lines[0]);
        Assert.Equal("n = sizeof(buffer)", lines[1]);
    }

    [Fact]
    public void SwitchCasesDropTheirBreaksAndShareBodies()
    {
        // The input has no braces. Here the default becomes "case _:".
        string result = Final("switch (pivot)\r\n    case 1:\r\n        foo();\r\n        break;\r\n    case 2:\r\n    case 3:\r\n        bar();\r\n        break;\r\n    case 4:\r\n        break;\r\n    default:\r\n        ack();", true);
        Assert.Equal("match pivot:\r\n    case 1:\r\n        foo()\r\n    case 2 | 3:\r\n        bar()\r\n    case 4:\r\n        pass\r\n    case _:\r\n        ack()", result);
    }

    [Fact]
    public void PrototypesAreDroppedWhenTheBodyIsInTheFileAndCommentedUnderTheNoteWhenItIsNot()
    {
        // Cleared so that members recorded by earlier tests do not count as implementations.
        MemberCache.Clear();
        // add has a def body in the same code, so its prototype is dropped. log has none, so it is
        // kept as a comment under the note.
        string result = Final("int add(int a, int b);\r\nvoid log(int level);\r\ndef add(a, b):\r\n    return a + b", false);
        Assert.DoesNotContain("int add(int a, int b)", result);
        Assert.Contains("The implementation of the following method could not be found:", result);
        Assert.Contains("#void log(int level)", result);
        Assert.Contains("def add(a, b):", result);
    }

    [Fact]
    public void CommentsAndDeclarationsOfTheFinalPass()
    {
        Assert.Equal("# a note", Final("// a note", true));
        // The trailing // comment becomes # after the declaration, which gets 0 as its default
        // value.
        Assert.Equal("count = 0 # items", Final("int count; // items", true));
        Assert.Equal("name = \"x\"", Final("std::string name = \"x\";", true));
    }
}
