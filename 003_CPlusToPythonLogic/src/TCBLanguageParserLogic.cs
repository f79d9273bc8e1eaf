// Target-language facts used in the message texts.
internal static class TCBLanguageParserLogic
{
    internal static string CurrentTargetLanguage => "Python";

    // each ignored #define gets its own message
    internal static bool FollowDirectiveDefineIsIgnored = true;
}

internal static class TargetLanguageClassGeneratingParserLogic
{
    // the method written for a converted copy assignment operator
    internal static string CopyFromMethodName => "copy_from";
}
