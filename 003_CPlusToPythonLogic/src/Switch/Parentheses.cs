// Text in parentheses.
internal static class Parentheses
{
    // the text between the parenthesis at openIndex and the one that closes it
    public static string StringBetween(string text, int openIndex) => BracketMatching.TrimmedTextInsideBrackets(text, openIndex);
}
