using System.Collections.Generic;
using System.Linq;
using CPlusToPythonLogic;
using Copyright_LorriVik.Extensions;

// The main pass's caller of the pointer and reference conversions (PointerConversion, CSharpToPythonReferenceParameters): it knows
// the file's classes and the functions that take references to values, and the pointer, reference and object variables of the
// method being converted. A pointer or reference to a value is a RefObject: '*p' and a reference parameter's uses become
// 'p.arg_value', and a variable passed to a reference parameter is passed in a RefObject whose value is copied back after the call.
internal static class PointerStatements
{
    /// <summary>
    /// In a function's Kind array, None still holds a parameter's place, so each index matches the
    /// argument's position in a call.
    /// </summary>
    private enum Kind { None, Reference, ValuePointer, ArrayPointer, Object, ObjectPointer }

    private sealed record Variable(Kind Kind, string Type);

    /// <summary>
    /// All of this state is static. Scan resets it for each file, and BeginMethod and Convert reset
    /// the per-method part.
    /// </summary>
    private static readonly Dictionary<string, Kind[]> functions = new();
    private static readonly HashSet<string> destructorClasses = new();
    private static readonly Dictionary<string, Variable> variables = new();
    private static int methodStart = -1, methodEnd = -1;
    private static readonly HashSet<string> parameterNames = new();
    /// <summary>
    /// The marker also stops ReferenceValues from turning that argument into its value. Convert
    /// strips every marker before the line is finished.
    /// </summary>
    private const string Passed = "\u0001"; // after an argument passed on as it is (a RefObject already)

    private static readonly HashSet<string> statementWords = ["return", "delete", "throw", "else", "case", "goto", "new", "if", "while", "for", "switch", "do", "using", "typedef", "namespace", "class", "struct", "enum", "union", "template", "friend", "operator", "sizeof"];

    // before the main pass: the classes (their copy constructors, assignment operators and destructors) and the parameters of the functions
    internal static void Scan(List<string> lines)
    {
        functions.Clear();
        destructorClasses.Clear();
        variables.Clear();
        parameterNames.Clear();
        methodStart = methodEnd = -1;
        CodeModel.Current.Clear();
        LambdaStatements.Reset();
        ClassDefinition current = null;
        int depth = 0, classDepth = 0;
        foreach (string line in lines)
        {
            string text = line.Trim();
            int depthBefore = depth;
            foreach (char c in text) depth += c == '{' ? 1 : c == '}' ? -1 : 0;
            string keyword = text.StartsWith("class ") ? "class " : text.StartsWith("struct ") ? "struct " : null;
            // A header ending in ';' ('class Node;') opens no class. classDepth is the depth
            // outside the class, so the class ends on the first line with '}' that brings depth
            // back to it.
            if (keyword != null && !text.EndsWith(';'))
            {
                current = new ClassDefinition(IdentifierParser.ReadIdentifier(text, keyword.Length));
                CodeModel.Current.AddClass(current);
                classDepth = depthBefore;
                continue;
            }
            if (current != null && depth <= classDepth && text.Contains('}'))
                current = null;
            // Only lines directly in the class body count, not lines inside its methods.
            if (current != null && depthBefore == classDepth + 1 && text.StartsWith("static "))
                AddStaticMember(current, text);
            int open = text.IndexOf('(');
            // Lines are skipped when they have no '(' or start with one. They are also skipped
            // when '=' comes before the '(' (an initialization with a call), unless they define an
            // operator such as 'operator='.
            if (open <= 0 || text.Substring(0, open).Contains('=') && !text.Contains("operator")) continue;
            string name = IdentifierParser.GetIdentifierBefore(text, open - 1);
            string before = text.Substring(0, open).TrimEnd();
            // What stands before the name: the return type, or '~' for a destructor.
            before = before.Substring(0, before.Length - name.Length).TrimEnd();
            List<(Kind Kind, string Type, string Name)> parameters = Parameters(text, open);
            // Parameters strips const and '&', so 'Node(const Node& other)' counts as a copy
            // constructor. An rvalue reference has an empty type, so a move constructor does not.
            // A function is kept only when something before its name does not start with a
            // statement word and it takes a non-const value reference or value pointer. The key is
            // the name alone, so of several overloads the last one scanned wins.
            if (current != null && name == current.Name && before.EndsWith('~'))
                destructorClasses.Add(name);
            else if (current != null && name == current.Name && parameters.Count == 1 && parameters[0].Type == name)
                current.DefinesCopyConstructor = true;
            else if (current != null && StringHelper.RemoveWhitespace(text).Contains("operator=(" ))
                current.DefinesAssignmentOperator = true;
            else if (before.Length > 0 && !statementWords.Contains(IdentifierParser.ReadIdentifier(before, 0)) && parameters.Exists(p => p.Kind is Kind.Reference or Kind.ValuePointer))
                functions[name] = parameters.Select(p => p.Kind).ToArray();
        }
    }

    // 'static int count;', 'static int Next() {': a static member of the class, reached through the class rather than an object
    private static void AddStaticMember(ClassDefinition definition, string text)
    {
        // A '(' before any of '=', ';', '[', '{' makes a method. Otherwise the name ends at the
        // first of them: 'static int a[3];' gives 'a'.
        int open = text.IndexOf('('), end = text.IndexOfAny(['=', ';', '[', '{']);
        if (open > -1 && (end == -1 || open < end))
            definition.Methods.Add(new MethodDefinition(IdentifierParser.GetIdentifierBefore(text, open - 1), Parameters(text, open).Count, true));
        else if (end > 0)
            definition.Fields.Add(new FieldDefinition(IdentifierParser.GetIdentifierBefore(text, end - 1), true));
    }

    // the parameters of a function header: pointers and non-const references to values, objects and pointers to objects
    private static List<(Kind Kind, string Type, string Name)> Parameters(string header, int open)
    {
        var parameters = new List<(Kind, string, string)>();
        int close = TextUtils.FindClosing(header, open);
        if (close == -1) return parameters;
        foreach (MethodParameter parameter in MethodParameter.Parse(header.Substring(open + 1, close - open - 1)))
        {
            string type = parameter.TypeName;
            // A parameter with no type, or with an rvalue reference, still gets an entry so that
            // positions keep matching the argument list.
            if (type.Length == 0 || type.EndsWith("&&"))
            {
                parameters.Add((Kind.None, "", parameter.Name));
                continue;
            }
            bool isConst = type.StartsWith("const ") || type.Contains(" const");
            // Example: 'const struct Node *' gives the base type 'Node'.
            string baseType = string.Join(" ", type.TrimEnd('*', '&', ' ').Split(' ').Where(word => word is not ("const" or "struct" or "class")));
            parameters.Add((KindOf(type, baseType, isConst, parameter.IsArray), baseType, parameter.Name));
        }
        return parameters;
    }

    /// <summary>
    /// A single pointer to a basic value is a ValuePointer, except a char pointer or an array
    /// parameter. A pointer to a known class is an ObjectPointer. A non-const reference to a value
    /// is a Reference. Any reference to a class, and a class taken by value, is an Object. During
    /// Scan only classes on earlier lines are known.
    /// </summary>
    private static Kind KindOf(string type, string baseType, bool isConst, bool isArray)
    {
        bool isValue = BasicTypeRules.GetBasicType(baseType) != BasicValueType.None, isClass = CodeModel.Current.FindClass(baseType) != null;
        if (type.EndsWith('*') && !type.EndsWith("**"))
            return isArray ? Kind.None : isValue ? (BasicTypeRules.GetBasicType(baseType) == BasicValueType.Char ? Kind.None : Kind.ValuePointer) : isClass ? Kind.ObjectPointer : Kind.None;
        if (type.EndsWith('&'))
            return isValue && !isConst ? Kind.Reference : isClass ? Kind.Object : Kind.None;
        return isClass && !isArray ? Kind.Object : Kind.None;
    }

    // a method header: its parameters are the first variables of its body; a pointer parameter that the body indexes points to an array
    internal static void BeginMethod(string header, List<string> lines, int lineIndex)
    {
        variables.Clear();
        parameterNames.Clear();
        methodStart = methodEnd = lineIndex;
        // The header line itself never ends the search. The method ends on the first later line
        // with '}' where brace depth is back to 0 or below.
        for (int depth = 0, i = lineIndex; i < lines.Count; i++)
        {
            foreach (char c in lines[i]) depth += c == '{' ? 1 : c == '}' ? -1 : 0;
            methodEnd = i;
            if (depth <= 0 && i > lineIndex && lines[i].Contains('}')) break;
        }
        string body = string.Join("\n", lines.Skip(lineIndex + 1).Take(methodEnd - lineIndex));
        // This is the first line with '{' from the header on, and IsArray searches from there.
        int bodyOpen = lines.FindIndex(lineIndex, line => line.Contains('{'));
        foreach (var (kind, type, name) in Parameters(header, header.IndexOf('(')))
        {
            parameterNames.Add(name);
            if (kind != Kind.None)
                variables[name] = new Variable(kind == Kind.ValuePointer && IsArray(name, lines, bodyOpen, type, "", TextUtil.IndexOfCode(body, name + "[", 0, true) > -1) ? Kind.ArrayPointer : kind, type);
        }
    }

    // a statement of the main pass
    internal static void Convert(ref string line, List<string> lines, int lineIndex)
    {
        // Past the method's last line, its variables no longer apply.
        if (methodEnd > -1 && lineIndex > methodEnd)
        {
            variables.Clear();
            parameterNames.Clear();
            methodStart = methodEnd = -1;
        }
        string indent = StringHelper.LeadingWhitespace(line);
        string text = line.Trim();
        if (text.Length == 0 || text.StartsWith("//") || text.StartsWith('#'))
            return;
        // A delete replaces the whole line, so nothing else runs on it.
        if (TryDelete(ref line, indent, text))
            return;
        string declared = Declare(ref line, text, lines, lineIndex);
        Assign(ref line, text);
        var before = new List<string>();
        var after = new List<string>();
        // This runs before the variable rewrites, so the arguments it marks with Passed stay
        // RefObjects instead of being turned into values.
        PassReferences(ref line, indent, before, after);
        foreach (var (name, variable) in variables)
        {
            // Declare has already rewritten the declaring line. Rewriting the name there again
            // would treat the declaration as a use.
            if (name == declared)
                continue;
            if (variable.Kind == Kind.ValuePointer)
            {
                // The pad gives a name at the start of the line a character before it; it is
                // removed again afterwards.
                string phrase = " " + line;
                CSharpToPythonReferenceParameters.RemovePreviousReferenceParamAsterisksExceptMemberAccess(ref phrase, name);
                line = phrase.Substring(1);
            }
            else if (variable.Kind == Kind.Reference)
                line = ReferenceValues(line, name);
            else if (variable.Kind is Kind.Object or Kind.ObjectPointer)
            {
                for (int start = -1; (start = TextUtil.IndexOfWord(line, name, start + 1, true)) > -1;)
                {
                    // A name after '.' is a member of something else.
                    if (start == 0 || line[start - 1] != '.')
                        PointerConversion.ConvertStaticMemberAccess(new Identifier(name, variable.Type), ref line, name, start, start + name.Length);
                }
            }
            else if (variable.Kind == Kind.ArrayPointer)
            {
                for (int start = -1; (start = TextUtil.IndexOfWord(line, name, start + 1, true)) > -1;)
                {
                    int end = start + name.Length;
                    PointerConversion.ConvertArrayPointerDereference(ref line, name, ref start, ref end);
                }
            }
        }
        // The temporaries go before the statement and the copies back go after it, all in one
        // string joined with "\r\n".
        line = string.Join("\r\n", before.Append(line.Replace(Passed, "")).Concat(after));
    }

    // 'delete p;': an object whose class has a destructor is closed; the variable no longer points to anything
    private static bool TryDelete(ref string line, string indent, string text)
    {
        // 'delete[]' is not handled here.
        if (!StringHelper.StartsWithWord(text, 0, "delete", false, true) || text.StartsWith("delete["))
            return false;
        // 'delete (p);' gives 'p'. An indexed target such as 'delete a[i];' is not handled.
        string name = text.Substring("delete".Length).Trim().TrimEnd(';').Trim().Trim('(', ')').Trim();
        if (name.Length == 0 || name.Contains('['))
            return false;
        line = variables.TryGetValue(name, out Variable variable) && variable.Kind == Kind.ObjectPointer && destructorClasses.Contains(variable.Type)
            ? indent + name + ".close();" : indent + name + " = None;";
        return true;
    }

    // a pointer used as an array (ArrayConversion.IsArrayVariable); one that is also moved by pointer arithmetic, which that
    // counts as no array, is one still when it is indexed or allocated as an array, as a Python list is all it can be
    private static bool IsArray(string name, List<string> lines, int lineIndex, string type, string declaration, bool indexedOrAllocated) =>
        ArrayConversion.IsArrayVariable(name, lines, lineIndex, type, declaration, false, out _) || indexedOrAllocated;

    // a declaration of a pointer, reference or object variable: what it points to, and the allocation or copy it is made with
    private static string Declare(ref string line, string text, List<string> lines, int lineIndex)
    {
        string name = DeclaredName(text, out string left, out string type, out int end);
        if (name.Length == 0)
            return "";
        string baseType = type.TrimEnd('*', '&', ' ').Replace("const", "").Trim();
        if (type.Contains('<'))
            CSharpToPythonReferenceParameters.RemoveTypeArgumentPointers(ref line); // 'std::vector<Node*>' holds Nodes
        // text[end] is the first of '=', '(', '{', ';', and only '=' gives a value.
        string value = text[end] == '=' ? text.Substring(end + 1).Trim().TrimEnd(';').Trim() : "";
        Kind kind = KindOf(type, baseType, left.Contains("const "), false);
        if (kind == Kind.ValuePointer)
        {
            int nameIndex = TextUtil.IndexOfWord(line, name, 0, true);
            // ConvertAllocation runs first and may rewrite the line. When it returns true, IsArray
            // is not asked. A pointer initialized from an array pointer becomes one as well.
            if (PointerConversion.ConvertAllocation(ref line, name, baseType, nameIndex) || IsArray(name, lines, lineIndex, baseType, text, value.StartsWith("new ") && value.Contains('[')))
                kind = Kind.ArrayPointer;
            else if (variables.TryGetValue(value, out Variable source) && source.Kind == Kind.ArrayPointer)
                kind = Kind.ArrayPointer;
            else
                PointTo(ref line, line.IndexOf('=', nameIndex) + 1, value);
        }
        else if (kind == Kind.Reference && text[end] != '=')
            kind = Kind.None;
        else if (kind == Kind.Reference)
        {
            // A value reference without '=' is not tracked. An initialized one gets this note and
            // stays a plain variable.
            ConversionNotes.Add(Copyright_LorriVik.Enums.ProgressStatus.NoEquivalentToReferencesToValueTypes);
            kind = Kind.None;
        }
        else if (kind == Kind.Object && value.Length > 0)
        {
            string source = value.TrimStart('*', ' ');
            // Only a copy from a known object or object pointer of the same class ('Node b = *p;')
            // becomes a copy construction.
            if (variables.TryGetValue(source, out Variable sourceVariable) && sourceVariable.Kind is Kind.Object or Kind.ObjectPointer && sourceVariable.Type == baseType)
            {
                int start = 0, stop = 0;
                PointerConversion.ConvertCopyConstruction(ref line, source, new Identifier(name, baseType), ref start, ref stop);
            }
        }
        if (kind == Kind.None)
            return "";
        variables[name] = new Variable(kind, baseType);
        CodeModel.Current.AddVariable(name, baseType);
        return name;
    }

    // 'const int* p = ...': the name a statement declares, what stands before the name and the type; "" for other statements
    internal static string DeclaredName(string text, out string left, out string type, out int end)
    {
        type = left = "";
        // Example: 'const int* p = x;' gives left 'const int* p', name 'p' and type 'int*'.
        end = text.IndexOfAny(['=', '(', '{', ';']);
        // 'a == b' is a comparison, and end 0 means nothing stands before the delimiter.
        if (end <= 0 || text[end] == '=' && end + 1 < text.Length && text[end + 1] == '=')
            return "";
        left = text.Substring(0, end).TrimEnd();
        string name = IdentifierParser.GetIdentifierBefore(left, left.Length - 1);
        type = left.Substring(0, left.Length - name.Length).Trim();
        string[] modifiers = { "static ", "const ", "constexpr ", "register " };
        for (int m = 0; m < modifiers.Length; m++)
            if (type.StartsWith(modifiers[m])) { type = type.Substring(modifiers[m].Length).TrimStart(); m = -1; }
        string baseType = type.TrimEnd('*', '&', ' ').Replace("const", "").Trim();
        // Rejected: 'x = 5;' (no type), a type not starting with a letter or '_', a statement word
        // ('return x;'), and the member targets 'a.b' and 'p->b'.
        return name.Length == 0 || baseType.Length == 0 || !(char.IsLetter(baseType[0]) || baseType[0] == '_') || statementWords.Contains(IdentifierParser.ReadIdentifier(baseType, 0)) || left.Contains('.') || left.Contains("->") ? "" : name;
    }

    // the class of an object or object pointer that is a parameter or local of the method being converted ("" for other names)
    internal static string ObjectType(string name) => variables.TryGetValue(name, out Variable variable) && variable.Kind is Kind.Object or Kind.ObjectPointer ? variable.Type : "";

    // a parameter or local of the method being converted that a nested function may rebind (not a RefObject, which it changes through its value)
    internal static bool IsLocalOfMethod(string name, List<string> lines, int before)
    {
        if (methodStart == -1 || variables.TryGetValue(name, out Variable variable) && variable.Kind is Kind.Reference or Kind.ValuePointer)
            return false;
        // Only lines after the header and before 'before' are searched. When there are none, only
        // parameters count.
        return parameterNames.Contains(name) || lines.Skip(methodStart + 1).Take(before - methodStart - 1).Any(line => DeclaredName(line.Trim(), out _, out _, out _) == name);
    }

    // the variables a statement passes to reference parameters (or by address to pointer parameters): they get their value back
    internal static IEnumerable<string> ReferenceArguments(string text)
    {
        foreach (var (function, kinds) in functions)
        {
            for (int at = -1; (at = TextUtil.IndexOfWord(text, function, at + 1, true)) > -1;)
            {
                // '(' must follow the name directly, so 'f (x)' yields no arguments.
                int open = at + function.Length, close = open < text.Length && text[open] == '(' ? TextUtils.FindClosing(text, open) : -1;
                List<string> arguments = close == -1 ? [] : TextUtils.SplitOutsideBrackets(text.Substring(open + 1, close - open - 1), ',', true);
                for (int index = 0; index < arguments.Count && index < kinds.Length; index++)
                {
                    // A pointer parameter counts only for '&x', and a reference parameter counts
                    // for any argument. Only plain identifiers are returned.
                    string argument = kinds[index] == Kind.ValuePointer && arguments[index].StartsWith('&') ? arguments[index].Substring(1).Trim() : kinds[index] == Kind.Reference ? arguments[index] : "";
                    if (Identifiers.IsIdentifier(argument))
                        yield return argument;
                }
            }
        }
    }

    // a pointer to a value is a RefObject: 'new int(5)' makes one, '&x' makes one that holds x's value (not x itself)
    private static void PointTo(ref string line, int valueIndex, string value)
    {
        // '&r' of a reference stays as written, and ReferenceValues later drops the '&'.
        if (value.StartsWith('&') && variables.TryGetValue(value.Substring(1).Trim(), out Variable variable) && variable.Kind == Kind.Reference)
            return; // the address of a reference is its RefObject
        // The RefObject holds a copy of x's value, so later changes through the pointer do not
        // reach x; hence the note.
        if (value.StartsWith('&') && Identifiers.IsIdentifier(value.Substring(1).Trim()))
        {
            ConversionNotes.Add(Copyright_LorriVik.Enums.ProgressStatus.NoEquivalentToPointersToValueTypes);
            value = value.Substring(1).Trim();
        }
        else if (value.StartsWith("new "))
            value += value.EndsWith(')') ? "" : "()";
        else
            return;
        // Everything after '=' is replaced: 'int* p = &x;' becomes 'int* p = RefObject(x);'. 'new
        // int' first gains '()'. Any other value, such as another pointer, is left as written.
        line = line.Substring(0, valueIndex) + " " + HelperClasses.RefObjectClassName + "(" + value + ");";
        HelperClassRegistry.MarkUsed(HelperClassKind.RefObject);
    }

    // 'b = a;' for an object variable b is a copy of the object a; 'p = new int(1);' for a pointer to a value makes a RefObject
    private static void Assign(ref string line, string text)
    {
        int equals = text.IndexOf('=');
        // Nothing happens for no '=', a trailing '=', '==', or an '=' that IsPrecededByOperator
        // reports.
        if (equals == -1 || equals + 1 >= text.Length || text[equals + 1] == '=' || Common.IsPrecededByOperator(text, equals))
            return;
        string target = text.Substring(0, equals).Trim();
        string source = text.Substring(equals + 1).Trim().TrimEnd(';').Trim();
        // The target must be exactly a known name, so '*p = 3;' is not handled here.
        if (!variables.TryGetValue(target, out Variable variable))
            return;
        if (variable.Kind == Kind.Object && variables.ContainsKey(source.TrimStart('*', ' ')))
            PointerConversion.ConvertObjectAssignment(ref line, target, VariableKind.ClassicUserDefinedType, false, variable.Type, "", false);
        else if (variable.Kind == Kind.ValuePointer)
            PointTo(ref line, line.IndexOf('=') + 1, source);
    }

    // the arguments of a call to a function that takes references to values: a RefObject variable is passed on, another variable is
    // passed in a RefObject whose value is copied back after the statement ('&x' for a pointer parameter the same way)
    private static void PassReferences(ref string line, string indent, List<string> before, List<string> after)
    {
        string keyword = IdentifierParser.ReadIdentifier(line.TrimStart(), 0);
        // False for lines starting with another statement word (if, while, for...). Their
        // arguments are wrapped in place and nothing is copied back.
        bool statement = !statementWords.Contains(keyword) || keyword == "return" || keyword == "delete";
        foreach (var (function, kinds) in functions)
        {
            for (int at = -1; (at = TextUtil.IndexOfWord(line, function, at + 1, true)) > -1;)
            {
                int open = at + function.Length;
                if (open >= line.Length || line[open] != '(')
                    continue;
                int close = TextUtils.FindClosing(line, open);
                if (close == -1)
                    continue;
                string call = line.Substring(at, close + 1 - at);
                var positions = new Dictionary<string, List<int>>();
                CSharpToPythonReferenceParameters.RefParamConversionOtherThanDereference(ref call, positions);
                List<string> arguments = TextUtils.SplitOutsideBrackets(call.Substring(function.Length + 1, call.Length - function.Length - 2), ',', true);
                for (int index = 0; index < arguments.Count && index < kinds.Length; index++)
                {
                    // positions is read as the indexes of this function's arguments that were
                    // written as '&x'.
                    bool addressOf = positions.TryGetValue(function, out List<int> indexes) && indexes.Contains(index);
                    if (!(kinds[index] == Kind.Reference || kinds[index] == Kind.ValuePointer && addressOf))
                        continue;
                    string argument = arguments[index];
                    string name = argument.TrimStart('*', ' ');
                    // A reference variable, or a value pointer passed without '&', is already a
                    // RefObject. An argument that is an expression is wrapped in place with
                    // nothing to copy back.
                    if (variables.TryGetValue(name, out Variable variable) && (variable.Kind == Kind.Reference || variable.Kind == Kind.ValuePointer && !addressOf))
                        arguments[index] = name + Passed;
                    else if (Identifiers.IsIdentifier(argument) && statement)
                    {
                        // Example: 'f(x);' becomes 'temp_ref_x = RefObject(x);', then
                        // 'f(temp_ref_x);', then x is set from temp_ref_x's value field.
                        string temp = "temp_ref_" + argument;
                        before.Add(indent + temp + " = " + HelperClasses.RefObjectClassName + "(" + argument + ");");
                        // After a return the copy back would never run.
                        if (keyword != "return")
                            after.Add(indent + argument + " = " + temp + "." + HelperClasses.RefArgValueFieldName + ";");
                        arguments[index] = temp + Passed;
                    }
                    else
                        arguments[index] = HelperClasses.RefObjectClassName + "(" + argument + ")";
                    HelperClassRegistry.MarkUsed(HelperClassKind.RefObject);
                }
                string converted = function + "(" + string.Join(", ", arguments) + ")";
                // The line changes length, and the search resumes just after the call's start.
                line = line.Substring(0, at) + converted + line.Substring(close + 1);
            }
        }
    }

    // the uses of a reference parameter are the uses of its RefObject's value
    private static string ReferenceValues(string line, string name)
    {
        for (int at = -1; (at = TextUtil.IndexOfWord(line, name, at + 1, true)) > -1;)
        {
            int end = at + name.Length;
            // Skipped: an argument marked as passed on, and a member after '.', '->' or '::'.
            if (end < line.Length && line[end] == Passed[0] || at > 0 && (line[at - 1] == '.' || line[at - 1] == '>' || line[at - 1] == ':'))
                continue;
            // '&&' is a logical and, not an address.
            if (at > 1 && line[at - 1] == '&' && line[at - 2] != '&')
                line = line.Remove(at - 1, 1); // the address of a reference is its RefObject
            else
                line = line.AddDelineationArgsBody(at);
        }
        return line;
    }
}
