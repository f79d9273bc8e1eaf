// The kinds of brackets that the bracket scanner (_g132) matches.
internal enum _g130
{
    Round,
    Square,
    Angle
}
