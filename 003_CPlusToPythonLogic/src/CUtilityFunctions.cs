internal static class CUtilityFunctions
{
    /// <summary> A file or identifier name without surrounding blanks, quotes or angle brackets,
    /// cut to maxLength characters when maxLength is not -1. </summary>
    public static string CleanName(string name, int maxLength)
    {
        string clean = name.Trim().Trim('"', '<', '>').Trim();
        return maxLength > -1 && clean.Length > maxLength ? clean.Substring(0, maxLength) : clean;
    }
}
