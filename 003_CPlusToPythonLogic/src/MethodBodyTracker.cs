// Follows the lines of a method body for StaticLocalVariableMover: lines that only open or close braces, and the
// lines before the body opens, are skipped; the scan stops where the body closes.
internal sealed class MethodBodyTracker
{
    private int depth;
    private bool opened;

    public bool IsSkippableLine(string line, out bool stop)
    {
        stop = false;
        string code = line;
        CPlusStatementTypeConversion.CPlusExtractEndOfLineComment(ref code, out _);
        code = StringSearch.WithoutStringLiterals(code);
        if (!opened && code.IndexOf('{') == -1)
        {
            // the method header itself opened the body
            opened = true;
            depth = 1;
        }
        foreach (char c in code)
        {
            if (c == '{')
            {
                depth++;
                opened = true;
            }
            else if (c == '}')
                depth--;
        }
        if (opened && depth <= 0)
        {
            stop = true;
            return true;
        }
        return code.Trim().Trim('{', '}', ';', ' ').Length == 0;
    }
}
