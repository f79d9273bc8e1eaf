/// <summary>
/// Flags enumeration whose only member is None, equal to zero.
/// </summary>
[Flags]
internal enum ExpressionOptions { None = 0 }
