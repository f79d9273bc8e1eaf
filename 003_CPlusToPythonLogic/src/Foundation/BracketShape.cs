// The kinds of brackets that the bracket scanner (BracketMatching) matches.
internal enum BracketShape
{
    Round,
    Square,
    Angle
}
