// Words of the intermediate (C-family) code that the later passes turn into Python.
internal static class Syntax
{
    public const string NewKeyword = "new";
    private static readonly HashSet<string> statementKeywords = ["if", "while", "for", "switch", "return", "sizeof", "catch", "do", "else", "case", "throw", "new", "delete", "typeof", "decltype"];

    // text ending in a function or member name, so that a following '(' is a call
    public static bool IsCallTarget(string text)
    {
        int end = text.Length;
        int start = end;
        while (start > 0 && (char.IsLetterOrDigit(text[start - 1]) || text[start - 1] == '_')) start--;
        if (start == end || char.IsDigit(text[start])) return false;
        return !statementKeywords.Contains(text.Substring(start));
    }
}
