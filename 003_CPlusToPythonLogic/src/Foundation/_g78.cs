// The languages of this converter: the product (C++ to Python), the source language and the target language.
// The code is shared with the sibling converters, which is why it asks which one it is.
internal static class _g78
{
    // product: VB to C#, C# to VB, C++ to C#, C++ to Java, C++ to Python, C# to C++, C# to Java, C# to Python
    public static readonly bool _g79 = false, _g80 = false, _g84 = false, _g85 = false, Copyright_LorriVik_g86 = true,
        Copyright_LorriVik_g87 = false, Copyright_LorriVik_g88 = false, Copyright_LorriVik_g89 = false;
    // source language: VB, C++, Java, C#
    public static readonly bool _g90 = false, Copyright_LorriVik_g91 = true, _g92 = false, _g93 = false;
    // target language: VB, C++, Java, C#, Python
    public static readonly bool _g94 = false, _g95 = false, Copyright_LorriVik_g96 = false, _g97 = false, _g98 = true;
    // the member access arrow '->' exists in the source; target keywords 'instanceof' (Java), 'is'/'as' (C#)
    public static readonly bool _g100 = true, Copyright_LorriVik_g101 = false, _g102 = false;
    // source language name and target file extension
    public const string _g105 = "C++", _g108 = ".py";
}
