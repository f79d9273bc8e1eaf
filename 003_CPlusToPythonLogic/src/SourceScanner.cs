/*
 * Prepares the C++ source lines before conversion by rewriting the shared List<string> in place,
 * with "ignore" marking a line to leave out. ScanDeclarations drops bare forward declarations.
 * MoveStaticLocals tracks class nesting by brace depth and hands each method defined in a class
 * body to StaticLocalVariableMover, then qualifies the moved names in that body. ScanTypes walks
 * the same brace depth to put every type name in TypeCache, to register classes, members and
 * function-pointer types with UserMemberRegistry, and to move instance fields into
 * ClassDeclaration. TypeCache and MemberCache are static collections whose contents persist until
 * their Clear methods run.
 */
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
                // Only a bare name may sit between the keyword and the ';'. For "class Foo;" the
                // identifier is 3 long and 10 - 6 - 1 = 3, so the line is dropped. "struct S s;"
                // reads "S" (1) against 11 - 7 - 1 = 3, so that variable declaration is kept.
                if (text.StartsWith(keyword) && text.EndsWith(';') && IdentifierParser.ReadIdentifier(text, keyword.Length).Length == text.Length - keyword.Length - 1)
                    lines[i] = "ignore";
            }
        }
    }

    // static locals of a class's methods become static fields just before the method, named method_variable
    internal static void MoveStaticLocals(List<string> lines)
    {
        // Each entry is an enclosing class: its name, the brace depth before its opening brace,
        // and the access of the section being read.
        Stack<(string Type, int Depth, string Access)> classes = new Stack<(string, int, string)>();
        // Counts only the braces of earlier lines, because this line's braces are added at the end
        // of the iteration.
        int depth = 0;
        for (int i = 0; i < lines.Count; i++)
        {
            string text = lines[i].Trim(), code = Code(text);
            // A line ending in ';' opens no type: forward declarations and typedef or using
            // aliases give a name but no body.
            string name = code.EndsWith(';') ? "" : TypeNameDeclared(code);
            // Enums are not pushed, so their enumerators are never taken for method headers.
            if (name.Length > 0 && !text.StartsWith("enum"))
                classes.Push((name, depth, text.StartsWith("struct") ? "public" : "private"));
            else if (classes.Count > 0 && depth == classes.Peek().Depth + 1 && Common.IsAccessSpecifier(text, out string specifier))
                classes.Push((classes.Pop() with { Access = specifier }));
            else if (classes.Count > 0 && depth == classes.Peek().Depth + 1 && text.IndexOf('(') > 0 && (text.EndsWith('{') || i + 1 < lines.Count && lines[i + 1].Trim().StartsWith('{')))
            {
                string method = IdentifierParser.GetIdentifierBefore(text, text.IndexOf('(') - 1);
                List<string> moved = new List<string>();
                if (method.Length > 0 && StaticLocalVariableMover.Convert(lines, i, true, moved, method, classes.Peek().Access))
                {
                    // The header is searched for forward from i because the mover may have put the
                    // new static fields above it, which moves the header further down the list.
                    int header = i;
                    while (header < lines.Count && lines[header].Trim() != text)
                        header++;
                    // The loop keeps going on the header, while braces are open, and while the
                    // previous line had no '{'. That last case covers a brace that sits on the
                    // line after the header.
                    for (int bodyDepth = 0, j = header; j < lines.Count && (j == header || bodyDepth > 0 || !lines[j - 1].Contains('{')); j++)
                    {
                        string line = lines[j];
                        StaticLocalVariableMover.QualifyMovedVariables(ref line, method, moved);
                        lines[j] = line;
                        // Split counts a brace as one more part than the braces it holds: "a{b{"
                        // splits into 3 parts, which means 2 opening braces.
                        bodyDepth += line.Split('{').Length - line.Split('}').Length;
                        if (bodyDepth == 0 && line.Contains('}'))
                            break;
                    }
                    // Resuming at the header lets the depth count below, and the next iterations,
                    // cover the header and its body lines.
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

    // the names of the classes, structs, enums and type aliases; the classes with their members go to UserMemberRegistry
    // and ClassDeclaration (the lines of instance fields become 'ignore': they are written in __init__)
    internal static void ScanTypes(List<string> lines)
    {
        PostProcessor.ResetClassLevel();
        CPlusToPythonLogic.TypeScopeTracker tracker = CPlusToPythonLogic.TypeScopeTracker.CurrentInstance;
        tracker.Initialize(false);
        ClassDeclaration currentClass = null;
        string access = "public";
        // typeDepth is the depth before the current type's '{', or -1 outside every type, so
        // members are the lines at typeDepth + 1.
        int depth = 0, typeDepth = -1;
        // Holds the state of each enclosing type while a nested type is read. It is restored when
        // the nested type's closing brace is met.
        Stack<(ClassDeclaration Class, int Depth, string Access)> outerTypes = new Stack<(ClassDeclaration, int, string)>();
        List<string> typeParameters = null; // those of the template header just read
        int header = -1;
        Templates.FunctionNames.Clear();
        for (int i = 0; i < lines.Count; i++)
        {
            string text = lines[i].Trim(), code = Code(text);
            string name = TypeNameDeclared(code);
            // templateParameters keeps the template header of the previous meaningful line. Blank
            // lines, "ignore" lines and comments do not reset typeParameters, so the header still
            // applies after them.
            List<string> templateParameters = typeParameters;
            if (text.Length > 0 && text != "ignore" && !text.StartsWith("//"))
                typeParameters = ConversionProgress.Unnoted(() => Templates.GetTypeParameters(text));
            // A template header followed by a line with '(' and no type name is a function
            // template, so its name goes to Templates.FunctionNames. That set is cleared at the
            // start of every scan.
            if (templateParameters != null && name.Length == 0 && text.IndexOf('(') > 0)
                Templates.FunctionNames.Add(Common.GetMethodName(text));
            if (templateParameters != null && IsClassTemplateMember(ref text))
            {
                lines[i] = StringHelper.LeadingWhitespace(lines[i]) + text;
                // header was set by the template header's own iteration. The member now takes its
                // class's type parameters, so its own template line is dropped.
                lines[header] = "ignore";
            }
            if (typeParameters != null)
                header = i;
            // This check comes before the name because TypeNameDeclared also returns a name for
            // 'using Name = void (Class::*)(int);'.
            if (IsFunctionPointerType(text, out string pointerType, out string declaration))
                RegisterFunctionPointerType(pointerType, declaration);
            else if (name.Length > 0)
            {
                // Every declared type name goes into TypeCache, including forward declarations and
                // aliases. IsClassTemplateMember relies on this for later lines.
                TypeCache.AddType(name);
                if (!code.EndsWith(';'))
                {
                    // after a nested type its class's members follow
                    if (typeDepth > -1)
                        outerTypes.Push((currentClass, typeDepth, access));
                    typeDepth = depth;
                    // An enum sets typeDepth but no ClassDeclaration, so its lines are never
                    // registered as members and no tracker scope is pushed for it.
                    currentClass = DefinitionChecks.IsEnumDefinition(text) ? null : RegisterClass(text, name, templateParameters);
                    access = WithoutTemplateHeader(text).StartsWith("class ") ? "private" : "public";
                }
            }
            else if (currentClass != null && depth == typeDepth + 1)
            {
                if (Common.IsAccessSpecifier(text, out string specifier))
                    access = specifier;
                else
                {
                    // The section's access is left in CurrentScope while the member is registered.
                    // It is set back to "public" after the scan.
                    CurrentScope.Instance.Access = access;
                    RegisterMember(lines, i, currentClass, access);
                }
            }
            foreach (char c in text)
            {
                if (c == '{')
                    depth++;
                else if (c == '}' && --depth == typeDepth)
                {
                    if (currentClass != null)
                        tracker.PopType();
                    (currentClass, typeDepth, access) = outerTypes.Count > 0 ? outerTypes.Pop() : (null, -1, "public");
                }
            }
        }
        CurrentScope.Instance.Access = "public";
    }

    // a line without the comment that may follow its code ('using Name = std::string; // a name')
    private static string Code(string text)
    {
        CommentHelper.RemoveOriginalCommentFromLine(ref text, out _);
        return text;
    }

    // 'void Stack<T>::push(T x)' after its template header: a member of a class template defined outside it, which names the
    // class as its prototype does ('void Stack::push(T x)'), so that it is moved into the class, whose type parameters it has
    private static bool IsClassTemplateMember(ref string text)
    {
        // Example: for "void Stack<T>::push(T x)", close is 12 and its matching '<' is 10.
        int close = text.IndexOf(">::");
        int open = close > 0 ? BracketMatching.OpeningAngleBracketIndex(text, close) : -1;
        // The name before '<' must already be a known type, and '<' must not be the line's first
        // character.
        if (open < 1 || !TypeCache.IsType(IdentifierParser.GetIdentifierBefore(text, open - 1)))
            return false;
        // This removes close - open + 1 = 3 characters, "<T>", leaving "void Stack::push(T x)".
        text = text.Remove(open, close - open + 1);
        return true;
    }

    // "class Derived : public Base" becomes a known user type of the registry with its ClassDeclaration
    private static ClassDeclaration RegisterClass(string text, string name, List<string> typeParameters)
    {
        bool isStruct = text.StartsWith("struct "), isUnion = text.StartsWith("union ");
        // A top-level ':' starts the base list. If the text from it starts with "::", the ':'
        // belongs to a qualified name instead.
        int colon = TextUtil.IndexOfCode(text, ":", 0, true);
        List<string> bases = new List<string>();
        if (colon > -1 && !text.Substring(colon).StartsWith("::"))
            foreach (string baseClass in TextUtil.SplitTopLevel(text.Substring(colon + 1).TrimEnd('{').Trim(), ',', true))
                bases.Add(string.Join(" ", baseClass.Trim().Split(' ').Where(w => w is not ("public" or "protected" or "private" or "virtual"))));
        CPlusToPythonLogic.TypeScopeTracker.CurrentInstance.PushTypeScope(name, typeParameters, isStruct ? TypeScopeKind.Struct : isUnion ? TypeScopeKind.Union : TypeScopeKind.Class,
            bases.ConvertAll(baseClass => new TypeNameText(baseClass)), false, false);
        // The full name is read after PushTypeScope.
        string fullName = CurrentScope.Instance.ClassFullName;
        // Base names are written with '.' in place of "::" for the registry. In the
        // ClassDeclaration below, every base is recorded as "public".
        UserMemberRegistry.Instance.AddType(name, fullName, 0, TypeKind.ClassicUserDefinedType, bases.ConvertAll(baseClass => new BaseTypeReference(baseClass.Replace("::", "."))));
        var declaration = new ClassDeclaration(name, fullName, isStruct ? DeclarationKind.Struct : isUnion ? DeclarationKind.Union : DeclarationKind.Class, TypeCategory.Object,
            bases.ConvertAll(baseClass => new BaseClassInfo(baseClass, "public", new List<string>())), typeParameters ?? new List<string>());
        UserMemberRegistry.Instance.AddDeclaration(declaration);
        return declaration;
    }

    // 'typedef void (Class::*Name)(int);' or 'using Name = void (Class::*)(int);': the type's name, and its declaration as
    // a typedef writes it ('void (Class::*Name)(int)')
    internal static bool IsFunctionPointerType(string text, out string name, out string declaration)
    {
        name = declaration = "";
        if (text.StartsWith("typedef "))
            declaration = text.Substring("typedef ".Length).Trim().TrimEnd(';');
        else if (text.StartsWith("using ") && text.Contains('='))
        {
            // In the using form, the name comes from before '='. It is written into the pointer's
            // "(Class::*)" right after the '*', so both forms read like a typedef.
            name = IdentifierParser.ReadIdentifier(text, "using ".Length);
            declaration = text.Substring(text.IndexOf('=') + 1).Trim().TrimEnd(';');
            int star = declaration.IndexOf("*)");
            // Without a "*)", or without a name, the declaration is emptied and the method returns
            // false.
            declaration = star > -1 && name.Length > 0 ? declaration.Insert(star + 1, name) : "";
        }
        if (declaration.Length == 0 || !Common.IsFunctionPointerDeclaration(declaration))
            return false;
        int close = StatementConverter.MatchingParen(declaration, declaration.IndexOf('('));
        if (name.Length == 0 && close > 0)
            name = IdentifierParser.GetIdentifierBefore(declaration, close - 1);
        return name.Length > 0;
    }

    // a function pointer type becomes a class of its own (with an 'invoke' method of the pointer's parameters)
    private static void RegisterFunctionPointerType(string name, string declaration)
    {
        string owner = CurrentScope.Instance.ClassFullName;
        // A pointer type declared inside a class is named after it, as in "Outer.Name".
        var pointerType = new ClassDeclaration(name, owner.Length > 0 ? owner + "." + name : name, DeclarationKind.Class, TypeCategory.FunctionPointerType,
            new List<BaseClassInfo>(), new List<string>());
        // The flag tells whether the pointer returns a value: for "void (Class::*Name)(int)" the
        // text before '(' is "void", so it is false.
        pointerType.SetFunctionPointerSignature(declaration, declaration.Substring(0, declaration.IndexOf('(')).Trim() != "void");
        UserMemberRegistry.Instance.AddDeclaration(pointerType);
        TypeCache.AddType(name);
    }

    /// <summary>
    /// Class-body lines that start with these words are never registered as members.
    /// </summary>
    private static readonly string[] notMembers = { "using ", "typedef ", "friend ", "static_assert", "template" };

    // a method, constructor, operator or field of the class
    private static void RegisterMember(List<string> lines, int index, ClassDeclaration owner, string access)
    {
        string text = lines[index].Trim();
        CommentHelper.RemoveOriginalCommentFromLine(ref text, out string comment);
        text = text.Trim();
        // Braces, preprocessor lines, empty lines and the words in notMembers give no member.
        if (text.Length == 0 || text == "{" || text.StartsWith('}') || text.StartsWith('#') || Array.Exists(notMembers, word => text.StartsWith(word)))
            return;
        UserMemberRegistry registry = UserMemberRegistry.Instance;
        UserTypeInfo typeInfo = registry.FindTypeByFullName(owner.FullName, 0);
        int open = text.IndexOf('(');
        int equals = TextUtil.IndexOfCode(text, "=", 0, true);
        // A line is a method when its '(' comes before any top-level '=', so "int x = f(1);" is a
        // field. Function-pointer fields are excluded too.
        if (open > 0 && (equals == -1 || open < equals) && !Common.IsFunctionPointerDeclaration(text))
        {
            int close = StatementConverter.MatchingParen(text, open);
            string head = text.Substring(0, open).TrimEnd(), after = close > -1 ? text.Substring(close + 1).Trim() : "";
            List<MethodParameter> parameters = MethodParameter.Parse(close > -1 ? text.Substring(open + 1, close - open - 1) : "");
            bool hasBody = after.EndsWith('{') || index + 1 < lines.Count && lines[index + 1].Trim() == "{";
            // Despite its name, deleted is also true for "= default;".
            bool deleted = after.Replace(" ", "").EndsWith("=delete;") || after.Replace(" ", "").EndsWith("=default;");
            int operatorAt = TextUtil.IndexOfWord(head, "operator", 0, true);
            if (operatorAt > -1)
            {
                owner.AddOperator(text, out _);
                // operator[]: an indexer, written as the methods get and set
                int bracket = text.IndexOf('[', operatorAt);
                // Only "operator[]", with nothing between the word and '[', is an indexer. Both
                // accessors are registered with the operator's parameters.
                if (bracket > -1 && bracket < open && text.Substring(operatorAt + "operator".Length, bracket - operatorAt - "operator".Length).Trim().Length == 0)
                {
                    typeInfo?.AddIndexer(text, bracket);
                    foreach (string accessor in new[] { LogicReservedWords.Get, LogicReservedWords.Set })
                        registry.AddMethod(accessor, owner.Name, false, false, false, index, index, parameters, false, "", access, comment, false, true, false, false,
                            TypeKind.ClassicUserDefinedType, "", hasBody, deleted);
                }
                // Every operator ends here, indexer or not.
                return;
            }
            string method = IdentifierParser.GetIdentifierBefore(head, head.Length - 1);
            // Destructors ("~Name") are not registered.
            if (method.Length == 0 || head.EndsWith("~" + method))
                return;
            if (method == owner.Name)
            {
                // A deleted or defaulted constructor is not registered.
                if (deleted)
                    return;
                owner.AddConstructor();
                registry.AddConstructor(method, access == "private", StringOps.StartsWithWord(head, "explicit"), index, index, parameters);
                typeInfo?.AddMethod(method, text, access);
                return;
            }
            bool isStatic = TextUtil.IndexOfWord(head, "static", 0, true) > -1, isVirtual = TextUtil.IndexOfWord(head, "virtual", 0, true) > -1;
            bool isPure = after.Replace(" ", "").EndsWith("=0;");
            // The return type is the head without the method's name. "const" and "override" are
            // looked for only after the parameter list.
            registry.AddMethod(method, owner.Name, isStatic, isVirtual, false, index, index, parameters, TextUtil.IndexOfWord(after, "const", 0, true) > -1,
                head.Substring(0, head.Length - method.Length).Trim(), access, comment, TextUtil.IndexOfWord(head, "inline", 0, true) > -1, false,
                TextUtil.IndexOfWord(after, "override", 0, true) > -1, false, TypeKind.ClassicUserDefinedType, "", hasBody, deleted);
            if (isVirtual || isPure)
                typeInfo?.MarkVirtualMethod(isPure);
            if (isPure)
                typeInfo?.AddAbstractMethod(text);
            else
                typeInfo?.AddMethod(method, text, access);
            return;
        }
        // A field must end with ';' on this line. Other lines, such as the first line of a
        // multi-line declaration, are skipped.
        if (!text.EndsWith(';'))
            return;
        RegisterFields(lines, index, text, comment, owner);
    }

    // 'int a, b[2] = {1, 2};': each field is registered; instance fields are kept by the ClassDeclaration as they are set
    // in __init__ ("self.a = 0", the value as a declaration of the final pass gives it), and their line is left out of the
    // class body; static fields stay in it
    private static void RegisterFields(List<string> lines, int index, string text, string comment, ClassDeclaration owner)
    {
        int end = text.IndexOfAny(new[] { '=', '[', '{', ';' });
        // 'static' is looked for only in the part before the first '=', '[', '{' or ';', so words
        // in an initializer are not counted.
        bool isStatic = TextUtil.IndexOfWord(text.Substring(0, Math.Max(0, end)), "static", 0, true) > -1;
        bool isConstant = TextUtil.IndexOfWord(text, "const", 0, true) > -1 || TextUtil.IndexOfWord(text, "constexpr", 0, true) > -1;
        if (isStatic)
        {
            foreach (string name in FieldNames(text))
                UserMemberRegistry.Instance.AddField(name, true, isConstant, owner.Name, "", false, text.Contains('['), text.Contains('*'), TypeKind.ClassicUserDefinedType, text.Contains('='), "", comment, -1, isConstant);
            return;
        }
        string converted = StringHelper.LeadingWhitespace(lines[index]) + text;
        TypeConverter.ConvertTypes(ref converted);
        DeclarationConverter.ConvertLine(ref converted);
        // When the conversion still ends with ';' or gives no " = " assignment, the line is left
        // in the class body and no field is registered.
        if (converted.TrimEnd().EndsWith(';') || !converted.Contains(" = "))
            return;
        foreach (string field in converted.Split("\r\n"))
        {
            string assignment = field.Trim();
            string name = IdentifierParser.ReadIdentifier(assignment, 0);
            string type = DeclarationConverter.DeclaredTypes.GetValueOrDefault(name, "");
            UserField member = UserMemberRegistry.Instance.AddField(name, false, isConstant, owner.Name, type, false, text.Contains('['), text.Contains('*'),
                TypeKind.ClassicUserDefinedType, true, assignment.Substring(assignment.IndexOf(" = ") + 3), comment, -1, isConstant);
            // The field is stored as "self." with its registry name and its assignment, and any
            // comment is kept after "//".
            owner.AddInstanceField("self." + member.FinalName + assignment.Substring(name.Length) + (comment.Length > 0 ? " //" + comment : ""));
        }
        lines[index] = "ignore";
    }

    // the names a field declaration declares: 'static int a = 1, b[2];' gives a and b
    private static IEnumerable<string> FieldNames(string text)
    {
        foreach (string part in TextUtil.SplitTopLevel(text.TrimEnd(';'), ',', true))
        {
            int equals = TextUtil.IndexOfCode(part, "=", 0, true);
            string declaration = equals > -1 ? part.Substring(0, equals) : part;
            int bracket = declaration.IndexOfAny(new[] { '[', '{' });
            // The initializer and any array size or brace part are cut off, leaving the
            // declarator: "b[2]" gives "b".
            declaration = (bracket > -1 ? declaration.Substring(0, bracket) : declaration).TrimEnd();
            string field = IdentifierParser.GetIdentifierBefore(declaration, declaration.Length - 1);
            // A name is taken when something precedes it in its part ("static int a"). It is also
            // taken when its part is not the whole declaration and holds only the name, as for "b"
            // after "a = 1,".
            if (field.Length > 0 && (field.Length < declaration.Length || part != text.TrimEnd(';') && declaration.Trim() == field))
                yield return field;
        }
    }

    private static string TypeNameDeclared(string text)
    {
        // A template header is removed first, so "template <typename T> class X" gives X.
        if (text.StartsWith("template") && text.Contains('>'))
            text = WithoutTemplateHeader(text);
        // "enum class " and "enum struct " are tested before "class " and "struct " so the name
        // after them is read, not "class".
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

    // 'template <typename T> class Derived : public Base<T>' gives 'class Derived : public Base<T>'
    private static string WithoutTemplateHeader(string text)
    {
        // The closing '>' is matched from the first '<', so the nested brackets of a template
        // header are skipped.
        int close = text.StartsWith("template") ? Brackets.FindClosingAngleBracket(text, text.IndexOf('<')) : -1;
        return close > -1 ? text.Substring(close + 1).Trim() : text;
    }
}

internal static class TypeCache
{
    /// <summary>
    /// The set is static, so it keeps names across scans until ClearTypes runs. Adding a name twice
    /// has no effect.
    /// </summary>
    private static readonly HashSet<string> types = new HashSet<string>();

    internal static void AddType(string name) => types.Add(name);

    internal static bool IsType(string name) => types.Contains(name);

    internal static void ClearTypes() => types.Clear();
}

// whether a method has an implementation in the file, remembered per method name
internal static class MemberCache
{
    /// <summary>
    /// Keyed by name alone, so all overloads of a method share one entry. Set overwrites an earlier
    /// value.
    /// </summary>
    private static readonly Dictionary<string, bool> implementations = new Dictionary<string, bool>();

    internal static bool TryGet(string methodName, out bool hasImplementation) => implementations.TryGetValue(methodName, out hasImplementation);

    internal static void Set(string methodName, bool hasImplementation) => implementations[methodName] = hasImplementation;

    internal static void Clear() => implementations.Clear();
}
