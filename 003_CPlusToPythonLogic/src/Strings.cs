/// <summary>String edits and searches of the C++ to C# search-and-replace pass (see <see cref="StringHelper"/>).</summary>
internal static class Strings
{
    /// <summary>
    /// A fixed message text, returned the same on each read.
    /// </summary>
    public static string DefineMacroIgnored => "The following #define macro was not converted:";

    public static string ReplaceAt(string text, int start, int length, string replacement) => StringHelper.ReplaceAt(text, start, length, replacement);

    public static bool StartsWith(string text, string find) => text.StartsWith(find, StringComparison.Ordinal);

    public static bool Contains(string text, string find) => text.Contains(find, StringComparison.Ordinal);

    /// <summary>
    /// Ordinal and blind to literals, unlike Replace below, which skips literals and comments.
    /// </summary>
    public static int IndexOf(string text, string find, int start = 0) => text.IndexOf(find, start, StringComparison.Ordinal);

    /// <summary>
    /// The default -1 searches backwards from the end. Any other start goes through the clamped
    /// overload, so a start past the end acts as the end and any other negative start gives -1.
    /// </summary>
    public static int LastIndexOf(string text, string find, int start = -1) => start == -1 ? StringHelper.LastIndexOfOrdinal(text, find) : StringHelper.LastIndexOfOrdinal(text, find, start);

    // replacement outside literals and comments (wholeWord, matchCase)
    public static string Replace(string text, string find, string replacement, bool wholeWord, bool matchCase) => StringHelper.ReplaceText(text, find, replacement, wholeWord, matchCase);
}
