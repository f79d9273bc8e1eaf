// Searches in a line of code that skip string and character literals.
internal static class StringParser
{
    public static int IndexOfKeepOutsideStrings(string text, string find) => CPlusTypeConversion.CSharpIndexOf(text, find, 0, true);

    // the text before the first blank
    public static string BeforeFirstChar(string text)
    {
        int blank = text.IndexOfAny([' ', '\t']);
        return blank == -1 ? text : text.Substring(0, blank);
    }

    public static bool StartsWithText(string text, string prefix) => StringHelper.StartsWithOrdinal(text, prefix);
}
