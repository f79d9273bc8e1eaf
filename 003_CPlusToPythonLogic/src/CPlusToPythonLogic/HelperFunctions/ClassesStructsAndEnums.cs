internal static class ClassesStructsAndEnums
{
    /// <summary>Whether the name at index is qualified (ns::name); end is set to the end of the qualifier.</summary>
    public static bool GetNamespaceOfMethodAtIndex(string text, int index, out int end)
    {
        end = index;
        int position = index - 1;
        while (position >= 0 && char.IsWhiteSpace(text[position]))
            position--;
        if (position < 1 || text[position] != ':' || text[position - 1] != ':')
            return false;
        end = position - 1;
        return true;
    }

    /// <summary>The full qualifier (a::b) that ends at end.</summary>
    public static string FullNamespaceAtIndex(string text, int end, Namespaces.Part part)
    {
        int start = end;
        while (start > 0 && (TextUtils.IsWordChar(text[start - 1]) || text[start - 1] == ':'))
            start--;
        return text.Substring(start, end - start).Trim(':');
    }
}
