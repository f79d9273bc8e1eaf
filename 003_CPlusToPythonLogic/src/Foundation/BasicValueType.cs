// The basic value types that casts, ternaries and initializers tell apart.
internal enum BasicValueType
{
    None,
    Boolean,
    Char,
    Short,
    Int,
    UnsignedLong,
    Float,
    Double,
    String
}
