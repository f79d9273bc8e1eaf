/// <summary>
/// Records #define-style constants by name, each name holding a list of distinct definition texts.
/// AddDefine stores every definition both per file (cleared by ResetFile) and for the whole run
/// (cleared by ResetAll). QualifyDefineReferences and ReplaceDefinesWithValues rewrite lines using
/// only the per-file map. DefineConstantsClassCode uses the run-wide map to emit a Python class
/// named DefineConstants listing every definition.
/// </summary>
public static class DefineConstantManager
{
    public const string DefineConstantsClassName = "DefineConstants";

    /// <summary>
    /// Run-wide map; only ResetAll clears it, so definitions accumulate across files.
    /// </summary>
    private static readonly System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<DefineConstantManager.DefineItem>> allDefines = 
        new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<DefineConstantManager.DefineItem>>();

    private static readonly System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<DefineConstantManager.DefineItem>> fileDefines =
        new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<DefineConstantManager.DefineItem>>();

    internal static void ResetAll()
    {
        allDefines.Clear();
    }

    internal static void ResetFile()
    {
        fileDefines.Clear();
    }

    /// <summary>
    /// Duplicates are judged by exact Definition text. A text already listed for this file returns
    /// before allDefines is touched. A different text for an existing name becomes a second item in
    /// both maps.
    /// </summary>
    internal static void AddDefine(string name, string definition)
    {
        DefineItem item = new DefineItem(name, definition);

        if (fileDefines.ContainsKey(name))
        {
            foreach (var use in fileDefines[name])
            {
                if (use.Definition == item.Definition)
                {
                    return;
                }
            }
        }
        else
        {
            fileDefines.Add(name, new System.Collections.Generic.List<DefineConstantManager.DefineItem>());
        }
        fileDefines[name].Add(item);

        if (allDefines.ContainsKey(name))
        {
            foreach (var use in allDefines[name])
            {
                if (use.Definition == item.Definition)
                {
                    return;
                }
            }
        }
        else
        {
            allDefines.Add(name, new System.Collections.Generic.List<DefineConstantManager.DefineItem>());
        }
        allDefines[name].Add(item);
    }

    /// <summary>
    /// Lines starting with a "#define " token are left alone. Elsewhere, each per-file name found
    /// in code is replaced as a token by "DefineConstants." plus the name, or plus the renamed form
    /// when PythonNameRules asks for one.
    /// </summary>
    internal static void QualifyDefineReferences(ref string line)
    {
        if (!CodeTextScanning.HasTokenAt(line, 0, "#define ", true, true))
        {
            foreach (string item in fileDefines.Keys)
            {
                if (CodeTextScanning.IndexOfInCode(line, item, 0, true) > -1)
                {
                    string validName;
                    if (PythonNameRules.NeedsPythonRename(item, false, out validName))
                    {
                        line = CodeTextScanning.ReplaceToken(line, item, "DefineConstants." + validName, true, true);
                    }
                    else
                    {
                        line = CodeTextScanning.ReplaceToken(line, item, "DefineConstants." + item, true, true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only names with exactly one definition in this file are inlined. The value is the text after
    /// the first '=', minus leading whitespace and trailing ';' and spaces. Example: "MAX = 10;"
    /// turns "y = MAX * 2" into "y = 10 * 2". Without '=' the whole definition text is used.
    /// </summary>
    internal static void ReplaceDefinesWithValues(ref string line)
    {
        foreach (string item in fileDefines.Keys)
        {
            if (fileDefines[item].Count == 1)
            {
                int index = -1;
                while ((index = CodeTextScanning.IndexOfInCode(line, item, index + 1, true)) > -1)
                {
                    string def = fileDefines[item][0].Definition;

                    int equalIndex = def.IndexOf('=');
                    string value = def.Substring(equalIndex + 1).TrimStart().TrimEnd(new char[]{ ';', ' ' });

                    line = OrdinalStringExtensions.ReplaceCharactersAt(line, index, item.Length, value);
                    // Leaves index on the last inserted character, so the next search at index + 1
                    // starts just past the replacement and cannot rematch inside it.
                    index += value.Length - 1;
                }
            }
        }
    }

    /// <summary>
    /// Emits two CRLFs and the class header, then one indented line per stored definition. A name
    /// with several distinct definitions first has a DefineConstantDefinedInDifferentWays failure
    /// recorded into the builder. Returns "" when nothing was defined.
    /// </summary>
    public static string DefineConstantsClassCode
    {
        get
        {
            if (allDefines.Count > 0)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.Append("\r\n\r\nclass DefineConstants:");
                foreach (string key in allDefines.Keys)
                {
                    if (allDefines[key].Count > 1)
                    {
                        ConversionProgress.RecordFailedLine(sb, ConversionIssueKind.DefineConstantDefinedInDifferentWays);
                    }
                    foreach (DefineConstantManager.DefineItem item in allDefines[key])
                    {
                        sb.Append("\r\n" + OutputFormatting.IndentText + item.Definition);
                    }
                }
                return sb.ToString();
            }
            else
            {
                return "";
            }
        }
    }

    private sealed class DefineItem
    {
        public string Name
        {
            get;
            private set;
        }

        public string Definition
        {
            get;
            private set;
        }

        public DefineItem(string name, string definition)
        {
            Name = name;
            Definition = definition;
        }
    }
}
