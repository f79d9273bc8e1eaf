// The kind of block that a line of code starts.
internal enum BlockStartKind
{
    /// <summary>
    /// The line starts no block.
    /// </summary>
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
