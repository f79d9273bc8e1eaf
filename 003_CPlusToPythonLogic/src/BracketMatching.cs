/// <summary>Bracket matching used by the conversion passes; the work is done by <see cref="Brackets"/>.</summary>
internal static class BracketMatching
{
    // matching closing bracket
    public static int ClosingBracketIndex(string text, int open) => Brackets.FindClosingBracket(text, open);

    // matching closing square bracket
    public static int ClosingSquareBracketIndex(string text, int open) => Brackets.FindClosingBracket(text, open);

    // matching closing angle bracket
    public static int ClosingAngleBracketIndex(string text, int open) => Brackets.FindClosingAngleBracket(text, open);

    // matching opening bracket
    public static int OpeningBracketIndex(string text, int close) => Brackets.FindMatchingOpen(text, close);

    // matching opening angle bracket
    public static int OpeningAngleBracketIndex(string text, int close) => Brackets.FindMatchingOpen(text, close);

    // first '[' of the bracket groups ending at close
    public static int BracketChainStart(string text, int close) => Brackets.FindChainStart(text, close);

    // text inside the brackets
    public static string TextInsideBrackets(string text, int open, int close = -1) => Brackets.GetInnerText(text, open, close);

    // text inside the brackets, trimmed
    public static string TrimmedTextInsideBrackets(string text, int open, int close = -1) => Brackets.GetInnerText(text, open, close).Trim();

    // array rank: bracket groups in a row
    public static int BracketGroupCount(string text, int open) => Brackets.CountBracketGroups(text, open);

    // nesting level
    public static int BracketNestingLevel(string text, int index) => Brackets.NestingLevel(text, index);

    /// <summary>
    /// Any shape other than Round, Square or Angle maps to Curly.
    /// </summary>
    private static BracketType TypeOf(BracketShape kind) => kind switch { BracketShape.Round => BracketType.Round, BracketShape.Square => BracketType.Square, BracketShape.Angle => BracketType.Angle, _ => BracketType.Curly };

    // inside a bracket of the kind
    public static bool IsInsideBracket(string text, int index, BracketShape kind) => Brackets.IsInside(text, index, TypeOf(kind));

    /// <summary>
    /// open is -1 when index is negative or no enclosing bracket of that kind is found; a negative
    /// index never reaches Brackets.
    /// </summary>
    public static bool IsInsideBracket(string text, int index, BracketShape kind, out int open)
    {
        // A negative index returns -1 without searching.
        open = index < 0 ? -1 : Brackets.FindEnclosingOpen(text, index, TypeOf(kind));
        return open > -1;
    }

    // the enclosing opening bracket of the kind
    public static int EnclosingBracketIndex(string text, int index, BracketShape kind) => index < 0 ? -1 : Brackets.FindEnclosingOpen(text, index, TypeOf(kind));
}
