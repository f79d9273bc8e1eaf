// C++ keywords that the passes look for, and the null literal of the target language.
internal static class CppKeywordNames
{
    public const string AutoWord = "auto", SuperWord = "super", CatchWord = "catch", CaseWord = "case",
        StructWord = "struct", ConstWord = "const", DoWord = "do", ElseWord = "else", ForWord = "for",
        IfWord = "if", NewWord = "new", _g1039 = "public", ProtectedWord = "protected", PrivateWord = "private",
        ClassWord = "class", SwitchWord = "switch", ThisWord = "this", TryWord = "try", VoidWord = "void", WhileWord = "while",
        StaticWord = "static", EnumWord = "enum";

    // null as the target language writes it
    public static string TargetNullLiteral => ConverterLanguages.TargetIsPython ? "None" : "null";
}
