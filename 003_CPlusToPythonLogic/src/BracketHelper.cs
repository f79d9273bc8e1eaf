/// <summary>Bracket matching used by the macro and typedef passes (see <see cref="Brackets"/>).</summary>
internal static class BracketHelper
{
    public static int FindMatchingClose(string text, int open) => Brackets.FindClosingBracket(text, open);

    public static int FindMatchingOpen(string text, int close) => Brackets.FindMatchingOpen(text, close);

    public static string GetTextBetween(string text, int start, int end) => Brackets.GetTextBetween(text, start, end);
}
