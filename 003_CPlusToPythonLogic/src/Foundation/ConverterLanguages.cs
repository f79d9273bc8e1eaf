// The languages of this converter: the product (C++ to Python), the source language and the target language.
// The code is shared with the sibling converters, which is why it asks which one it is.
internal static class ConverterLanguages
{
    // product: VB to C#, C# to VB, C++ to C#, C++ to Java, C++ to Python, C# to C++, C# to Java, C# to Python
    public static readonly bool _g79 = false, _g80 = false, IsCppToCSharp = false, IsCppToJava = false, IsCppToPython = true,
        Copyright_LorriVik_g87 = false, Copyright_LorriVik_g88 = false, Copyright_LorriVik_g89 = false;
    // source language: VB, C++, Java, C#
    public static readonly bool SourceIsVb = false, SourceIsCpp = true, SourceIsJava = false, SourceIsCSharp = false;
    // target language: VB, C++, Java, C#, Python
    public static readonly bool TargetIsVb = false, TargetIsCpp = false, TargetIsJava = false, TargetIsCSharp = false, TargetIsPython = true;
    // the member access arrow '->' exists in the source; target keywords 'instanceof' (Java), 'is'/'as' (C#)
    public static readonly bool SourceHasArrowOperator = true, TargetHasInstanceof = false, TargetHasIsAs = false;
    // source language name and target file extension
    public const string SourceLanguageName = "C++", TargetLanguageExtension = ".py";
}
