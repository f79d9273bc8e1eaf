// Searches in a line of code that skip string and character literals.
internal static class StringParser
{
    public static int IndexOfKeepOutsideStrings(string text, string find)
    {
        char quote = '\0';
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (quote != '\0')
            {
                if (c == '\\')
                    i++;
                else if (c == quote)
                    quote = '\0';
            }
            else if (c == '"' || c == '\'')
                quote = c;
            else if (string.CompareOrdinal(text, i, find, 0, find.Length) == 0)
                return i;
        }
        return -1;
    }

    // the text before the first blank
    public static string BeforeFirstChar(string text)
    {
        int blank = text.IndexOfAny([' ', '\t']);
        return blank == -1 ? text : text.Substring(0, blank);
    }

    public static bool StartsWithText(string text, string prefix) => StringHelper.StartsWithOrdinal(text, prefix);
}
