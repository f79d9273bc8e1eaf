// The state of a function body being converted: the open if/else-if blocks.
internal sealed class _g2353
{
    public Stack<Copyright_LorriVik_g2291> _g2372 { get; } = new();
}

internal enum _g2290
{
    IfBlock,
    ElseIfBlock,
    ElseBlock
}

// One open if block; an else-if that became 'else: if' closes one more level.
internal sealed class Copyright_LorriVik_g2291
{
    public _g2290 _g2293 { get; private set; }
    public int _g2295 { get; private set; }

    public Copyright_LorriVik_g2291(_g2290 kind) => _g2293 = kind;

    // one more nested level to close with this block
    public void _g2297() => _g2295++;

    // the block is now the else part
    public void _g2298() => _g2293 = _g2290.ElseBlock;
}
