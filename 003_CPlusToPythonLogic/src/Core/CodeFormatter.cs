// Layout helpers for lines of the intermediate C++ text.
internal static class CodeFormatter
{
    // the line as a comment, keeping its indentation
    public static string CommentOut(string line)
    {
        string trimmed = line.TrimStart();
        return line.Substring(0, line.Length - trimmed.Length) + CPlusToPythonLogic.Snippets.CommentPrefix + trimmed;
    }
}
