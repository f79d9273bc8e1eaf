internal static class IdentifierParser
{
    internal static string ReadIdentifier(string text, int start)
    {
        int end = start;
        while (end < text.Length && TextUtil.IsIdentifierChar(text[end]))
            end++;
        return text.Substring(start, end - start);
    }

    // the white-space separated word at index; a negative index counts from the end (-1 is the last word)
    internal static string GetWord(string text, int index)
    {
        string[] words = text.Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries);
        if (index < 0)
            index += words.Length;
        return index >= 0 && index < words.Length ? words[index] : "";
    }

    // the identifier that ends at (or before white space ending at) index
    internal static string GetIdentifierBefore(string text, int index)
    {
        int end = System.Math.Min(index, text.Length - 1);
        while (end >= 0 && char.IsWhiteSpace(text[end]))
            end--;
        int start = end;
        while (start >= 0 && TextUtil.IsIdentifierChar(text[start]))
            start--;
        return text.Substring(start + 1, end - start);
    }
}
