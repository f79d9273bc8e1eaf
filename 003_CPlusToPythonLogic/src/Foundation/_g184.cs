// The basic value types that casts, ternaries and initializers tell apart.
internal enum _g184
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
