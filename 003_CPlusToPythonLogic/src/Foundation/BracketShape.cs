// The kinds of brackets that the bracket scanner (_g132) matches.
internal enum BracketShape
{
    Round,
    Square,
    Angle
}
