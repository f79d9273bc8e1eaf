/// <summary>Comment handling of the preprocessing and conversion passes.</summary>
internal static class CommentHandling
{
    // comment marker put before lines that the passes add or keep as comments
    public static string CommentMarker => "//";

    // prefix of a commented-out line
    public static string CommentedOutPrefix => "//";

    // start of a line comment
    public static string LineCommentStart => "//";

    /// <summary>Removes a trailing "//" or "/* */" comment (outside literals) from the line; the comment text is returned without its "//".</summary>
    public static void ExtractEndOfLineComment(ref string line, out string comment) => CommentHelper.RemoveSameLineComment(ref line, out comment);

    /// <summary>The line commented out, keeping its indentation.</summary>
    public static string ToCommentedText(string line) => CommentHelper.CommentOut(line);

    /// <summary>
    /// Removes the branch of an "#if 0" / "#elif 0" at index: its lines, up to the matching #else, #elif or #endif,
    /// become "ignore" (the line marker that the preprocessing passes skip), so the branch is never converted.
    /// </summary>
    public static void RemoveDisabledBranch(List<string> lines, int index)
    {
        // depth counts the #if, #ifdef and #ifndef blocks opened inside the disabled branch, so
        // that their own #else, #elif and #endif close them and do not end the branch.
        int depth = 0;
        for (int i = index + 1; i < lines.Count; i++)
        {
            string directive = DirectiveOf(lines[i]);
            if (directive == "if" || directive == "ifdef" || directive == "ifndef")
                depth++;
            else if (directive == "endif" && depth > 0)
                depth--;
            else if (depth == 0 && (directive == "endif" || directive == "else" || directive.StartsWith("elif", StringComparison.Ordinal)))
                return;
            // Nested directives and their lines are overwritten too, while the directive that ends
            // the branch is left for the caller. With no such directive, every line to the end of
            // the list becomes "ignore".
            lines[i] = "ignore";
        }
    }

    private static string DirectiveOf(string line)
    {
        string trimmed = line.TrimStart();
        // A line not starting with '#' gives "", which matches no directive, so it is overwritten.
        return trimmed.StartsWith('#') ? WordHelper.GetNextWord(trimmed, 1) : "";
    }
}
