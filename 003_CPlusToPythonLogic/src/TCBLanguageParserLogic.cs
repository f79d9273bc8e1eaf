// Target-language facts used in the message texts.
internal static class TCBLanguageParserLogic
{
    internal static string CurrentTargetLanguage => "Python";

    // each ignored #define gets its own message
    internal static bool FollowDirectiveDefineIsIgnored = true;
}
