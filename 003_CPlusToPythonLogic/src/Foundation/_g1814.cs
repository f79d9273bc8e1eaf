// Operator precedence groups of an expression, from the tightest binding to the loosest.
internal enum _g1814
{
    None,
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
