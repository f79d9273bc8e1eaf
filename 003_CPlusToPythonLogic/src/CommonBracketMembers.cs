// The bracket helpers that the preprocessor statement converter (CPlusPreprocessorConverter) reads from Common.
internal static partial class Common
{
    internal static int FindClosingParen(string text, int openIndex) => Brackets.FindClosingBracket(text, openIndex);

    internal static int FindOpeningParen(string text, int closeIndex) => Brackets.FindMatchingOpen(text, closeIndex);

    internal static int FindClosingBracket(string text, int openIndex) => Brackets.FindClosingBracket(text, openIndex);

    internal static int FindClosingAngleBracket(string text, int openIndex) => Brackets.FindClosingAngleBracket(text, openIndex);

    // the text between two bracket positions
    internal static string GetSubStringInBetween(string text, int openIndex, int closeIndex) => Brackets.GetTextBetween(text, openIndex, closeIndex);

    internal static string GetArgumentList(string text, int openIndex, int closeIndex) => GetSubStringInBetween(text, openIndex, closeIndex).Trim();
}
