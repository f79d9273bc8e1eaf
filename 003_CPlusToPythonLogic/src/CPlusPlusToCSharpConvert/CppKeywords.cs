namespace CPlusPlusToCSharpConvert
{
    internal static class CppKeywords
    {
        public const string Const = "const", Operator = "operator", Catch = "catch", Class = "class", Enum = "enum", Struct = "struct", Try = "try";
    }

    // the target language's words for the base class, the class of static members and a type object
    internal static class TargetKeywords
    {
        public static string BaseKeyword => TargetLanguage.IsPython ? "super()" : TargetLanguage.IsJava ? "super" : "base";
        public static string StaticsKeyword => TargetLanguage.IsPython ? "cls" : "this";
        public static string TypeKeyword => TargetLanguage.IsPython ? "type" : "typeof";
    }

    internal enum ConvertArrayTypeToTypeHandling
    {
        None,
        ArrayType,
        DictionaryType
    }

    internal enum ConversionError
    {
        ConditionalTypeDef,
        FunctionTryBlock,
        NoEquivalentToCPlusTemplatesAliases,
        NoEquivalentToUsingDeclarationsWhichOperateOnBaseClassMembers,
        OpExplicitMustBeConvertedManually
    }

    internal static class ConversionOutput
    {
        // a preprocessor statement kept as a comment
        public const string CannotConvertPrefix = "//";
    }
}
