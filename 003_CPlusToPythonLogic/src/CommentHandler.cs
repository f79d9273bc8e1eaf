internal static class CommentHandler
{
    internal const string CommentChar = "//";

    // takes a trailing // comment off the line; the comment is returned without its marker
    internal static void ExtractComment(ref string line, out string comment)
    {
        int pos = TextUtil.IndexOfCode(line, CommentChar, 0, true);
        if (pos == -1)
        {
            comment = "";
            return;
        }
        comment = line.Substring(pos + CommentChar.Length);
        line = line.Substring(0, pos).TrimEnd();
    }
}

internal static class CommentConverter
{
    // a comment line that holds a second comment keeps the first part; the rest becomes the trailing comment
    internal static void SplitComment(ref string line, ref string comment)
    {
        int first = line.IndexOf(CommentHandler.CommentChar, System.StringComparison.Ordinal);
        int second = first == -1 ? -1 : line.IndexOf(CommentHandler.CommentChar, first + CommentHandler.CommentChar.Length, System.StringComparison.Ordinal);
        if (second > -1 && line.Substring(first + 2, second - first - 2).Trim('/').Trim().Length > 0)
        {
            comment = line.Substring(second + CommentHandler.CommentChar.Length);
            line = line.Substring(0, second).TrimEnd();
        }
    }
}
