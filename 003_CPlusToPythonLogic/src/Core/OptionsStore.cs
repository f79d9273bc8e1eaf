using System.Reflection;
using System.Text;

// The options store: defaults, the options file text (save and load), the replacement lists and the include folders.
internal static class OptionsStore
{
    public static readonly CustomStringReplacementList StringReplacements = [];
    public static readonly List<CPlusToPythonLogic.FunctionReplacementData> FunctionReplacements = [];
    public static readonly List<string> IncludeFolders = [];

    private const string OptionsSection = "[Options]", StringSection = "[CustomStringReplacements]",
        FunctionSection = "[FreeFunctionReplacements]", FolderSection = "[AdditionalIncludeFolders]",
        NameSection = "[NamingConventions]", HeaderSection = "[SystemHeadersToProcess]";

    // the renamed methods, fields and global variables, by kind
    private static Dictionary<string, string>[] NameLists => [Options.Renamer.MethodNames, Options.Renamer.FieldNames, Options.Renamer.GlobalVariableNames];

    // the stored settings of Options, by name
    private static IEnumerable<FieldInfo> Settings =>
        typeof(Options).GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
            .Where(f => !f.IsLiteral && !f.IsInitOnly && (f.FieldType == typeof(bool) || f.FieldType == typeof(string)));

    public static void ResetToDefaults()
    {
        Options.SetDefaults();
        StringReplacements.Clear();
        FunctionReplacements.Clear();
        IncludeFolders.Clear();
        foreach (var names in NameLists) names.Clear();
        ProjConsoleHandling.IncludeFilesToProcess.Clear();
    }

    public static string OptionsText
    {
        get
        {
            var sb = new StringBuilder(OptionsSection + "\r\n");
            foreach (FieldInfo f in Settings) sb.Append(f.Name + "=" + Escape(Convert.ToString(f.GetValue(null))) + "\r\n");
            sb.Append(StringSection + "\r\n");
            foreach (CustomStringReplacement r in StringReplacements)
                sb.Append(Join(r._textToReplace, r._replacementText, r._matchWholeWord.ToString()) + "\r\n");
            sb.Append(FunctionSection + "\r\n");
            foreach (CPlusToPythonLogic.FunctionReplacementData f in FunctionReplacements)
                sb.Append(Join(f._functionToReplace, f._functionNamespace, f._minExpectedArguments.ToString(), f._maxExpectedArguments.ToString(),
                    f._isInstanceMember.ToString(), f._isMethod.ToString(), f._replacementMember, f._staticMemberClassName,
                    f._positionOfArgumentBecomingInstance.ToString()) + "\r\n");
            sb.Append(FolderSection + "\r\n");
            foreach (string folder in IncludeFolders) sb.Append(Escape(folder) + "\r\n");
            sb.Append(NameSection + "\r\n");
            for (int kind = 0; kind < 3; kind++)
                foreach (var pair in NameLists[kind]) sb.Append(Join(kind.ToString(), pair.Key, pair.Value) + "\r\n");
            sb.Append(HeaderSection + "\r\n");
            foreach (string header in ProjConsoleHandling.IncludeFilesToProcess) sb.Append(Escape(header) + "\r\n");
            return sb.ToString();
        }
    }

    // load the options text; settings it does not name keep their defaults. False when the text is no options text.
    public static bool LoadOptionsText(string text, ref bool optionsChanged)
    {
        string[] lines = (text ?? "").Replace("\r\n", "\n").Split('\n');
        if (lines.Length == 0 || lines[0].Trim() != OptionsSection) return false;
        string before = OptionsText;
        ResetToDefaults();
        var settings = Settings.ToDictionary(f => f.Name);
        string section = OptionsSection;
        foreach (string raw in lines.Skip(1))
        {
            string line = raw.TrimEnd('\r'); // values may end in spaces (the indentation)
            if (line.Trim().Length == 0) continue;
            if (line.Trim() is StringSection or FunctionSection or FolderSection or NameSection or HeaderSection) { section = line.Trim(); continue; }
            string[] parts = line.Split('\t').Select(Unescape).ToArray();
            switch (section)
            {
                case OptionsSection:
                    int eq = line.IndexOf('=');
                    if (eq > 0 && settings.TryGetValue(line.Substring(0, eq), out FieldInfo f))
                    {
                        string value = Unescape(line.Substring(eq + 1));
                        if (f.FieldType == typeof(string)) f.SetValue(null, value);
                        else if (bool.TryParse(value, out bool b)) f.SetValue(null, b);
                    }
                    break;
                case StringSection when parts.Length >= 3:
                    StringReplacements.Add(new CustomStringReplacement(parts[0], parts[1], bool.Parse(parts[2])));
                    break;
                case FunctionSection when parts.Length >= 9:
                    FunctionReplacements.Add(new CPlusToPythonLogic.FunctionReplacementData(parts[0], parts[1], int.Parse(parts[2]), int.Parse(parts[3]), bool.Parse(parts[4]),
                        bool.Parse(parts[5]), parts[6], parts[7], int.Parse(parts[8])));
                    break;
                case FolderSection:
                    IncludeFolders.Add(parts[0]);
                    break;
                case NameSection when parts.Length >= 3 && int.TryParse(parts[0], out int kind) && kind is >= 0 and < 3:
                    NameLists[kind][parts[1]] = parts[2];
                    break;
                case HeaderSection:
                    ProjConsoleHandling.IncludeFilesToProcess.Add(parts[0]);
                    break;
            }
        }
        optionsChanged = OptionsText != before;
        return true;
    }

    private static string Join(params string[] values) => string.Join("\t", values.Select(Escape));

    private static string Escape(string s) => (s ?? "").Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");

    private static string Unescape(string s)
    {
        var sb = new StringBuilder(s.Length);
        for (int i = 0; i < s.Length; i++)
        {
            if (s[i] == '\\' && i + 1 < s.Length)
            {
                char c = s[++i];
                sb.Append(c switch { 't' => '\t', 'r' => '\r', 'n' => '\n', _ => c });
            }
            else sb.Append(s[i]);
        }
        return sb.ToString();
    }
}
