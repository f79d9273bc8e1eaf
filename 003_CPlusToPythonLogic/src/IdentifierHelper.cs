// Identifier tests and the symbols (dotted names) next to a position.
internal static class IdentifierHelper
{
    public static bool IsLetter(char c) => char.IsLetter(c);

    public static bool IsIdentifierChar(char c) => StringHelper.IsWordChar(c);

    public static bool IsIdentifier(string text) => WordHelper.IsIdentifier(text);

    // the symbol that ends at 'index' ("ns.Type" before ".op_Implicit")
    public static string GetSymbolBeforeIndex(string text, int index)
    {
        int start = System.Math.Min(index, text.Length - 1);
        while (start >= 0 && (IsIdentifierChar(text[start]) || text[start] == '.'))
            start--;
        return index < 0 ? "" : text.Substring(start + 1, System.Math.Min(index, text.Length - 1) - start).Trim('.');
    }

    // the identifier that begins at 'index', after white space
    public static string GetSymbolFollowingIndex(string text, int index)
    {
        while (index < text.Length && char.IsWhiteSpace(text[index]))
            index++;
        int end = index;
        while (end < text.Length && IsIdentifierChar(text[end]))
            end++;
        return index >= text.Length ? "" : text.Substring(index, end - index);
    }
}
