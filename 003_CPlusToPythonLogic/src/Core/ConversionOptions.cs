// Target-dependent conversion switches.
internal static class ConversionOptions
{
    public static bool IsDotNetTarget => TargetLanguage.IsCSharp;
    public static bool PlatformIndependentOnly;  // leave type traits as they are
    public static bool SuppressLimitsInclude;    // do not add <climits> for the limits macros
    public static readonly HashSet<string> EnabledOptions = new(StringComparer.OrdinalIgnoreCase);

    // an unnamed option is always on
    public static bool IsEnabled(string option) => string.IsNullOrEmpty(option) || EnabledOptions.Contains(option);
}
