/// <summary>
/// Five type categories; Undetermined, value zero, is the enum's default.
/// </summary>
internal enum TypeCategory { Undetermined, Char, String, Object, FunctionPointerType }
