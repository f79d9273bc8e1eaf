// The kind of block whose header holds a condition (Common.ExtractInitializerFromCondition).
internal enum BlockKind
{
    IfBlock,
    ElseIfBlock,
    WhileBlock,
    SwitchBlock
}

// A type parameter of the enclosing template.
internal sealed class GenericParameter
{
    internal string Name { get; }

    internal GenericParameter(string name)
    {
        Name = name;
    }
}
