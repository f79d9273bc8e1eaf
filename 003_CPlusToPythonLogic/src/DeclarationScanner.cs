/*
 * Scans C++ source line by line and registers one kind of declaration per call (types, enums,
 * methods or global variables) with the symbol table and the member and enum registries.
 * RegisterDeclarations keeps a stack of brace scopes, each named by the type or namespace header
 * that opened it. From that stack, methods get their class, enum members get their scope path, and
 * variables are registered only outside every type or function body. Global variables that the
 * code reaches through '::name' go into GlobalScopeVariables, a static store kept per file until
 * Clear. Its GlobalsClassCode writes them as a Python class named Globals.
 */
using System.Collections.Generic;
using CPlusToPythonLogic;

// The kinds of declarations that the declaration scans look for.
internal enum DeclarationScanKind
{
    Types,
    Enums,
    Methods,
    Variables
}

// The declaration scans that run before the main pass: they make the file's types, enums, methods and
// variables known to the symbol table (and the global variables referenced as ::name to GlobalScopeVariables).
internal static class DeclarationScanner
{
    // C++20 module, import or export-import statements in the code
    internal static bool HasModuleStatement(string code)
    {
        // Stops at the first line whose trimmed text Common.IsModuleStatement accepts; empty code
        // gives false.
        foreach (string line in CodeTextScanning.SplitIntoLines(code))
        {
            if (Common.IsModuleStatement(line.Trim()))
                return true;
        }
        return false;
    }

    internal static void RegisterDeclarations(string code, DeclarationScanKind kind, bool hasModule, bool useOptionals, string fileName)
    {
        List<string> lines = CodeTextScanning.SplitIntoLines(code);
        // Innermost scope is on top; IsType is true for classes, structs and enums and also for
        // unnamed braces such as function bodies.
        Stack<(string Name, bool IsType)> scopes = new Stack<(string, bool)>();
        // The name of a type or namespace header that has been read but whose '{' may come on a
        // later line.
        string pendingScope = null;
        bool pendingIsType = false;
        for (int i = 0; i < lines.Count; i++)
        {
            if (AppCore.CancelFlag)
                return;
            string text = lines[i].Trim();
            CommentHelper.RemoveOriginalCommentFromLine(ref text, out _);
            if (text.Length == 0 || text.StartsWith('#') || text == "ignore")
                continue;
            bool isEnum = DefinitionChecks.IsEnumDefinition(text);
            bool isType = isEnum || DefinitionChecks.IsClassDefinition(text) || DefinitionChecks.IsStructDefinition(text);
            // A type is taken only as a definition: 'class Foo;' ends in ';' without a brace, so a
            // forward declaration is passed over.
            if (isType && !text.EndsWith(';') || isType && text.Contains('{'))
            {
                string name = DefinitionChecks.GetTypeName(text);
                // Whatever the kind, the header still becomes the pending scope below, so every
                // scan builds the same scope stack.
                if (kind == DeclarationScanKind.Types && !isEnum && name.Length > 0)
                {
                    SymbolTable.Current.AddType(name, TypeKind.ClassicUserDefinedType);
                    DictionariesAndSets.AllClassNames[name] = name;
                }
                else if (kind == DeclarationScanKind.Enums && isEnum && (name = ConversionContext.EnumName(text)).Length > 0)
                {
                    SymbolTable.Current.AddType(name, TypeKind.EnumType);
                    RegisterEnumMembers(lines, i, name, ScopePath(scopes));
                }
                // Set after both branches, so a header seen in a scan of methods or variables
                // still names the scope its brace opens.
                pendingScope = name;
                pendingIsType = true;
            }
            else if (text.StartsWith("namespace") || text.StartsWith("export namespace"))
            {
                pendingScope = DefinitionChecks.GetNameSpaceName(text);
                pendingIsType = false;
            }
            else if (kind == DeclarationScanKind.Methods && IsMethodHeader(text, out string method, out int parameterCount, out int optionalCount))
            {
                // A name such as 'Shape::area' overrides the enclosing type: the part before the
                // last '::' becomes the class.
                string className = CurrentType(scopes);
                int qualifier = method.LastIndexOf("::");
                if (qualifier > -1)
                {
                    className = method.Substring(0, qualifier);
                    method = method.Substring(qualifier + 2);
                }
                // With optionals each callable arity is registered, e.g. 'f(int a, int b = 1)'
                // gives parameterCount 2 and optionalCount 1, so counts 1 and 2; without them only
                // 2.
                for (int count = useOptionals ? parameterCount - optionalCount : parameterCount; count <= parameterCount; count++)
                {
                    SymbolTable.Current.AddMethod(method, count, className);
                    if (className.Length == 0)
                        UserDefinitions.AddFunction(method, CurrentNamespace(scopes), count);
                }
                // a free function: its calls take its Python name and have their arguments converted (UserMemberRegistry)
                int open = text.IndexOf('(');
                // A free function is added to the member registry once: a later prototype or
                // definition of the same name finds it under "Globals" and is skipped.
                if (className.Length == 0 && UserMemberRegistry.Instance.FindMethod("Globals", method) == null)
                    UserMemberRegistry.Instance.AddMethod(method, "", text.StartsWith("static "), false, true, i, i,
                        MethodParameter.Parse(text.Substring(open + 1, StatementConverter.MatchingParen(text, open) - open - 1)), false, text.Substring(0, open).Trim(), "public", "",
                        text.StartsWith("inline "), false, false, false, TypeKind.ClassicUserDefinedType, "", !text.EndsWith(';'), false);
            }
            else if (kind == DeclarationScanKind.Variables && !HasTypeScope(scopes) && IsVariableDeclaration(text, out string variable, out string type, out string value))
            {
                // The stored type drops trailing '*', '&' and spaces, and a '[' anywhere in the
                // line marks an array; line numbers are one-based.
                bool isPointer = type.EndsWith('*');
                SymbolTable.Current.AddVariable(variable, type.TrimEnd('*', '&', ' '), i + 1, text.Contains('['), isPointer, TypeKind.ClassicUserDefinedType, text.StartsWith("const "), "", "", false);
                UserMemberRegistry.Instance.AddGlobalVariable(variable, type, i + 1, text.Contains('['), isPointer, TypeKind.ClassicUserDefinedType, value.Length > 0, value, "", text.StartsWith("const "));
                // Only variables at file level qualify; with no initializer the value is the
                // Python default of the mapped type, or "None" when that type has none.
                if (scopes.Count == 0 && (code.Contains("::" + variable) || code.Contains("DorbevoGlobalScope." + variable)))
                    GlobalScopeVariables.Add(fileName, variable, value.Length > 0 ? value : PythonTypeNames.DefaultValues.TryGetValue(TypeMapper.GetTypeName(type), out string defaultValue) ? defaultValue : "None");
            }
            // Runs after the header checks, so 'class Foo {' pushes Foo on its own line; every '{'
            // takes the pending name and clears it.
            foreach (char c in text)
            {
                if (c == '{')
                {
                    // A brace with no pending header is marked as a type scope, which keeps locals
                    // inside function bodies out of the global variables.
                    scopes.Push((pendingScope ?? "", pendingIsType || pendingScope == null));
                    pendingScope = null;
                    pendingIsType = false;
                }
                else if (c == '}' && scopes.Count > 0)
                    scopes.Pop();
            }
            // A statement ending in ';' closes a header that never opened a brace, so its name
            // cannot attach to a later block.
            if (text.EndsWith(';'))
                pendingScope = null;
        }
    }

    /// <summary>
    /// True inside any class, struct, enum or unnamed block, at whatever depth.
    /// </summary>
    private static bool HasTypeScope(Stack<(string Name, bool IsType)> scopes)
    {
        foreach (var scope in scopes)
        {
            if (scope.IsType)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Stack enumeration starts at the top, so this is the innermost named type, or "" at file or
    /// namespace level.
    /// </summary>
    private static string CurrentType(Stack<(string Name, bool IsType)> scopes)
    {
        foreach (var scope in scopes)
        {
            if (scope.IsType && scope.Name.Length > 0)
                return scope.Name;
        }
        return "";
    }

    /// <summary>
    /// The innermost non-type scope, which is a namespace; "" when none encloses the current line.
    /// </summary>
    private static string CurrentNamespace(Stack<(string Name, bool IsType)> scopes)
    {
        foreach (var scope in scopes)
        {
            if (!scope.IsType)
                return scope.Name;
        }
        return "";
    }

    // the names of the enclosing namespaces and types, outermost first: 'ns.Type' (the scope an enum is reached through)
    private static string ScopePath(Stack<(string Name, bool IsType)> scopes)
    {
        // The innermost scope is met first and each outer name is put in front, e.g. namespace ns
        // { struct S { ... gives "S" then "ns.S"; unnamed braces are left out.
        string path = "";
        foreach (var scope in scopes)
        {
            if (scope.Name.Length > 0)
                path = path.Length > 0 ? scope.Name + "." + path : scope.Name;
        }
        return path;
    }

    /// <summary>
    /// Joins the lines from the enum header up to the first line holding '}', so members spread
    /// over several lines are read as one body.
    /// </summary>
    private static void RegisterEnumMembers(List<string> lines, int index, string enumName, string namespaceName)
    {
        string body = "";
        for (int i = index; i < lines.Count; i++)
        {
            string line = lines[i];
            CommentHelper.RemoveOriginalCommentFromLine(ref line, out _);
            body += " " + line;
            if (lines[i].Contains('}'))
                break;
        }
        int open = body.IndexOf('{');
        int close = body.IndexOf('}', open + 1);
        if (open == -1 || close == -1)
            return;
        // Each top-level comma part gives its leading identifier: 'Red = 1' gives Red, and an
        // empty part after a trailing comma gives "" and is skipped.
        foreach (string member in TextUtil.SplitTopLevel(body.Substring(open + 1, close - open - 1), ',', true))
        {
            string name = IdentifierParser.ReadIdentifier(member.Trim(), 0);
            if (name.Length > 0)
            {
                SymbolTable.Current.AddVariable(name, enumName, index + 1, false, false, TypeKind.EnumType, true, "", "", false);
                PythonEnumResolver.AddEnumMember(enumName, name, namespaceName);
            }
        }
    }

    private static readonly HashSet<string> StatementWords = new HashSet<string> { "if", "while", "for", "switch", "return", "catch", "else", "do", "sizeof", "throw", "delete", "new", "case" };

    // 'Type name(Type a, Type b = 1)' with a body or a ';' (a prototype)
    private static bool IsMethodHeader(string text, out string name, out int parameterCount, out int optionalCount)
    {
        name = "";
        parameterCount = optionalCount = 0;
        int open = text.IndexOf('(');
        // Rejects text that starts with '(', has no '(' at all, or has '=' before it, as an
        // assignment with a call has; a leading statement word also rejects it.
        if (open < 1 || TextUtil.IndexOfCode(text.Substring(0, open), "=", 0, true) > -1 || StatementWords.Contains(IdentifierParser.ReadIdentifier(text, 0)))
            return false;
        int close = StatementConverter.MatchingParen(text, open);
        if (close == -1)
            return false;
        int nameEnd = open - 1;
        while (nameEnd >= 0 && text[nameEnd] == ' ')
            nameEnd--;
        int nameStart = nameEnd;
        // Reading back over ':' and '~' keeps 'Foo::~Foo' as one name.
        while (nameStart >= 0 && (TextUtil.IsIdentifierChar(text[nameStart]) || text[nameStart] == ':' || text[nameStart] == '~'))
            nameStart--;
        name = text.Substring(nameStart + 1, nameEnd - nameStart);
        string before = text.Substring(0, nameStart + 1).Trim();
        string after = text.Substring(close + 1).Trim();
        // With no return type, only a qualified name ('Foo::Foo(...)') passes, so a bare call
        // 'f(x);' is not a header; what follows ')' must be a body, ';', const, an initializer
        // list, override or noexcept.
        if (name.Length == 0 || before.Length == 0 && !name.Contains("::") || StatementWords.Contains(before) || !(after.Length == 0 || after.StartsWith('{') || after.EndsWith(';') && !after.Contains('(') || after.StartsWith("const") || after.StartsWith(':') || after.StartsWith("override") || after.StartsWith("noexcept")))
            return false;
        // '(void)' declares no parameters, so both counts stay 0.
        if (text.Substring(open + 1, close - open - 1).Trim() != "void")
        {
            Common.GetParameterCounts(text, out parameterCount, out int requiredCount);
            optionalCount = parameterCount - requiredCount;
        }
        return true;
    }

    // 'Type name = value;' or 'Type name;' (not a prototype, not a statement)
    private static bool IsVariableDeclaration(string text, out string name, out string type, out string value)
    {
        name = type = value = "";
        if (!text.EndsWith(';') || StatementWords.Contains(IdentifierParser.ReadIdentifier(text, 0)) || text.StartsWith("using ") || text.StartsWith("typedef ") || text.StartsWith("friend "))
            return false;
        string declaration = text.TrimEnd(';').Trim();
        string[] modifiers = { "static ", "const ", "constexpr ", "extern ", "inline ", "volatile " };
        // Setting m to -1 restarts the scan, so modifiers in any order are removed, e.g. 'static
        // const int count = 5;' leaves 'int count = 5'.
        for (int m = 0; m < modifiers.Length; m++)
        {
            if (declaration.StartsWith(modifiers[m]))
            {
                declaration = declaration.Substring(modifiers[m].Length).TrimStart();
                m = -1;
            }
        }
        int equals = TextUtil.IndexOfCode(declaration, "=", 0, true);
        if (equals > -1)
        {
            value = declaration.Substring(equals + 1).Trim();
            declaration = declaration.Substring(0, equals).Trim();
        }
        // A '(' marks a prototype or call, and '.' or '->' marks a member assignment, so none of
        // these is a declaration.
        if (declaration.Contains('(') || declaration.Contains('.') || declaration.Contains("->"))
            return false;
        int bracket = declaration.IndexOf('[');
        if (bracket > -1)
            declaration = declaration.Substring(0, bracket).TrimEnd();
        // After any array bounds are cut, the last identifier is the name and everything before it
        // is the type: 'int a[10]' gives a and int.
        name = IdentifierParser.GetIdentifierBefore(declaration, declaration.Length - 1);
        type = declaration.Substring(0, declaration.Length - name.Length).Trim();
        // A plain assignment 'x = 5;' has no type and fails here, as does a stream statement,
        // whose left side contains '<<'.
        if (name.Length == 0 || type.Length == 0 || IdentifierParser.ReadIdentifier(type, 0).Length == 0 || type.Contains("<<") || type.EndsWith("::") || type == "class" || type == "struct")
            return false;
        // Any operator or other punctuation in the type, such as '+', means the line is an
        // expression rather than a declaration.
        foreach (char c in type)
        {
            if (!(TextUtil.IsIdentifierChar(c) || c is ':' or '<' or '>' or '*' or '&' or ',' or ' '))
                return false;
        }
        return true;
    }
}

// The global variables referenced with the global scope qualifier (::name), by file: the converted code reaches
// them as Globals.name, so a Globals class is written after the code.
internal static class GlobalScopeVariables
{
    /// <summary>
    /// File name to its variables in insertion order; a null file name is stored under "".
    /// </summary>
    private static readonly Dictionary<string, List<(string Name, string Value)>> globals = new Dictionary<string, List<(string, string)>>();

    internal static bool HasGlobalVariables => globals.Count > 0;

    internal static IEnumerable<string> GlobalVariableFiles => new List<string>(globals.Keys);

    internal static void Add(string fileName, string name, string value)
    {
        if (!globals.TryGetValue(fileName ?? "", out var declarations))
            globals[fileName ?? ""] = declarations = new List<(string, string)>();
        // A name already listed keeps its first value; later Adds of it are ignored.
        if (!declarations.Exists(declaration => declaration.Name == name))
            declarations.Add((name, value));
    }

    /// <summary>
    /// Gives "" for a file without such variables; otherwise one indented 'name = value' line per
    /// variable under 'class Globals:'.
    /// </summary>
    internal static string GlobalsClassCode(string fileName)
    {
        if (!globals.TryGetValue(fileName ?? "", out var declarations))
            return "";
        string text = "class Globals:";
        foreach (var (name, value) in declarations)
            text += "\r\n" + OutputFormatting.IndentText + name + " = " + value;
        return text;
    }

    /// <summary>
    /// Drops the variables of every file at once.
    /// </summary>
    internal static void Clear() => globals.Clear();
}
