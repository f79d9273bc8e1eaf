/// <summary>The kinds of bracket that the bracket helpers match.</summary>
internal enum BracketType
{
    Round,
    Square,
    Curly,
    Angle
}
