namespace CPlusToPythonLogic;

// kind and state of a ConditionalBlock
internal enum BlockType
{
    IfBlock,
    ElseIfBlock,
    ElseBlock
}

internal enum BlockState
{
    HeaderState,
    WaitingForClosingBrace
}
