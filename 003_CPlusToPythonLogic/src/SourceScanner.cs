using System.Collections.Generic;

// The scans of the main pass over the whole source before its lines are converted.
internal static class SourceScanner
{
    // forward declarations of classes are not needed in Python: their lines are dropped
    internal static void ScanDeclarations(List<string> lines)
    {
        for (int i = 0; i < lines.Count; i++)
        {
            string text = lines[i].Trim();
            foreach (string keyword in new[] { "class ", "struct " })
            {
                if (text.StartsWith(keyword) && text.EndsWith(';') && IdentifierParser.ReadIdentifier(text, keyword.Length).Length == text.Length - keyword.Length - 1)
                    lines[i] = "ignore";
            }
        }
    }

    // static locals of a class's methods become static fields just before the method, named method_variable
    internal static void MoveStaticLocals(List<string> lines)
    {
        Stack<(string Type, int Depth, string Access)> classes = new Stack<(string, int, string)>();
        int depth = 0;
        for (int i = 0; i < lines.Count; i++)
        {
            string text = lines[i].Trim();
            string name = text.EndsWith(';') ? "" : TypeNameDeclared(text);
            if (name.Length > 0 && !text.StartsWith("enum"))
                classes.Push((name, depth, text.StartsWith("struct") ? "public" : "private"));
            else if (classes.Count > 0 && depth == classes.Peek().Depth + 1 && text is "public:" or "private:" or "protected:")
                classes.Push((classes.Pop() with { Access = text.TrimEnd(':') }));
            else if (classes.Count > 0 && depth == classes.Peek().Depth + 1 && text.IndexOf('(') > 0 && (text.EndsWith('{') || i + 1 < lines.Count && lines[i + 1].Trim().StartsWith('{')))
            {
                string method = IdentifierParser.GetIdentifierBefore(text, text.IndexOf('(') - 1);
                List<string> moved = new List<string>();
                if (method.Length > 0 && StaticLocalVariableMover.Convert(lines, i, true, moved, method, classes.Peek().Access))
                {
                    int header = i;
                    while (header < lines.Count && lines[header].Trim() != text)
                        header++;
                    for (int bodyDepth = 0, j = header; j < lines.Count && (j == header || bodyDepth > 0 || !lines[j - 1].Contains('{')); j++)
                    {
                        string line = lines[j];
                        StaticLocalVariableMover.QualifyMovedVariables(ref line, method, moved);
                        lines[j] = line;
                        bodyDepth += line.Split('{').Length - line.Split('}').Length;
                        if (bodyDepth == 0 && line.Contains('}'))
                            break;
                    }
                    i = header;
                }
            }
            foreach (char c in text)
            {
                if (c == '{')
                    depth++;
                else if (c == '}' && --depth == (classes.Count > 0 ? classes.Peek().Depth : -1))
                    classes.Pop();
            }
        }
    }

    // the names of the classes, structs, enums and type aliases, and the methods declared in each class
    internal static void ScanTypes(List<string> lines)
    {
        string currentType = "";
        int depth = 0, typeDepth = -1;
        Stack<(string Type, int Depth)> outerTypes = new Stack<(string, int)>();
        foreach (string line in lines)
        {
            string text = line.Trim();
            string name = TypeNameDeclared(text);
            if (name.Length > 0)
            {
                TypeCache.AddType(name);
                if (!text.EndsWith(';'))
                {
                    // after a nested type its class's members follow
                    if (currentType.Length > 0)
                        outerTypes.Push((currentType, typeDepth));
                    currentType = name;
                    typeDepth = depth;
                }
            }
            else if (currentType.Length > 0 && depth == typeDepth + 1)
            {
                int open = text.IndexOf('(');
                int equals = TextUtil.IndexOfCode(text, "=", 0, true);
                if (open > 0 && (equals == -1 || open < equals))
                {
                    string method = IdentifierParser.GetIdentifierBefore(text, open - 1);
                    if (method.Length > 0 && method != currentType)
                        TypeCache.AddMember(currentType, method);
                }
                else if (text.EndsWith(';') && !text.StartsWith("using ") && !text.StartsWith("typedef ") && !text.StartsWith("friend "))
                {
                    // a field (or several: 'int a, b = 1;'): the name before '=', '[', '{' or ';'
                    foreach (string part in TextUtil.SplitTopLevel(text.TrimEnd(';'), ',', true))
                    {
                        int partEquals = TextUtil.IndexOfCode(part, "=", 0, true);
                        string declaration = partEquals > -1 ? part.Substring(0, partEquals) : part;
                        int bracket = declaration.IndexOfAny(new[] { '[', '{' });
                        if (bracket > -1)
                            declaration = declaration.Substring(0, bracket);
                        declaration = declaration.TrimEnd();
                        string field = IdentifierParser.GetIdentifierBefore(declaration, declaration.Length - 1);
                        if (field.Length > 0 && (field.Length < declaration.Length || part != text.TrimEnd(';') && declaration.Trim() == field))
                            TypeCache.AddMember(currentType, field, StringOps.StartsWithWord(text, "static") || StringOps.StartsWithWord(text, "inline static"));
                    }
                }
            }
            foreach (char c in text)
            {
                if (c == '{')
                    depth++;
                else if (c == '}' && --depth == typeDepth)
                    (currentType, typeDepth) = outerTypes.Count > 0 ? outerTypes.Pop() : ("", -1);
            }
        }
    }

    private static string TypeNameDeclared(string text)
    {
        if (text.StartsWith("template") && text.Contains('>'))
            text = text.Substring(text.LastIndexOf('>') + 1).Trim();
        foreach (string keyword in new[] { "enum class ", "enum struct ", "class ", "struct ", "enum ", "union " })
        {
            if (text.StartsWith(keyword))
                return IdentifierParser.ReadIdentifier(text, keyword.Length);
        }
        if (text.StartsWith("typedef ") && text.EndsWith(';') && !text.Contains('('))
            return IdentifierParser.GetIdentifierBefore(text, text.Length - 2);
        if (text.StartsWith("using ") && text.Contains('=') && !text.StartsWith("using namespace"))
            return IdentifierParser.ReadIdentifier(text, "using ".Length);
        return "";
    }
}

internal static class TypeCache
{
    private static readonly HashSet<string> types = new HashSet<string>();
    private static readonly Dictionary<string, HashSet<string>> members = new Dictionary<string, HashSet<string>>();
    private static readonly HashSet<string> staticMembers = new HashSet<string>();

    internal static void AddType(string name) => types.Add(name);

    internal static bool IsType(string name) => types.Contains(name);

    internal static void AddMember(string typeName, string memberName, bool isStatic = false)
    {
        if (!members.TryGetValue(typeName, out HashSet<string> names))
            members[typeName] = names = new HashSet<string>();
        names.Add(memberName);
        if (isStatic)
            staticMembers.Add(typeName + "." + memberName);
    }

    internal static bool IsStaticMember(string typeName, string memberName) => staticMembers.Contains(typeName + "." + memberName);

    internal static bool HasMember(string typeName, string memberName) => members.TryGetValue(typeName, out HashSet<string> names) && names.Contains(memberName);

    internal static IEnumerable<string> GetMembers(string typeName) => members.TryGetValue(typeName, out HashSet<string> names) ? names : new HashSet<string>();

    internal static void ClearTypes() => types.Clear();

    internal static void ClearMembers()
    {
        members.Clear();
        staticMembers.Clear();
    }
}

// whether a method has an implementation in the file, remembered per method name
internal static class MemberCache
{
    private static readonly Dictionary<string, bool> implementations = new Dictionary<string, bool>();

    internal static bool TryGet(string methodName, out bool hasImplementation) => implementations.TryGetValue(methodName, out hasImplementation);

    internal static void Set(string methodName, bool hasImplementation) => implementations[methodName] = hasImplementation;

    internal static void Clear() => implementations.Clear();
}
