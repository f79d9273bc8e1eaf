// The pieces of a macro definition (MacroDefinitionBase in TypedefReplacer.cs).
internal abstract class CodeElement
{
}

internal enum TokenOrigin
{
    Definition,
    Argument
}

internal sealed record SourcePosition(string FileName, int Line);

/// <summary>
/// Origin tells whether a token came from the macro body or from an argument put into it
/// </summary>
internal sealed record MacroToken(string Text, bool IsStringLiteral, bool IsComment, bool IsParameter, int Start, int End,
    bool FollowedByWhitespace, bool PrecededByWhitespace, TokenOrigin Origin, bool IsVariadic);
