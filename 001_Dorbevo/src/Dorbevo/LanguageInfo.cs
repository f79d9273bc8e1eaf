namespace Dorbevo
{
    // The target language of this converter, as the messages and the folder compare name it.
    internal static class LanguageInfo
    {
        public static string TargetLanguageName => "Python";

        /// <summary>
        /// Follows ConverterLanguages.TargetLanguageExtension, so the extension is defined in one
        /// place.
        /// </summary>
        public static string TargetExtension => ConverterLanguages.TargetLanguageExtension;
    }
}
