// Layout helpers for lines of the intermediate C++ text.
internal static class CodeFormatter
{
    // the line as a comment, keeping its indentation
    public static string CommentOut(string line) => CommentHelper.CommentOut(line);
}
