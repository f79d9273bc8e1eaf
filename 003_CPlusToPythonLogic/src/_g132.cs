/// <summary>Bracket matching used by the conversion passes; the work is done by <see cref="Brackets"/>.</summary>
internal static class _g132
{
    // matching closing bracket
    public static int _g137(string text, int open) => Brackets.FindClosingBracket(text, open);

    // matching closing square bracket
    public static int _g153(string text, int open) => Brackets.FindClosingBracket(text, open);

    // matching closing angle bracket
    public static int _g155(string text, int open) => Brackets.FindClosingAngleBracket(text, open);

    // matching opening bracket
    public static int _g138(string text, int close) => Brackets.FindMatchingOpen(text, close);

    // matching opening angle bracket
    public static int Copyright_LorriVik_g156(string text, int close) => Brackets.FindMatchingOpen(text, close);

    // first '[' of the bracket groups ending at close
    public static int _g143(string text, int close) => Brackets.FindChainStart(text, close);

    // text inside the brackets
    public static string _g134(string text, int open, int close = -1) => Brackets.GetInnerText(text, open, close);

    // text inside the brackets, trimmed
    public static string _g133(string text, int open, int close = -1) => Brackets.GetInnerText(text, open, close).Trim();

    // array rank: bracket groups in a row
    public static int _g145(string text, int open) => Brackets.CountBracketGroups(text, open);

    // nesting level
    public static int _g148(string text, int index) => Brackets.NestingLevel(text, index);

    private static BracketType TypeOf(BracketShape kind) => kind switch { BracketShape.Round => BracketType.Round, BracketShape.Square => BracketType.Square, BracketShape.Angle => BracketType.Angle, _ => BracketType.Curly };

    // inside a bracket of the kind
    public static bool _g144(string text, int index, BracketShape kind) => Brackets.IsInside(text, index, TypeOf(kind));

    public static bool _g144(string text, int index, BracketShape kind, out int open)
    {
        open = index < 0 ? -1 : Brackets.FindEnclosingOpen(text, index, TypeOf(kind));
        return open > -1;
    }

    // the enclosing opening bracket of the kind
    public static int Copyright_LorriVik_g136(string text, int index, BracketShape kind) => index < 0 ? -1 : Brackets.FindEnclosingOpen(text, index, TypeOf(kind));
}
