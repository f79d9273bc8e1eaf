public static partial class SourcePreparation
{
    /// <summary>
    /// Public text markers; only their values are defined here, so their meaning comes from the
    /// code that searches for them.
    /// </summary>
    public const string ProcessOnlyStartMarker = "Dorbevo Process Only Start";
    public const string ProcessOnlyEndMarker = "Dorbevo Process Only End";
    public const string ProcessOnlySuspendStartMarker = "Dorbevo Process Only Suspend Start";
    public const string ProcessOnlySuspendEndMarker = "Dorbevo Process Only Suspend End";
    public const string HeaderFileEndMarker = "Dorbevo Header File End";
    /// <summary>
    /// Internal placeholder tokens with distinct spellings; they are declared here but not used in
    /// the code shown.
    /// </summary>
    internal const string TempRawStringOpenTag = "DorbevoTempRawStringOpenTag";
    internal const string TempRawStringCloseTag = "DorbevoTempRawStringCloseTag";
    internal const string TempRawStringDoubleQuote = "DorbevoTempRawStringDoubleQuote";
    internal const string TempRawStringBackslash = "DorbevoTempRawStringBackslash";
    internal const string TempRawStringLineJoin = "DorbevoTempRawStringStringLiteralLineJoin";
    private const string BraceInitializerMarker = "DorbevoBraceInitializer";
    /// <summary>
    /// Shared static flag that persists across calls until ResetFeatureFlag sets it back to false;
    /// it is read through FeatureFlag.
    /// </summary>
    private static bool _featureFlag;
    private static readonly System.Collections.Generic.IReadOnlyList<string> SmartPointerTypes = new[] { "std::shared_ptr", "shared_ptr", "std::unique_ptr", "unique_ptr" };
    private static readonly System.Collections.Generic.IReadOnlyList<string> MakeSharedFunctions = new[] { "std::make_shared", "make_shared" };
    private static readonly char[] OperatorChars = new char[] { '&', '|', '!', '~', '(', '[', ',', '%', '^', '+', '-', '*', '/', '=', '<', '>' };
    private static readonly System.Collections.Generic.IReadOnlyList<string> StringTypes = new[] { "std::string", "std::basic_string<char>", "std::basic_string<unsigned char>", "std::wstring", "std::basic_string<wchar_t>", "std::u8string", "std::basic_string<char8_t>", "std::u16string", "std::basic_string<char16_t>", "std::basic_string<byte>" };
    private static System.Collections.Generic.List<DeclspecPropertyInfo> _items = new System.Collections.Generic.List<DeclspecPropertyInfo>();
    /// <summary>
    /// Filled once by the static constructor and never rebuilt, so the set stays the same for the
    /// life of the process.
    /// </summary>
    private static readonly System.Collections.Generic.HashSet<string> _extraKeywords = new System.Collections.Generic.HashSet<string>();
    /// <summary>
    /// Static and shared by every caller; it keeps growing until ClearRegisteredNames empties it,
    /// so names from earlier input remain visible to IsRegisteredName.
    /// </summary>
    private static System.Collections.Generic.HashSet<string> _registeredNames = new System.Collections.Generic.HashSet<string>();
    /// <summary>
    /// Each entry is searched for as a word in code by ContainsManagedCpp, and the first match
    /// marks the line as C++/CLI.
    /// </summary>
    private static readonly System.Collections.Generic.List<string> CliMarkers = new System.Collections.Generic.List<string>(16) { "ref class", "ref struct", "value class", "value struct", "interface class", "interface struct", "gcnew", "safe_cast<", "cli::safe_cast<", "cli::array", "generic<typename", "generic<class", "property int", "property String", "virtual property", "cli::pin_ptr" };
    private static readonly char[] DelimiterChars = new char[] { '"', '\'', ';', '}', '{', '[', '(' };
    /// <summary>
    /// Maps each C++ alternative operator spelling, such as "not_eq", to its symbolic form, such as
    /// "!=".
    /// </summary>
    private static readonly System.Collections.Generic.Dictionary<string, string> AlternativeOperatorTokens = new System.Collections.Generic.Dictionary<string, string>() { { "and", "&&" }, { "and_eq", "&=" }, { "bitand", "&" }, { "bitor", "|" }, { "compl", "~" }, { "not", "!" }, { "not_eq", "!=" }, { "or", "||" }, { "or_eq", "|=" }, { "xor", "^" }, { "xor_eq", "^=" } };
    private static string _lastText = "";
    /// <summary>
    /// Keeps only C++ reserved words that CppReservedWords.AlsoReservedInPython does not contain,
    /// so a word reserved in both languages is left out of _extraKeywords.
    /// </summary>
    static SourcePreparation()
    {
        foreach (var keyword in CppReservedWords.AllReservedWords)
        {
            if (!CppReservedWords.AlsoReservedInPython.Contains(keyword))
            {
                _extraKeywords.Add(keyword);
            }
        }
    }
    internal static void ClearRegisteredNames()
    {
        _registeredNames.Clear();
    }
    internal static void ResetFeatureFlag()
    {
        _featureFlag = false;
    }
    internal static bool IsRegisteredName(string name)
    {
        return _registeredNames.Contains(name);
    }
    internal static bool FeatureFlag => _featureFlag;
    /// <summary>
    /// Scans line by line and stops at the first line that shows C++/CLI syntax, returning true and
    /// that line with its end-of-line comment removed; otherwise it returns false with an empty
    /// string.
    /// </summary>
    public static bool ContainsManagedCpp(string code, out string offendingLine)
    {
        System.Collections.Generic.List<string> lines = CodeTextScanning.SplitIntoLines(code);
        int index = -1;
        while (index < lines.Count - 1)
        {
            index++;
            string line = lines[index];
            if (!CodeTextScanning.HasTokenAt(line, 0, CommentHandling.CommentMarker, true, true))
            {
                // The trailing comment is split off and discarded so that a marker that appears
                // only inside a comment does not count.
                CommentHandling.ExtractEndOfLineComment(ref line, out var _);
                foreach (var marker in CliMarkers)
                {
                    if (CodeTextScanning.IndexOfWordInCode(line, marker, 0, true) > -1)
                    {
                        offendingLine = line;
                        return true;
                    }
                }
                var position = -1;
                // Finds every "System::" in the line by restarting the search one character past
                // the last hit, so a second qualified name later on the same line is also checked.
                while ((position = CodeTextScanning.IndexOfWordInCode(line, "System::", position + 1, true)) > -1)
                {
                    var typeName = IdentifierScanner.ReadQualifiedIdentifier(line, position);
                    // A fixed list of .NET primitive type names is enough on its own to flag the
                    // line.
                    switch (typeName)
                    {
                        case "System::Int32":
                        case "System::Int16":
                        case "System::Int64":
                        case "System::SByte":
                        case "System::UInt32":
                        case "System::UInt16":
                        case "System::UInt64":
                        case "System::Double":
                        case "System::Single":
                        case "System::Boolean":
                        case "System::Decimal":
                        case "System::DateTime":
                        case "System::Char":
                        case "System::Byte":
                            {
                                offendingLine = line;
                                return true;
                            }
                        default:
                            {
                                // Any other System:: type counts only when the next non-space
                                // character is '^' (a handle) or '<' (a generic); for
                                // "System::String^ s" the name ends at index 14 and the next
                                // character is '^'. The length check skips names that end the
                                // line.
                                var afterType = position + typeName.Length;
                                if (afterType < line.Length)
                                {
                                    var nextChar = CodeTextScanning.NextNonSpaceCharacter(line, afterType);
                                    if (nextChar == '^' || nextChar == '<')
                                    {
                                        offendingLine = line;
                                        return true;
                                    }
                                }
                                break;
                            }
                    }
                }
            }
        }
        offendingLine = "";
        return false;
    }
    /// <summary>
    /// Joins the two scope names with a dot and leaves out an empty one: ("a", "b") gives "a.b",
    /// ("a", "") gives "a", and ("", "b") gives "b".
    /// </summary>
    private static string CombineNames(NamedScope<_g487> outer, NamedScope<_g488> inner)
    {
        string combined;
        var outerName = outer.ScopeName;
        var innerName = inner.ScopeName;
        if (outerName.Length > 0)
        {
            combined = outerName;
            if (innerName.Length > 0)
            {
                combined += "." + innerName;
            }
        }
        else
        {
            combined = innerName;
        }
        return combined;
    }
    /// <summary>
    /// Changes the list in place. A non-empty line is written back only when ApplyToLine returns
    /// true, and empty lines are never passed to it.
    /// </summary>
    public static void ApplyReplacements(System.Collections.Generic.List<string> lines)
    {
        if (OptionsStore.StringReplacements.Count > 0)
        {
            for (var i = 0; i < lines.Count; i++)
            {
                if (lines[i].Length > 0)
                {
                    var line = lines[i];
                    if (OptionsStore.StringReplacements.ApplyToLine(ref line))
                    {
                        lines[i] = line;
                    }
                }
            }
        }
        // Cleanup and statement splitting run even when no replacements are configured, and they
        // see the lines after any replacement has been made.
        CleanUpLines(lines);
        SplitStatementsOntoLines(lines);
    }
}
