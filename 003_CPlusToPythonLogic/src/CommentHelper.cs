/// <summary>Comment markers and the handling of same-line comments in the cleanup and preprocessor passes.</summary>
internal static class CommentHelper
{
    public static string LineComment => "//";

    public static string CommentMark => LineComment;

    public static string CSharpMarker => LineComment;

    public static string CommentLineMarker => LineComment;

    public static string CommentPrefix => LineComment;

    public static string MessagePrefix => LineComment;

    /// <summary>The line commented out, keeping its indentation.</summary>
    public static string CommentOut(string line)
    {
        string indent = StringHelper.LeadingWhitespace(line);
        return indent + LineComment + line.Substring(indent.Length);
    }

    /// <summary>
    /// Removes the comment that ends the line ("//..." or a trailing "/* ... */"), outside literals;
    /// the comment text is returned without its markers and the line without trailing whitespace.
    /// </summary>
    public static void RemoveSameLineComment(ref string line, out string comment)
    {
        comment = "";
        if (string.IsNullOrEmpty(line))
            return;
        int i = 0;
        while (i < line.Length)
        {
            int end = StringHelper.SkipLiteralOrComment(line, i);
            if (end > i && line[i] == '/')
            {
                if (line[i + 1] == '/')
                {
                    comment = line.Substring(i + 2);
                    line = line.Substring(0, i).TrimEnd();
                    return;
                }
                if (line.Substring(end).Trim().Length == 0 && line.Substring(0, i).Trim().Length > 0)
                {
                    comment = line.Substring(i + 2, Math.Max(0, end - i - 4));
                    line = line.Substring(0, i).TrimEnd();
                    return;
                }
            }
            i = end > i ? end : i + 1;
        }
    }

    public static void RemoveOriginalCommentFromLine(ref string line, out string comment) => RemoveSameLineComment(ref line, out comment);

    /// <summary>Comments out the statement before an opening brace that ends the line, keeping the brace as code.</summary>
    public static string HandleBrace(string line)
    {
        string trimmed = line.TrimEnd();
        if (!trimmed.EndsWith('{') || trimmed.Trim() == "{")
            return CommentOut(line);
        string indent = StringHelper.LeadingWhitespace(line);
        return indent + "{ " + LineComment + trimmed.Substring(indent.Length, trimmed.Length - indent.Length - 1).TrimEnd();
    }
}
