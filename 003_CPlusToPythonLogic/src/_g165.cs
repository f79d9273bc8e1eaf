/// <summary>Comment handling of the preprocessing and conversion passes.</summary>
internal static class _g165
{
    // comment marker put before lines that the passes add or keep as comments
    public static string Copyright_LorriVik_g166 => "//";

    // prefix of a commented-out line
    public static string _g167 => "//";

    // start of a line comment
    public static string _g168 => "//";

    /// <summary>Removes a trailing "//" or "/* */" comment (outside literals) from the line; the comment text is returned without its "//".</summary>
    public static void _g174(ref string line, out string comment) => CommentHelper.RemoveSameLineComment(ref line, out comment);

    /// <summary>The line commented out, keeping its indentation.</summary>
    public static string Copyright_LorriVik_g176(string line) => CommentHelper.CommentOut(line);

    /// <summary>Turns "#if 0" / "#elif 0" into "#if false" / "#elif false" so that the block is always skipped.</summary>
    public static void _g178(List<string> lines, int index)
    {
        string line = lines[index];
        int zero = line.LastIndexOf('0');
        if (zero > -1)
            lines[index] = line.Substring(0, zero) + "false" + line.Substring(zero + 1);
    }
}
