// The state of a function body being converted: the open if/else-if blocks.
internal sealed class FunctionBodyState
{
    /// <summary>
    /// The top of the stack is the innermost open if block.
    /// </summary>
    public Stack<OpenIfBlock> OpenIfBlocks { get; } = new();
}

internal enum IfChainPart
{
    IfBlock,
    ElseIfBlock,
    ElseBlock
}

// One open if block; an else-if that became 'else: if' closes one more level.
internal sealed class OpenIfBlock
{
    public IfChainPart ChainPart { get; private set; }
    /// <summary>
    /// Each 'else: if' nests one more Python level, and this block has to close that level besides
    /// its own.
    /// </summary>
    public int ExtraLevels { get; private set; }

    public OpenIfBlock(IfChainPart kind) => ChainPart = kind;

    // one more nested level to close with this block
    public void AddExtraLevel() => ExtraLevels++;

    // the block is now the else part
    public void MarkAsElse() => ChainPart = IfChainPart.ElseBlock;
}
