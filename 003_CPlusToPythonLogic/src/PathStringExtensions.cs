/// <summary> Ordinal ("plain comparison") string tests used on file names, paths and preprocessed lines. </summary>
internal static class PathStringExtensions
{
    /// <summary>
    /// Every test here is ordinal: characters are compared by code unit, so results never depend on
    /// the current culture and case always counts.
    /// </summary>
    public static bool ContainsPC(this string text, string value)
    {
        return text.Contains(value, StringComparison.Ordinal);
    }

    public static bool EndsWithPC(this string text, string value)
    {
        return text.EndsWith(value, StringComparison.Ordinal);
    }

    public static int IndexOfPC(this string text, string value)
    {
        return text.IndexOf(value, StringComparison.Ordinal);
    }

    /// <summary> Replaces every occurrence of value, comparing ordinally. </summary>
    public static string ReplaceNPC(this string text, string value, string replacement)
    {
        return text.Replace(value, replacement, StringComparison.Ordinal);
    }

    /// <summary> Index of the last '/' or '\' at or before startIndex (-1: from the end). </summary>
    public static int LastDirSeparatorIndex(this string path, int startIndex) => OrdinalStringExtensions.LastFolderSeparator(path, startIndex);
}
