/*
 * Calls the converter's private expansion of comma-expression assignments through reflection and
 * checks which statements it appends. It also checks which namespace code the import lines of a
 * main text pull in.
 */
using System.Collections.Generic;
using System.Reflection;
using Xunit;

public class MultipleDeclarationTests
{
    private static bool Expand(string statement, List<string> lines) =>
        (bool)typeof(ToPythonCode2).GetMethod("ExpandMultipleVariableDeclarations", BindingFlags.NonPublic | BindingFlags.Static)
            .Invoke(null, new object[] { statement, lines, 0 });

    [Theory]
    [InlineData("total=(count++, \"a,b\", sum);", true, "count++;|\"a,b\";|total = sum;")]
    [InlineData("total=(sum);", false, "")]
    [InlineData("total=(a, b) + c;", false, "")]
    [InlineData("total = (a, b);", false, "")]
    public void CommaExpressionAssignmentIsSplitIntoStatements(string statement, bool expanded, string added)
    {
        var lines = new List<string> { statement };
        Assert.Equal(expanded, Expand(statement, lines));
        // The statement stays at index 0, so only the appended statements are joined; when nothing
        // is expanded the range is empty and the join gives "".
        Assert.Equal(added, string.Join("|", lines.GetRange(1, lines.Count - 1)));
    }

    [Fact]
    public void ImportedNamespacesBringInTheirCodeOnlyFromImportLines()
    {
        var code = new Dictionary<string, string> { ["geo"] = "class Point: pass", ["util.text"] = "def trim(): pass", ["io"] = "x" };
        string main = "import geo;\r\nvalue = 1; import io;\r\n   import util.text;\r\nimport <vector>;\r\nimport missing;";
        // Only geo and util.text are kept: "import io;" follows other code on its line, <vector>
        // and missing have no entry, and each pulled-in text is prefixed with "\r\n".
        Assert.Equal("\r\nclass Point: pass\r\ndef trim(): pass", ToPythonCode2.GetImportedNamespaceCSharpCode(main, code));
    }
}
