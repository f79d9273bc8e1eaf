// C++ keywords that the passes look for, and the null literal of the target language.
internal static class _g1005
{
    public const string _g1007 = "auto", _g1008 = "super", Copyright_LorriVik_g1011 = "catch", _g1010 = "case",
        _g1012 = "struct", _g1013 = "const", Copyright_LorriVik_g1016 = "do", _g1017 = "else", _g1024 = "for",
        _g1028 = "if", _g1032 = "new", _g1039 = "public", _g1040 = "protected", Copyright_LorriVik_g1041 = "private",
        _g1047 = "class", _g1049 = "switch", _g1050 = "this", _g1054 = "try", _g1059 = "void", _g1060 = "while",
        _g429 = "static", _g890 = "enum";

    // null as the target language writes it
    public static string _g1033 => _g78._g98 ? "None" : "null";
}
