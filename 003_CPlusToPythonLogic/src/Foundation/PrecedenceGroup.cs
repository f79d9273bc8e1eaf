// Operator precedence groups of an expression, from the tightest binding to the loosest.
internal enum PrecedenceGroup
{
    None,
    /// <summary>
    /// Values rise as binding loosens, so a larger member is a looser group; a new group must be
    /// placed in that order.
    /// </summary>
    UnaryOps,
    Multiplicative,
    Additive,
    BitShifts,
    Relational,
    Equality,
    BitwiseAnd,
    BitwiseXor,
    BitwiseOr,
    LogicalAnd,
    LogicalOr
}
