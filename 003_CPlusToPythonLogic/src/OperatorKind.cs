// Operators told apart by the converters: overloaded operators that Python takes over
// (OpNotConverted for the others) and the precedence level a preceding-statement search stops at.
internal enum OperatorKind
{
    OpNotConverted,
    OpAdd,
    OpLogicalNot,
    OpIndirection,
    OpDereference,
    OpExplicitCast,
    LogicalOr
}
