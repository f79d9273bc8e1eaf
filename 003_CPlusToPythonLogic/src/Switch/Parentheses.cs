// Text in parentheses.
internal static class Parentheses
{
    // the text between the parenthesis at openIndex and the one that closes it
    public static string StringBetween(string text, int openIndex) => _g132._g133(text, openIndex);
}
