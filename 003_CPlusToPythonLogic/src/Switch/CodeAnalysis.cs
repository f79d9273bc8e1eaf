// Simple facts about code: operators in an expression, the next line of code.
internal static class CodeAnalysis
{
    private const string OperatorChars = "+-*/%<>=!&|^~?";

    // the expression has an operator outside its string and character literals
    public static bool ContainsOperator(string expression)
    {
        string text = expression.Trim();
        // A leading sign is dropped, so a lone '-1' or '+x' does not count as an operator.
        if (text.StartsWith('-') || text.StartsWith('+'))
            text = text.Substring(1);
        foreach (char c in OperatorChars)
            if (StringParser.IndexOfKeepOutsideStrings(text, c.ToString()) > -1)
                return true;
        // Python's word operators count as well as the symbol ones.
        return CodeTextScanning.IndexOfWordInCode(text, "and", 0, true) > -1 || CodeTextScanning.IndexOfWordInCode(text, "or", 0, true) > -1 ||
            CodeTextScanning.IndexOfWordInCode(text, "not", 0, true) > -1;
    }

    // the index of the next line at or after start that holds code (not blank, not a comment); -1 if none
    public static int NextCodeLineIndex(List<string> lines, int start)
    {
        // A negative start is read as 0.
        for (int i = Math.Max(0, start); i < lines.Count; i++)
        {
            string line = lines[i].Trim();
            if (line.Length > 0 && !line.StartsWith(Comments.LinePrefix, StringComparison.Ordinal))
                return i;
        }
        return -1;
    }
}
