using System.Collections.Generic;
using System.Text;

namespace CPlusToPythonLogic;

// The members of the cleanup pass (CleanupPassOne) beside its main loop.
public static partial class CleanupClass
{
    // the process-only markers put around included code by the preprocessor, and the end of a header file
    internal const string ProtectedBlockStart = "Dorbevo Process Only Start";
    internal const string ProtectedBlockEnd = "Dorbevo Process Only End";
    internal const string ProtectedBlockPause = "Dorbevo Process Only Suspend Start";
    internal const string ProtectedBlockResume = "Dorbevo Process Only Suspend End";
    internal const string SkipMarker = "Dorbevo Header File End";

    internal static List<UsingLine> UsingLines = new List<UsingLine>();

    // names used before '[' (array types that a typedef may stand for)
    internal static readonly HashSet<string> UsingTypeDefCandidates = new HashSet<string>();

    internal static bool UsingNamespaceStd
    {
        get => FileContext.UsesStdNamespace;
        set => FileContext.UsesStdNamespace = value;
    }

    // the qualified name of the namespaces and named structs the line is in
    internal static string GetAccess(ScopeList<NameSpace> nameSpaces, ScopeList<NameSpaceString> nameSpaceStrings)
    {
        List<string> names = new List<string>();
        foreach (NameSpace nameSpace in nameSpaces)
        {
            if (nameSpace.Name.Length > 0)
                names.Add(nameSpace.Name);
        }
        foreach (NameSpaceString nameSpaceString in nameSpaceStrings)
        {
            if (nameSpaceString.Name.Length > 0)
                names.Add(nameSpaceString.Name);
        }
        return string.Join("::", names);
    }

    // a statement whose parentheses close on later lines is joined into one line
    private static void CheckForMultilineStatement(ref string line, List<string> lines, int index)
    {
        int depth = ParenDepth(line);
        int next = index + 1;
        while (depth > 0 && next < lines.Count)
        {
            string following = lines[next];
            if (following.TrimStart().StartsWith('#') || following == "ignore")
                break;
            CommentHelper.RemoveOriginalCommentFromLine(ref following, out _);
            line = line.TrimEnd() + " " + following.Trim();
            lines[next] = "ignore";
            depth += ParenDepth(following);
            next++;
        }
    }

    private static int ParenDepth(string text)
    {
        int depth = 0;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (c == '"' || c == '\'')
                i = TextUtil.LiteralEnd(text, i);
            else if (c == '/' && i + 1 < text.Length && text[i + 1] == '/')
                break;
            else if (c == '(')
                depth++;
            else if (c == ')')
                depth--;
        }
        return depth;
    }

    // 'template<...>' on a line of its own is joined with the declaration that follows it
    private static void BuildLineStartingWithTemplate(ref string line, List<string> lines, int index, ref string upperClassName, ref int upperClassStringLineIndex, ref string originalComment)
    {
        int open = line.IndexOf('<');
        int close = open > -1 ? PythonTypeNames.ClosingAngle(line, open) : -1;
        int next = LineTools.FindClassDefineLine(lines, index + 1, true);
        while (close == -1 && next > -1)
        {
            line = line.TrimEnd() + " " + lines[next].Trim();
            lines[next] = "ignore";
            close = PythonTypeNames.ClosingAngle(line, open);
            next = LineTools.FindClassDefineLine(lines, next + 1, true);
        }
        if (close == -1 || close < line.TrimEnd().Length - 1 || next == -1)
            return;
        string following = lines[next];
        CommentHelper.RemoveOriginalCommentFromLine(ref following, out string comment);
        if (comment.Length > 0)
            originalComment = originalComment.Length > 0 ? originalComment + " " + comment : comment;
        line = line.TrimEnd() + " " + following.Trim();
        lines[next] = "ignore";
        upperClassStringLineIndex = LineTools.FindClassDefineLine(lines, index + 1, true);
        upperClassName = upperClassStringLineIndex > -1 ? lines[upperClassStringLineIndex].Trim() : "";
    }

    // a class header continued on the next line (base list) is built into one statement; a class with its whole
    // body on one line is split by ClassDefinitionHandler
    private static void ClassClean(ref string line, string upperClassName, List<string> lines, int index, ref int upperClassStringLineIndex, Stack<string> elifDirectiveStack, bool inInterface, out bool classDefinition, out int classLine, out bool isForward)
    {
        classDefinition = false;
        classLine = -1;
        string text = line.Trim();
        isForward = text.EndsWith(';') && !text.Contains('{') && (DefinitionChecks.IsClassDefinition(text) || DefinitionChecks.IsStructDefinition(text));
        if (!DefinitionChecks.IsClassDefinition(text) && !DefinitionChecks.IsStructDefinition(text) || isForward)
            return;
        int open = TextUtil.IndexOfCode(text, "{", 0, true);
        if (open > -1)
        {
            if (text.Substring(open + 1).TrimEnd().TrimEnd(';').TrimEnd().EndsWith('}') && text.Substring(open + 1).Trim().TrimEnd(';').Trim().Length > 1)
                classLine = index;
            return;
        }
        classDefinition = upperClassName.StartsWith(':') || upperClassName.StartsWith(',') || text.EndsWith(',') || text.EndsWith(':');
    }

    // inside a process-only block a class header met an #if: the header is processed again after the block, with its brace
    private static void CheckIfBraceShouldBeAdded(string line, List<string> lines, int index)
    {
        int next = LineTools.FindClassDefineLine(lines, index + 1, true);
        while (next > -1 && lines[next].TrimStart().StartsWith('#'))
            next = LineTools.FindClassDefineLine(lines, next + 1, true);
        bool hasBrace = line.TrimEnd().EndsWith('{') || next > -1 && lines[next].TrimStart().StartsWith('{');
        lines.Insert(index + 1, hasBrace ? line : line.TrimEnd() + " {");
    }

    // a closing brace ends the namespace or named struct whose header opened its block (and the typedefs made in it)
    private static void CheckWrappedBlock(ref string line, TypedefReplacer typeDefinitions, ref int braceDepth, ScopeList<NameSpace> nameSpaces, ScopeList<NameSpaceString> nameSpaceStrings, List<string> lines, int index)
    {
        if (line.Trim() == "{")
        {
            braceDepth++;
            return;
        }
        braceDepth--;
        string header = BlockHeader(lines, index);
        if ((header.StartsWith("namespace") || header.StartsWith("export namespace")) && nameSpaces.Count > 0)
            nameSpaces.RemoveAt(nameSpaces.Count - 1);
        else if ((DefinitionChecks.IsEnumDefinition(header) || DefinitionChecks.IsStructDefinition(header)) && nameSpaceStrings.Count > 0)
            nameSpaceStrings.RemoveAt(nameSpaceStrings.Count - 1);
        typeDefinitions?.RemoveOutOfScopeTypedefs(braceDepth, nameSpaces.Count, nameSpaceStrings.Count);
    }

    // the header of the block that the closing brace at the start of lines[index] ends
    private static string BlockHeader(List<string> lines, int index)
    {
        int depth = 0;
        for (int i = index; i >= 0; i--)
        {
            string text = lines[i];
            int end = i == index ? text.IndexOf('}') : text.Length - 1;
            for (int c = end; c >= 0; c--)
            {
                if (text[c] == '}')
                    depth++;
                else if (text[c] == '{' && --depth == 0)
                {
                    string before = text.Substring(0, c).Trim();
                    if (before.Length > 0)
                        return before;
                    int previous = i - 1;
                    while (previous >= 0 && (lines[previous].Trim().Length == 0 || lines[previous] == "ignore"))
                        previous--;
                    return previous >= 0 ? lines[previous].Trim() : "";
                }
            }
        }
        return "";
    }

    // the classes, structs, unions and enums defined are made known to the statement helpers
    private static void FindTypeDefinition(ref string line)
    {
        string text = line.Trim();
        if (text.StartsWith("typedef ") || text.EndsWith(';') && !text.Contains('{'))
            return;
        bool isEnum = DefinitionChecks.IsEnumDefinition(text);
        if (!isEnum && !DefinitionChecks.IsClassDefinition(text) && !DefinitionChecks.IsStructDefinition(text))
            return;
        string name = DefinitionChecks.GetTypeName(text);
        if (name.Length > 0)
            SymbolTable.Current.AddType(name, isEnum ? TypeKind.EnumType : TypeKind.ClassicUserDefinedType);
    }

    // a function-like macro is kept as a macro (its uses are expanded later); other defines are left to the caller
    internal static bool CheckHash(string definition, string name, Definitions.DefinitionsClass defines, bool processOnly, int ifLevel, bool flagged)
    {
        if (name.Length == 0 || definition.Length <= name.Length || definition[name.Length] != '(')
            return false;
        defines?.AddDefine(name, definition.Substring(name.Length), processOnly, ifLevel, true, flagged);
        return true;
    }

    // adjacent string literals and prefixed literals (L"", u8"") make one Python string
    private static bool CheckValueForStringToken(ref string value)
    {
        StringBuilder joined = new StringBuilder();
        int i = 0;
        string text = value.Trim();
        while (i < text.Length)
        {
            while (i < text.Length && char.IsWhiteSpace(text[i]))
                i++;
            if (i == text.Length)
                break;
            foreach (string prefix in new[] { "u8", "L", "u", "U" })
            {
                if (string.CompareOrdinal(text, i, prefix + "\"", 0, prefix.Length + 1) == 0)
                {
                    i += prefix.Length;
                    break;
                }
            }
            if (text[i] != '"')
                return false;
            int end = TextUtil.LiteralEnd(text, i);
            if (text[end] != '"' || end == i)
                return false;
            joined.Append(text, i + 1, end - i - 1);
            i = end + 1;
        }
        if (joined.Length == 0 && !text.Contains('"'))
            return false;
        value = "\"" + joined + "\"";
        return true;
    }

    private static readonly string[] CallingConventions = { "__cdecl", "__stdcall", "__fastcall", "__thiscall", "__vectorcall", "__clrcall", "_cdecl", "_stdcall" };

    // calling conventions have no meaning in Python
    private static void PrepareLine(ref string line, bool inInterface)
    {
        PreFunctions.ConvertStatement(ref line);
        foreach (string convention in CallingConventions)
        {
            if (TextUtil.IndexOfWord(line, convention, 0, true) > -1)
                line = TextUtil.ReplaceAll(line, convention + " ", "", true, true).Replace(convention, "");
        }
    }
}

// A 'using' line met by the cleanup pass.
internal sealed class UsingLine
{
    internal string Text { get; }

    internal UsingLine(string text)
    {
        Text = text;
    }
}

internal sealed class NameSpace
{
    internal string Name { get; }

    internal NameSpace(string name)
    {
        Name = name;
    }
}

// a named struct or enum (its name qualifies the names inside it)
internal sealed class NameSpaceString
{
    internal string Name { get; }
    internal bool IsTypedef { get; }

    internal NameSpaceString(string name, bool isTypedef)
    {
        Name = name;
        IsTypedef = isTypedef;
    }
}

// The namespaces or named structs that the cleanup pass is in, outermost first.
internal sealed class ScopeList<T> : List<T>
{
}
