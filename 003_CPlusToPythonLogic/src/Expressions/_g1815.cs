// The kind of block that a line of code starts.
internal enum _g1815
{
    NoBlock,
    IfBlock,
    ElseIfBlock,
    WhileBlock,
    DoWhileBlock,
    ForBlock,
    SwitchBlock,
    ReturnBlock,
    OtherBlock
}
