// Conversion switches that are not user options.
internal static class Settings
{
    public static bool UseSimplifiedConversion;                  // comment out what cannot be converted instead of approximating it
    public static bool AllowDefaultConstructibleConstraint = true;
    public static bool UseAssertKeyword = true;                  // C/C++ 'assert' becomes Python's assert statement
    public static bool AllowStdAssumption => ConversionState.IsSnippet; // 'using namespace std' is assumed for snippets only
}
