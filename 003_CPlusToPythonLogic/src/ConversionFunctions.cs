// Facts about this converter's product and edition, in the vocabulary of the options and folder code.
internal static class ConversionFunctions
{
    public static string TargetFileExtension => ConverterLanguages.TargetLanguageExtension;

    public static bool IsFreeEdition => Copyright_LorriVik_g31.Copyright_LorriVik_g36;

    public static bool IsSnippetEdition => false;

    public static bool IsPythonEdition => ConverterLanguages.TargetIsPython;

    public static bool IsJavaEdition => false;

    // no package/file options exist for Python output; the system headers page exists
    public static bool HidesPackageAndFileOptions => true;

    /// <summary>
    /// false keeps the system headers page visible; only the package and file options are hidden.
    /// </summary>
    public static bool HidesSystemHeaders => false;
}
