// Text in parentheses.
internal static class Parentheses
{
    // the text between the parenthesis at openIndex and the one that closes it
    public static string StringBetween(string text, int openIndex)
    {
        if (openIndex < 0 || openIndex >= text.Length)
            return "";
        int closeIndex = _g132._g137(text, openIndex);
        return closeIndex == -1 ? "" : text.Substring(openIndex + 1, closeIndex - openIndex - 1).Trim();
    }
}
