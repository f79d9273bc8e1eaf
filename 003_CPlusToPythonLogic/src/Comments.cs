/// <summary>Comment prefixes of the case conversion and debug output.</summary>
internal static class Comments
{
    public static string LinePrefix => CommentHelper.LineComment;

    public static string BlockPrefix => "/*";

    /// <summary>Splits a leading block comment ("/* ... */") off the line: prefix gets the comment, line the trimmed rest.</summary>
    public static void SplitPrefix(ref string line, out string prefix)
    {
        prefix = "";
        string trimmed = line.TrimStart();
        if (!trimmed.StartsWith(BlockPrefix, StringComparison.Ordinal))
            return;
        int end = trimmed.IndexOf("*/", 2, StringComparison.Ordinal);
        if (end == -1)
            return;
        prefix = trimmed.Substring(0, end + 2);
        line = trimmed.Substring(end + 2).TrimStart();
    }
}
