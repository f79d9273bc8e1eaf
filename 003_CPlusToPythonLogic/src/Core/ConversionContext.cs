using System.Text;

// The state of the main pass over one file: the class and method being converted, and the structure lines it rewrites
// (preprocessor leftovers, class and method headers, access specifiers, braces). Statements are left to the final pass.
internal sealed class ConversionContext
{
    private sealed class Scope
    {
        public string ClassName;   // null for a method body or a plain block
        public List<string> Bases = [];
        public string Indent = "";
        public int BodyLines;
        public string EnumValue;   // the value of the last member of an enum body ("-1" before the first)
        public string OuterAccess; // the access in force in the enclosing class, back after a nested class
        public ClassDeclaration Declaration; // a class body: its fields and constructors
        public string Unit;        // a class body: one level of indentation as the source writes it
        public bool IsMethod, IsStatic, IsConstructor; // a method body
        public bool IsTemplate;    // a function or method template's body: the scope tracker knows its type parameters
    }

    // statements that must follow the converted code (static member definitions need their class first)
    internal sealed class DeferredLines
    {
        public readonly List<string> Lines = [];
        public void WriteTo(StringBuilder output)
        {
            // CRLF goes between lines, never before the first line of an empty output.
            foreach (string line in Lines) output.Append((output.Length == 0 ? "" : "\r\n") + line);
            // Cleared so the deferred lines are written only once.
            Lines.Clear();
        }
    }

    /// <summary>
    /// The header loop restarts after each match, so these are stripped in any order, e.g. "inline
    /// static int f()".
    /// </summary>
    private static readonly string[] declarationModifiers = ["virtual ", "static ", "inline ", "explicit ", "constexpr ", "friend ", "extern "];
    /// <summary>
    /// These are removed anywhere in the text after ')'; anything left over means the line is not a
    /// method header.
    /// </summary>
    private static readonly string[] trailingModifiers = ["const", "override", "final", "noexcept", "= 0", "=0", "= default", "=default"];
    /// <summary>
    /// Words that can stand before '(' or in a declaration's type position but never name a method.
    /// </summary>
    private static readonly HashSet<string> statementWords = ["if", "while", "for", "switch", "return", "catch", "do", "else", "case", "sizeof", "throw", "delete", "new"];

    private Stack<Scope> scopes = new();
    private Scope pendingScope;
    private string access = "public";
    private Dictionary<string, string> locals = []; // the parameters and local variables of the method being converted, with their types
    private bool readOnly; // in an included header's process-only block: read here, converted with another file
    private List<string> typeParameters; // those of the template header just read, for the class or function that follows it
    private HashSet<string> readOnlyClasses = [];

    private const string InitializeInstanceFields = "_initialize_instance_fields";

    public static string CurrentFileName => ConversionState.CurrentFileName ?? "";

    public DeferredLines Deferred { get; private set; } = new();

    /// <summary>
    /// The stack is rebuilt from Reverse() because a Stack enumerates from its top, and pushing
    /// that order again would invert it. locals is copied, but readOnlyClasses and Deferred are
    /// shared with this context, and typeParameters is not carried over.
    /// </summary>
    public ConversionContext Snapshot => new()
    {
        scopes = new Stack<Scope>(scopes.Reverse()),
        pendingScope = pendingScope,
        access = access,
        locals = new(locals),
        readOnly = readOnly,
        readOnlyClasses = readOnlyClasses,
        Deferred = Deferred
    };

    public void Initialize(bool resetState)
    {
        // locals, readOnly and readOnlyClasses survive; Deferred is replaced only when resetState
        // is true.
        scopes.Clear();
        pendingScope = null;
        access = "public";
        if (resetState) Deferred = new DeferredLines();
    }

    /// <summary>
    /// This is null at file level and also when a method or plain block is the innermost scope.
    /// </summary>
    private string CurrentClass => scopes.Count > 0 ? scopes.Peek().ClassName : null;

    public void ProcessLine(ref string line, List<string> lines, ref int lineIndex, bool isNested, bool isExpression, List<string> declarations,
        StringBuilder header, StringBuilder output, ref StringBuilder target, ref int insertPosition, bool isHeader, SymbolTable symbols,
        bool inConditionalBlock, ClassScope classScope, Stack<string> scopeNames, ref bool foundEntryPoint, ref bool usesHelpers)
    {
        ConversionState.CurrentLine = line;
        string text = line.Trim();
        string indent = StringHelper.LeadingWhitespace(line);
        if (isExpression || text.StartsWith("//"))
        {
            // A start marker or a suspend-end marker begins read-only processing, and an end
            // marker or a suspend-start marker stops it.
            if (text.EndsWith(SourcePreparation.ProcessOnlyStartMarker) || text.EndsWith(SourcePreparation.ProcessOnlySuspendEndMarker)) readOnly = true;
            else if (text.EndsWith(SourcePreparation.ProcessOnlyEndMarker) || text.EndsWith(SourcePreparation.ProcessOnlySuspendStartMarker)) readOnly = false;
            Append(target, line);
            return;
        }

        if (text.StartsWith('#'))
        {
            // && binds tighter than ||, so an #include is always dropped, while a #define returns
            // here only when TryReplacedMacro handles it.
            if (text.StartsWith("#include") || text.StartsWith("#define ") && TryReplacedMacro(text, indent, target)) return;
            if (!(text.StartsWith("#elif") || text.StartsWith("#else") || text.StartsWith("#endif"))) ConversionProgress.AddConverterComment(MessageID.NoPreprocessor); // one note for a whole #if block
            ConversionProgress.FlushComments(target);
            Append(target, indent + "//" + text);
            return;
        }

        // A using with '=' is a type alias and is left for TryTypeAlias.
        if (Common.IsUsingStatement(text) && !text.Contains('=')) return; // 'using namespace std;': Python names need no using directive

        if (Common.IsAccessSpecifier(text, out string specifier))
        {
            access = specifier;
            return;
        }

        // 'template <typename T>' has no Python form: its type parameters go to the class or function header that follows
        List<string> templateParameters = typeParameters;
        // Any line reaching here that is not a template header resets typeParameters to null. Only
        // the next such line receives the saved parameters, and comments, directives and access
        // specifiers do not consume them.
        if ((typeParameters = Templates.GetTypeParameters(text)) != null) return;

        if (text == "{")
        {
            // pendingScope is a class, enum or method header whose '{' stands on this line of its
            // own.
            scopes.Push(pendingScope ?? new Scope { Indent = indent });
            pendingScope = null;
            OpenClassBody(scopes.Peek(), target);
            return;
        }

        string code = text; // a closing brace may carry a comment ('} // end if'), which stays with it
        CommentHelper.RemoveOriginalCommentFromLine(ref code, out _);
        code = code.TrimEnd();
        // This matches "}", "};", "} while (x);" and "} else {", tested without any trailing
        // comment.
        if (code.StartsWith('}') && (code.Length == 1 || code.EndsWith(';') || code.EndsWith('{')))
        {
            if (scopes.Count > 0)
            {
                Scope closed = scopes.Pop();
                if (closed.BodyLines == 0) Append(target, closed.Indent + OutputFormatting.IndentText + "pass"); // an empty Python block needs 'pass'
                // Enum scopes were never pushed to scopeNames or the type tracker, so only class
                // scopes pop them. The access in force outside the class comes back from
                // OuterAccess.
                if (closed.ClassName != null && closed.EnumValue == null) { scopeNames.TryPop(out _); CPlusToPythonLogic.TypeScopeTracker.CurrentInstance.PopType(); access = closed.OuterAccess ?? access; }
                if (closed.IsTemplate) CPlusToPythonLogic.TypeScopeTracker.CurrentInstance.ClearMethodTypeParameters();
            }
            // "}" and "};" write nothing, since Python has no closing brace.
            if (text != "};" && text.Length > 1) Append(target, indent + text); // "} while (x);", "} else {"
            // "} else {" closes one block and opens another.
            if (code.EndsWith('{')) scopes.Push(new Scope { Indent = indent });
            return;
        }

        if (TryCommentOutDeclaration(text, line, target)) return;
        if (TryTypeAlias(text, line, symbols?.Typedefs, inConditionalBlock, templateParameters, target)) return;

        // This is counted after the comment-out and alias checks, so a body holding only those
        // lines still gets "pass".
        if (scopes.Count > 0 && text.Length > 0) scopes.Peek().BodyLines++;

        // Inside an enum body every line is a list of members.
        if (scopes.Count > 0 && scopes.Peek().EnumValue != null) { AppendEnumMembers(scopes.Peek(), text, indent, target); return; }
        if (TryEnumHeader(text, indent, target)) return;
        // A class header ending in '{' is already on the stack; otherwise it waits in
        // pendingScope.
        if (TryClassHeader(text, indent, scopeNames, target, lines, lineIndex, templateParameters)) { if (readOnly) readOnlyClasses.Add(CurrentClass ?? pendingScope.ClassName); return; }
        if (TryFunctionPointerType(text, indent, target)) return;
        if (TryMoveDefinitionIntoClass(text, lines, lineIndex)) return;
        if (scopes.Count == 0 && TryStoreDefinitionOfLaterClass(text, lines, lineIndex)) return;
        string prototype = line;
        if (AtFileLevel && MethodConverter.TryConvert(ref prototype, lines, ref lineIndex, out _)) return; // a prototype of a function that the code defines
        // operator[] is renamed here so that TryMethodHeader below treats it as an ordinary
        // method.
        TryIndexer(ref text, lines, lineIndex);
        if (TryMethodHeader(text, indent, lines, lineIndex, target, ref foundEntryPoint, templateParameters)) return;
        if (CurrentClass == null && scopes.Count == 0 && TryStaticMemberDefinition(text)) return;

        if (!DeclaresEnumMemberName(text)) PythonEnumResolver.QualifyEnumMembers(ref line, "", CurrentClass ?? "");
        LambdaStatements.TryConvert(ref line, lines, lineIndex);
        // Arrows become '.' before member references are converted, so "p->m" is renamed as "p.m"
        // is.
        ConvertMemberArrows(ref line);
        PointerStatements.Convert(ref line, lines, lineIndex);
        // CurrentMethod is null both in a class body and at file level; the class branch handles
        // the first and the next branch handles free functions.
        if (CurrentMethod is Scope method) ConvertMemberReferences(ref line, method, lines, lineIndex, target);
        else if (CurrentClass != null) RenameStaticFields(ref line);
        else if (!AtFileLevel) ConvertObjectMembers(ref line, "", new Scope(), lines, lineIndex, target); // a function outside the classes
        ConvertGlobalReferences(ref line, lines, lineIndex, target);
        // a local of a type parameter's type is converted while the scope tracker knows the type parameters (its default value is None)
        if (CurrentClass == null && !AtFileLevel && SymbolTable.Current.GetTypeKind(DeclarationTypes.GetDeclaredType(line, out _)) == TypeKind.TemplateTypeParameter)
            DeclarationConverter.ConvertLine(ref line);
        ConversionProgress.FlushComments(target);
        // A loop header that opens a block still needs its scope so that its '}' pops the right
        // one.
        if (StatementConverter.TryConvertForLoop(ref line, lines, lineIndex, target) || StatementConverter.TryConvertDoLoop(line, lines, lineIndex, target)) { if (text.EndsWith('{')) scopes.Push(new Scope { Indent = indent }); return; }
        Append(target, line);
        if (text.EndsWith('{')) scopes.Push(new Scope { Indent = indent });
    }

    // a #define kept by the cleanup pass is a name defined without a value (commented out), or a macro replaced in-line: its original
    // line is kept as a comment (if the options say so), unless PreFunctions finds the function-like macro's line is not to be added
    private static bool TryReplacedMacro(string text, string indent, StringBuilder target)
    {
        string definition = text.Substring("#define ".Length).Trim();
        string name = IdentifierParser.ReadIdentifier(definition, 0);
        // A macro is function-like only when '(' directly follows the name: "#define F (x)" is an
        // object-like macro.
        bool isFunction = definition.Length > name.Length && definition[name.Length] == '(';
        // Returning false lets the caller add its preprocessor note and keep the line as a
        // comment.
        if (isFunction && !Options.Current.ExpandFunctionMacros) return false;
        if (definition == name) Append(target, indent + "//" + text);
        if (definition == name) return true;
        // When macro constants are not converted, or AddIfConstant declines the macro, the line is
        // dropped and nothing is written.
        if (!Options.Current.ConvertMacroConstants || isFunction && !CPlusToPythonLogic.PreFunctions.AddIfConstant(definition, name, null, true, -1, true)) return true;
        ConversionProgress.AddConverterComment(MessageID.MacroReplacedInLine);
        ConversionProgress.FlushComments(target);
        Append(target, indent + "// ORIGINAL LINE: " + text);
        return true;
    }

    // a declaration that Python has no equivalent to stays as a comment under the note that says so: a friend class
    // (Common.IsFriendDeclaration), a friend function, a method declared '= default' or '= delete' (Common.IsDefaultedOrDeleted
    // adds its note)
    private static bool TryCommentOutDeclaration(string text, string line, StringBuilder target)
    {
        // Only this copy loses its comment; the line is written whole, comment included.
        CommentHelper.RemoveOriginalCommentFromLine(ref text, out _);
        if (Common.IsFriendDeclaration(text)) ConversionProgress.AddConverterComment(MessageID.FriendClassesNotSupported);
        else if (StringOps.StartsWithWord(text, "friend") && text.EndsWith(';') && Common.IsMethodSignature(text, "", false, out _)) ConversionProgress.AddConverterComment(MessageID.TargetLanguageHasNoConceptOfFriendFunction);
        else if (!Common.IsDefaultedOrDeleted(text)) return false;
        ConversionProgress.FlushComments(target);
        Append(target, CommentHelper.CommentOut(line));
        return true;
    }

    // a typedef or type alias ('using Name = std::string;' is the typedef it stands for) has no Python form: the cleanup pass's
    // TypedefReplacer has put the type where the alias is used, and its IsTypedef drops the line (or keeps it under its note
    // where it cannot be replaced); a template alias, which the replacer leaves, stays as a comment under the first commit's note
    private static bool TryTypeAlias(string text, string line, TypedefReplacer typedefs, bool inConditionalBlock, List<string> templateParameters, StringBuilder target)
    {
        CommentHelper.RemoveOriginalCommentFromLine(ref text, out string comment);
        int equals = text.IndexOf('=');
        bool isUsing = StringOps.StartsWithWord(text, "using") && equals > -1;
        // "using Name = std::string;" is tested as "typedef std::string Name;".
        string alias = isUsing ? "typedef " + text.Substring(equals + 1).Trim().TrimEnd(';').TrimEnd() + " " + text.Substring("using".Length, equals - "using".Length).Trim() + ";" : text;
        if (typedefs == null || SourceScanner.IsFunctionPointerType(text, out _, out _)) return false;
        List<string> kept = [];
        if (isUsing && templateParameters != null)
        {
            ConversionProgress.AddConverterComment(MessageID.NoEquivalentToCPlusTemplatesAliases);
            kept.Add(CommentHelper.CommentOut(line));
        }
        else if (!typedefs.IsTypedef(ref alias, kept, inConditionalBlock, out bool handledSeparately) || handledSeparately) return false;
        // A dropped alias line keeps its trailing comment on a line of its own.
        if (comment.Length > 0 && kept.Count == 0) kept.Add(StringHelper.LeadingWhitespace(line) + "//" + comment);
        ConversionProgress.FlushComments(target);
        foreach (string keptLine in kept) Append(target, keptLine);
        return true;
    }

    // "enum class Color : int {" -> "class Color(Enum):"; its members are numbered as C++ numbers them
    private bool TryEnumHeader(string text, string indent, StringBuilder target)
    {
        // A forward declaration such as "enum class E : int;" opens no body and is left alone.
        if (!DefinitionChecks.IsEnumDefinition(text) || text.EndsWith(';') && !text.Contains('{')) return false;
        string name = EnumName(text);
        if (name.Length == 0) return false;
        ConversionProgress.FlushComments(target);
        Append(target, indent + "class " + name + "(Enum):");
        // Starting at "-1" makes the first member without a value 0.
        var scope = new Scope { ClassName = name, Indent = indent, EnumValue = "-1" };
        int open = text.IndexOf('{'), close = text.LastIndexOf('}');
        // A whole enum on one line is written at once and opens no scope.
        if (open > -1 && close > open) AppendEnumMembers(scope, text.Substring(open + 1, close - open - 1), indent + OutputFormatting.IndentText, target);
        else OpenScope(scope, text);
        return true;
    }

    // a declaration of a name that is also an enum member ('int Red;') keeps its name
    private static bool DeclaresEnumMemberName(string text)
    {
        int end = text.IndexOfAny(['=', ';', '[', '{', '(', ',']);
        string head = (end > -1 ? text.Substring(0, end) : text).TrimEnd();
        string name = head.Length > 0 ? IdentifierParser.GetIdentifierBefore(head, head.Length - 1) : "";
        string type = head.Substring(0, head.Length - name.Length).TrimEnd();
        // For "int Red;" the head is "int Red", the name is "Red" and the type is "int". A type
        // ending in another character (e.g. "x =") is not a declaration.
        return name.Length > 0 && type.Length > 0 && (char.IsLetterOrDigit(type[^1]) || type[^1] is '_' or '*' or '&' or '>')
            && !statementWords.Contains(type) && SymbolTable.Current.Lookup(name)?.Kind == TypeKind.EnumType;
    }

    // the name a typedef gives an enum ('typedef enum { A } Name;') or the enum's own name
    internal static string EnumName(string text)
    {
        int close = text.LastIndexOf('}');
        // "typedef enum { A } Name;" gives "Name".
        string typedefName = text.StartsWith("typedef ") && close > -1 ? IdentifierParser.ReadIdentifier(text.Substring(close + 1).Trim(), 0) : "";
        return typedefName.Length > 0 ? typedefName : DefinitionChecks.GetTypeName(text);
    }

    private static void AppendEnumMembers(Scope scope, string text, string indent, StringBuilder target)
    {
        CommentHelper.RemoveOriginalCommentFromLine(ref text, out string comment);
        foreach (string member in Conversion.GetSameLevelItemsList(text.TrimEnd(','), ",", true))
        {
            int equals = member.IndexOf('=');
            string name = (equals > -1 ? member.Substring(0, equals) : member).Trim();
            if (name.Length == 0) continue;
            // "A, B = 5, C" gives A = 0, B = 5 and C = 6. After "B = X::Y", C is "X.Y + 1" and a
            // following D is "X.Y + 1 + 1".
            scope.EnumValue = equals > -1 ? member.Substring(equals + 1).Trim().Replace("::", ".")
                : int.TryParse(scope.EnumValue, out int last) ? (last + 1).ToString() : scope.EnumValue + " + 1";
            Append(target, indent + name + " = " + scope.EnumValue);
        }
        // The comment goes on the last written line, not on a line of its own.
        if (comment.Length > 0) target.Append(" //" + comment);
    }

    private static void Append(StringBuilder target, string line) => target.Append(target.Length == 0 ? line : "\r\n" + line);

    // "class Derived : public Base {" -> "class Derived(Base):"
    private bool TryClassHeader(string text, string indent, Stack<string> scopeNames, StringBuilder target, List<string> lines, int lineIndex, List<string> templateParameters)
    {
        string keyword = text.StartsWith("class ") ? "class " : text.StartsWith("struct ") ? "struct " : null;
        // A forward declaration "class Foo;" is not a header.
        if (keyword == null || text.EndsWith(';')) return false;
        string rest = text.Substring(keyword.Length).TrimEnd('{').Trim();
        int colon = rest.IndexOf(':');
        string name = (colon > -1 ? rest.Substring(0, colon) : rest).Trim();
        // The name must be a single identifier, so "class Foo final {" or a specialization "class
        // Foo<int>" is rejected.
        if (name.Length == 0 || !name.All(c => char.IsLetterOrDigit(c) || c == '_')) return false;
        // "class D : public A, virtual protected ns::B" gives the bases ["A", "ns.B"].
        var bases = colon > -1
            ? Conversion.GetSameLevelItemsList(rest.Substring(colon + 1), ",", true)
                .Select(b => string.Join(" ", b.Split(' ').Where(w => w is not ("public" or "protected" or "private" or "virtual"))).Replace("::", "."))
                .Where(b => b.Length > 0).ToList()
            : [];
        // a Python class cannot inherit from a type parameter (the first commit's note): the class header leaves it out
        Common.CheckInheritanceFromTypeParameter(templateParameters?.ConvertAll(parameter => new GenericParameter(parameter)), bases);
        // Type-parameter bases are left out of the header only; scope.Bases keeps them.
        List<string> written = bases.Where(baseName => templateParameters?.Contains(baseName) != true).ToList();
        ConversionProgress.FlushComments(target);
        Append(target, indent + "class " + name + (written.Count > 0 ? "(" + string.Join(", ", written) + ")" : "") + ":");
        scopeNames.Push(name);
        CPlusToPythonLogic.TypeScopeTracker.CurrentInstance.PushTypeScope(name, templateParameters, keyword == "struct " ? TypeScopeKind.Struct : TypeScopeKind.Class, null, false, false);
        // OuterAccess is captured before access is reset to the class's default below.
        var scope = new Scope { ClassName = name, Indent = indent, Bases = bases, OuterAccess = access, Unit = IndentUnit(indent, lines, lineIndex),
            Declaration = UserMemberRegistry.Instance.FindDeclaration(CurrentScope.Instance.ClassFullName) };
        OpenScope(scope, text);
        if (text.EndsWith('{')) OpenClassBody(scope, target);
        // This is C++'s default access: public for a struct, private for a class.
        access = keyword == "struct " ? "public" : "private";
        return true;
    }

    // a function pointer type ("typedef void (Class::*Foo1)();") becomes a class whose 'invoke' takes the pointer's parameters
    private bool TryFunctionPointerType(string text, string indent, StringBuilder target)
    {
        if (!SourceScanner.IsFunctionPointerType(text, out string name, out _)) return false;
        string owner = CurrentScope.Instance.ClassFullName;
        // A pointer type nested in a class is registered under the class's full name.
        ClassDeclaration pointerType = UserMemberRegistry.Instance.FindDeclaration(owner.Length > 0 ? owner + "." + name : name);
        if (pointerType == null) return false;
        pointerType.GetFunctionPointerSignature(out _, out _, out string parameters);
        string unit = CurrentClassScope?.Unit ?? OutputFormatting.IndentText;
        ConversionProgress.FlushComments(target);
        Append(target, indent + "class " + name + ":");
        Append(target, indent + unit + "def invoke(self" + (parameters.Length > 0 ? ", " + parameters : "") + "):");
        Append(target, indent + unit + unit + "pass");
        Append(target, "");
        return true;
    }

    // one level of indentation as the class body writes it (its first member's indentation after the class's), or the option's
    private static string IndentUnit(string indent, List<string> lines, int lineIndex)
    {
        for (int i = lineIndex + 1; i < lines.Count; i++)
        {
            string text = lines[i].Trim();
            if (text.Length == 0 || text == "{" || text == "ignore" || Common.IsAccessSpecifier(text, out _)) continue;
            string memberIndent = StringHelper.LeadingWhitespace(lines[i]);
            // With the class at "  " and its first member at "      ", the unit is "    ". If the
            // member is not indented further, or '}' comes first, the option's unit is used.
            return memberIndent.Length > indent.Length && memberIndent.StartsWith(indent) && !text.StartsWith('}') ? memberIndent.Substring(indent.Length) : OutputFormatting.IndentText;
        }
        return OutputFormatting.IndentText;
    }

    // a class with instance fields and no constructor, or several, sets its fields in a method of their own:
    // __init__, or _initialize_instance_fields called by each constructor
    private void OpenClassBody(Scope scope, StringBuilder target)
    {
        ClassDeclaration declaration = scope.Declaration;
        // With exactly one constructor, the fields go into that constructor (TryMethodHeader).
        if (declaration == null || !declaration.HasInstanceFields || declaration.ConstructorCount == 1) return;
        Append(target, "");
        Append(target, scope.Indent + scope.Unit + "def " + (declaration.ConstructorCount == 0 ? "__init__" : InitializeInstanceFields) + "(self):");
        AppendInstanceFields(declaration, scope.Indent + scope.Unit + scope.Unit, target);
        // The generated method counts as body, so no "pass" is added.
        scope.BodyLines++;
    }

    // "# instance fields found by C++ to Python Converter:" and the fields, as ClassDeclaration inserts them; their values
    // reach enum members and other members as the class's statements do
    private void AppendInstanceFields(ClassDeclaration declaration, string indent, StringBuilder target)
    {
        List<string> fields = [];
        int index = -1;
        declaration.InsertInstanceFields(fields, ref index, indent);
        Dictionary<string, string> methodLocals = locals;
        // The fields are converted with no locals, so constructor parameters cannot hide fields in
        // the values; the method's locals are restored afterwards.
        locals = [];
        foreach (string field in fields)
        {
            int equals = field.IndexOf(" = ");
            string value = equals > -1 ? field.Substring(equals + 3) : "";
            PythonEnumResolver.QualifyEnumMembers(ref value, "", declaration.Name);
            ConvertMemberReferences(ref value, new Scope { IsMethod = true, IsConstructor = true }, [], 0, target);
            Append(target, equals > -1 ? field.Substring(0, equals + 3) + value : field);
        }
        locals = methodLocals;
    }

    // the method whose body is being converted, when it is a method of a class
    private Scope CurrentMethod
    {
        get
        {
            // Plain blocks are skipped. A class scope nearer than any method means the line is in
            // a class body, not a method.
            Scope method = scopes.FirstOrDefault(scope => scope.IsMethod || scope.ClassName != null);
            return method != null && method.IsMethod ? method : null;
        }
    }

    /// <summary>
    /// Enum scopes also carry a ClassName and are skipped here.
    /// </summary>
    private Scope CurrentClassScope => scopes.FirstOrDefault(scope => scope.ClassName != null && scope.EnumValue == null);

    // a local variable or parameter of the method hides the class's member of that name; a declaration of the name
    // in the line makes it a local variable
    internal bool HidesMember(string line, string name)
    {
        if (AtFileLevel) return false;
        if (locals.ContainsKey(name)) return true;
        for (int index = TextUtil.IndexOfWord(line, name, 0, true); index > -1; index = TextUtil.IndexOfWord(line, name, index + 1, true))
            if (ExpressionParser.DeclaresNameAt(line, index)) return locals.TryAdd(name, "");
        return false;
    }

    // "&Class::method" of a method of the class becomes a lambda calling it, as C# writes one ("() => method()"), which the
    // final pass writes the Python way
    private static void ConvertMethodAddresses(ref string line, string owner)
    {
        for (int index = line.IndexOf('&'); index > -1; index = line.IndexOf('&', index + 1))
        {
            string qualified = IdentifierReader.ReadTypeNameAt(line, index + 1);
            int scope = qualified.LastIndexOf("::");
            // A '&' after an identifier character is a binary operator, and a qualified name
            // followed by '(' is a call, so both are skipped.
            if (scope < 1 || TextUtil.IsIdentifierChar(TextUtil.PreviousNonSpaceChar(line, index - 1)) || TextUtil.NextNonSpaceChar(line, line.IndexOf(qualified, index) + qualified.Length) == '(')
                continue;
            string name = qualified.Substring(scope + 2);
            UserMethod method = UserMemberRegistry.Instance.FindMethod(owner, name);
            if (method == null || !owner.EndsWith(qualified.Substring(0, scope).Replace("::", "."))) continue;
            string parameters = string.Join(", ", method.Parameters.Select(parameter => parameter.Name));
            // "&Shape::draw" of draw(a, b) becomes "(a, b) => draw(a, b)".
            line = line.Substring(0, index) + "(" + parameters + ") => " + name + "(" + parameters + ")" + line.Substring(line.IndexOf(qualified, index) + qualified.Length);
        }
    }

    // the first base class of a class that the file declares (the first commit's UserTypeInfo.BaseTypes)
    private static UserTypeInfo BaseClass(UserTypeInfo type)
    {
        foreach (TypeNameText baseType in type.BaseTypes ?? [])
            if (UserMemberRegistry.Instance.FindType(baseType.NameWithoutArguments, 0) is UserTypeInfo found && found != type) return found;
        return null;
    }

    // a static field declared in the class body takes the name Naming Conventions gives it
    private static void RenameStaticFields(ref string line)
    {
        // Each word after a space is tried as the name being declared.
        for (int index = line.IndexOf(' '); index > -1 && index < line.Length - 1; index = line.IndexOf(' ', index + 1))
        {
            string name = IdentifierParser.ReadIdentifier(line, index + 1);
            UserField field = name.Length > 0 && ExpressionParser.DeclaresNameAt(line, index + 1) ? UserMemberRegistry.Instance.FindField(CurrentScope.Instance.ClassFullName, name) : null;
            if (field != null && field.IsStatic && field.FinalName != name) line = StringEdit.Replace(line, index + 1, name.Length, field.FinalName);
        }
    }

    // the file's global variables and free functions take their Python names (Naming Conventions) and their calls have their
    // arguments converted
    private void ConvertGlobalReferences(ref string line, List<string> lines, int lineIndex, StringBuilder target)
    {
        UserMemberRegistry.Instance.ConvertGlobalVariableReferences(ref line, lines, ref lineIndex, target, false, false, this);
        UserMemberRegistry.Instance.ConvertMethodCalls(ref line, "", false, target, lines, ref lineIndex, false, false, this);
    }

    // outside any class or function: where the global variables are declared
    internal bool AtFileLevel => scopes.Count == 0;

    // the class's fields and methods are reached through self (through the class in a static method), with their Python names
    private void ConvertMemberReferences(ref string line, Scope method, List<string> lines, int lineIndex, StringBuilder target)
    {
        UserMemberRegistry registry = UserMemberRegistry.Instance;
        string owner = CurrentScope.Instance.ClassFullName;
        // Without an enclosing class nothing is converted.
        if (owner.Length == 0) return;
        ConvertMethodAddresses(ref line, owner);
        ConvertIndexerUses(ref line);
        ConvertBaseQualifiers(ref line);
        // the class's own members, then those it inherits from the classes of the file
        for (UserTypeInfo type = registry.FindTypeByFullName(owner, 0); type != null; type = BaseClass(type))
        {
            registry.ConvertFieldReferences(ref line, type.QualifiedName, true, lines, ref lineIndex, target, method.IsStatic, method.IsConstructor, this);
            registry.ConvertMethodCalls(ref line, type.QualifiedName, true, target, lines, ref lineIndex, method.IsStatic, method.IsConstructor, this);
        }
        registry.ConvertOuterClassFieldReferences(ref line, owner, lines, ref lineIndex, target, method.IsStatic, method.IsConstructor, this);
        registry.ConvertOuterClassMethodCalls(ref line, owner, target, lines, ref lineIndex, method.IsStatic, method.IsConstructor, this);
        ConvertObjectMembers(ref line, owner, method, lines, lineIndex, target);
        registry.ConvertConstructorCalls(ref line, CurrentClassScope?.Bases.ConvertAll(name => new BaseTypeReference(name)), target, lines, ref lineIndex, method.IsStatic, this);
    }

    // "Base::draw()" of an instance member of a base class is "base.draw()" (with the member's Python name), which the final
    // pass writes "super().draw()" ("self.count" for a field)
    private void ConvertBaseQualifiers(ref string line)
    {
        foreach (string baseName in CurrentClassScope?.Bases ?? [])
        {
            string owner = UserMemberRegistry.Instance.FindType(baseName, 0)?.QualifiedName ?? "";
            // A base not declared in the file leaves owner empty and is skipped.
            for (int at = TextUtil.IndexOfWord(line, baseName, 0, true); at > -1 && owner.Length > 0; at = TextUtil.IndexOfWord(line, baseName, at + 1, true))
            {
                string name = StringHelper.StartsAt(line, at + baseName.Length, "::", false, true) ? IdentifierParser.ReadIdentifier(line, at + baseName.Length + 2) : "";
                UserMethod method = name.Length > 0 ? UserMemberRegistry.Instance.FindMethod(owner, name) : null;
                UserField field = method == null && name.Length > 0 ? UserMemberRegistry.Instance.FindField(owner, name) : null;
                // Static members stay qualified by their class.
                string finalName = method != null && !method.Declaration.IsStatic ? method.FinalName : field != null && !field.IsStatic ? field.FinalName : "";
                // "Shape::draw()" becomes "base.draw()" with draw's Python name.
                if (finalName.Length > 0) line = StringEdit.Replace(line, at, baseName.Length + 2 + name.Length, Keywords.BaseKeyword + "." + finalName);
            }
        }
    }

    // the members reached through objects of the file's classes ("o.m_x") take their Python names; those of the class being
    // converted are its own members' work (UserField, UserMethod)
    private void ConvertObjectMembers(ref string line, string owner, Scope method, List<string> lines, int lineIndex, StringBuilder target)
    {
        UserMemberRegistry.Instance.ConvertQualifiedFieldReferences(ref line, owner, lines, ref lineIndex, target, method.IsStatic, method.IsConstructor, this);
        UserMemberRegistry.Instance.ConvertQualifiedMethodCalls(ref line, owner, target, lines, ref lineIndex, method.IsStatic, method.IsConstructor, this);
    }

    // "p->member" of an object of a class of the file is "p.member", as the final pass writes it, so that the member is reached
    // as "o.member" is (its Python name, a static member through its class)
    private static void ConvertMemberArrows(ref string line)
    {
        // An arrow at 0 has no expression before it. Only an expression that resolves to a value,
        // not to a type name, is rewritten.
        for (int arrow = TextUtil.IndexOfCode(line, "->", 0, true); arrow > 0; arrow = TextUtil.IndexOfCode(line, "->", arrow + 1, true))
            if (ExpressionTypeResolver.Resolve(ExpressionParser.GetExpressionBefore(line, arrow, ExpressionOptions.None), out bool isTypeName) != null && !isTypeName)
                line = StringEdit.Replace(line, arrow, 2, ".");
    }

    // "virtual void Method(int i = 0) const override {" -> "def Method(self, i=0):"
    private bool TryMethodHeader(string text, string indent, List<string> lines, int lineIndex, StringBuilder target, ref bool foundEntryPoint, List<string> templateParameters)
    {
        int open = text.IndexOf('(');
        // Inside a method or plain block, "f(x)" is a call, not a header.
        if (open <= 0 || (scopes.Count > 0 && scopes.Peek().ClassName == null)) return false;
        int close = MatchingParen(text, open);
        if (close < 0) return false;
        JoinInitializerLines(ref text, close, lines, lineIndex);
        string after = text.Substring(close + 1).Trim();
        bool opensBody = after.EndsWith('{');
        // Spaces are removed, so "= 0;" and "=0;" both match.
        bool pureVirtual = after.Replace(" ", "").EndsWith("=0;");
        after = after.TrimEnd('{', ';').Trim();
        string initializers = "";
        int colon = after.IndexOf(':');
        // A ':' after the parameter list starts the member initializers.
        if (colon > -1) { initializers = after.Substring(colon + 1).Trim(); after = after.Substring(0, colon).Trim(); }
        foreach (string modifier in trailingModifiers) after = after.Replace(modifier, "").Trim();
        // Text left over, e.g. "x) + 1;", means the line is not a method header.
        if (after.Length > 0) return false;
        bool bodyFollows = opensBody || NextCodeLine(lines, lineIndex) == "{";
        // A prototype without a body that is not pure virtual is left for the prototype and
        // definition checks.
        if (!bodyFollows && !pureVirtual) return false;

        string declaration = text.Substring(0, open).Trim();
        bool isStatic = false;
        for (int m = 0; m < declarationModifiers.Length; m++)
            if (declaration.StartsWith(declarationModifiers[m])) { isStatic |= declarationModifiers[m] == "static "; declaration = declaration.Substring(declarationModifiers[m].Length).TrimStart(); m = -1; }
        string name = Common.GetMethodName(declaration + "()"); // the return type may be qualified ('std::string name()'), the name may not
        int nameStart = declaration.LastIndexOf(name, StringComparison.Ordinal);
        // This rejects "int x = f(1)" and out-of-class definitions such as "A::f() {".
        if (name.Length == 0 || nameStart == -1 || statementWords.Contains(name) || declaration.Substring(0, nameStart).Contains('=') || declaration.Substring(0, nameStart).TrimEnd().EndsWith("::")) return false;

        string className = CurrentClass;
        bool isConstructor = name == className;
        // The constructor becomes __init__ and the destructor becomes close. Any other '~' name,
        // or an operator without a Python method name, is not converted.
        if (isConstructor) name = "__init__";
        else if (name == "~" + className) name = "close";
        else if (name.StartsWith('~')) return false;
        else if (name.StartsWith("operator") && (name = Common.GetOperatorMethodName(name, className)).Length == 0) return false;
        else if (className != null) name = UserMemberRegistry.Instance.FindMethod(CurrentScope.Instance.ClassFullName, name)?.FinalName ?? (access == "private" ? "_" + name : name);
        else if (name == "main") foundEntryPoint = true;
        else name = UserMemberRegistry.Instance.FindMethod("Globals", name)?.FinalName ?? name;

        foreach (string typeParameter in templateParameters ?? [])
            CPlusToPythonLogic.TypeScopeTracker.CurrentInstance.AddMethodTypeParameter(typeParameter);
        List<MethodParameter> methodParameters = MethodParameter.Parse(text.Substring(open + 1, close - open - 1));
        var parameters = new List<string>();
        if (className != null && !isStatic) parameters.Add("self");
        foreach (MethodParameter parameter in methodParameters)
            parameters.Add(parameter.PythonText);
        // DistinctBy avoids the exception ToDictionary throws on a repeated name.
        locals = methodParameters.DistinctBy(parameter => parameter.Name).ToDictionary(parameter => parameter.Name, parameter => parameter.TypeName);

        Scope classScope = className != null ? scopes.Peek() : null;
        string bodyIndent = indent + (classScope?.Unit ?? OutputFormatting.IndentText);
        ClassDeclaration fields = isConstructor ? classScope.Declaration : null;
        ConversionProgress.FlushComments(target);
        // A class with several constructors keeps each header as a comment under the note.
        if (fields?.ConstructorCount > 1)
        {
            ConversionProgress.AddConverterComment("There is no Python equivalent to multiple constructors:");
            ConversionProgress.FlushComments(target);
            Append(target, "// ORIGINAL LINE: " + text.TrimEnd('{').TrimEnd());
        }
        if (isStatic && className != null) Append(target, indent + "@staticmethod");
        Append(target, indent + "def " + name + "(" + string.Join(", ", parameters) + ")" + MethodConverter.ReturnTypeHint(declaration.Substring(0, nameStart)) + ":");
        var scope = new Scope { Indent = indent, IsMethod = className != null, IsStatic = isStatic, IsConstructor = isConstructor, IsTemplate = templateParameters != null };
        if (fields != null && fields.HasInstanceFields)
        {
            if (fields.ConstructorCount == 1) AppendInstanceFields(fields, bodyIndent, target);
            else
            {
                Append(target, bodyIndent + "self." + InitializeInstanceFields + "()");
                Append(target, "");
            }
            scope.BodyLines++;
        }
        if (!pureVirtual) PointerStatements.BeginMethod(text.Substring(open), lines, lineIndex); // the parameters of the member initializers too
        foreach (string initializer in initializers.Length > 0 ? Conversion.GetSameLevelItemsList(initializers, ",", true) : [])
        {
            int paren = initializer.IndexOf('(');
            if (paren <= 0 || !initializer.EndsWith(')')) continue;
            string member = initializer.Substring(0, paren).Trim();
            string value = initializer.Substring(paren + 1, initializer.Length - paren - 2).Trim();
            ConvertMemberArrows(ref value);
            ConvertMemberReferences(ref value, scope, lines, lineIndex, target);
            // An initializer naming a base calls super().__init__, one naming the class delegates
            // to another constructor, and any other initializer assigns a field.
            Append(target, bodyIndent + (classScope != null && classScope.Bases.Contains(member) ? "super().__init__(" + value + ")"
                : member == className ? DelegatingCall(value, lines, lineIndex, target) : MemberInitialization(member, value)));
            scope.BodyLines++;
        }
        // A pure virtual method gets a body of "pass" and opens no scope.
        if (pureVirtual) Append(target, indent + OutputFormatting.IndentText + "pass");
        else OpenScope(scope, text);
        return true;
    }

    // a constructor's member initializers on lines of their own ("T(int v)", ": a(v),", "b(2)") join its header
    private static void JoinInitializerLines(ref string text, int close, List<string> lines, int lineIndex)
    {
        int next = lines.FindIndex(lineIndex + 1, line => line.Trim().Length > 0 && line != "ignore");
        // Joining happens only when ')' ends the header and the next code line starts with a
        // single ':'.
        if (close != text.Length - 1 || next < 0 || !lines[next].TrimStart().StartsWith(':') || lines[next].TrimStart().StartsWith("::")) return;
        for (int i = next; i < lines.Count && lines[i].Trim() != "{"; i++)
        {
            if (lines[i] == "ignore") continue;
            text += " " + lines[i].Trim();
            // Joined lines become "ignore" so they are not converted again.
            lines[i] = "ignore";
            // A '{' on its own line is not joined; it stays to open the body.
            if (text.EndsWith('{')) break;
        }
    }

    // "T() : T(0)" calls another constructor of the class, as a C# "this(0)" does (UserConstructor)
    private string DelegatingCall(string arguments, List<string> lines, int lineIndex, StringBuilder target)
    {
        string call = "this(" + arguments + ")";
        UserMemberRegistry.Instance.ConvertConstructorCalls(ref call, null, target, lines, ref lineIndex, false, this);
        // If the call was not rewritten to a "self." form, it falls back to
        // "self.__init__(arguments)".
        return call.StartsWith("self.") ? call : "self.__init__(" + arguments + ")";
    }

    // "m_obj1(1, 2)" of a constructor: "self._m_obj1 = Foo(1, 2)" for a field of a class type, "self._m_val1 = value1" for others
    private static string MemberInitialization(string member, string value)
    {
        UserField field = UserMemberRegistry.Instance.FindField(CurrentScope.Instance.ClassFullName, member);
        if (field == null) return "self." + member + " = " + value;
        string declaration = field.TypeName + " " + member + "(" + value + ")";
        // For field Foo m_obj1, "Foo m_obj1(1, 2)" is converted as a declaration and its
        // right-hand side is taken. A pointer field, or a field without a type, keeps the value as
        // written.
        if (!field.IsPointer && field.TypeName.Length > 0) DeclarationConverter.ConvertLine(ref declaration);
        int equals = declaration.IndexOf(" = ");
        return "self." + field.FinalName + " = " + (declaration.StartsWith(member) && equals > -1 ? declaration.Substring(equals + 3) : value);
    }

    // "int& operator[](int i)" becomes the getter 'get'; where it returns a reference to an element ("return z[i];"), a setter
    // 'set' of the same parameters and the value follows it, assigning that element
    private void TryIndexer(ref string text, List<string> lines, int lineIndex)
    {
        int at = TextUtil.IndexOfWord(text, Keywords.OperatorKeyword, 0, true), open = text.IndexOf('[');
        int close = open > -1 ? text.IndexOf(']', open) : -1;
        // Only "operator[]" with nothing between the brackets qualifies.
        if (CurrentClass == null || at < 0 || open < 0 || close < 0 || text.Substring(at + Keywords.OperatorKeyword.Length, open - at - Keywords.OperatorKeyword.Length).Trim().Length > 0
            || text.Substring(open + 1, close - open - 1).Trim().Length > 0)
            return;
        string returnType = text.Substring(0, at).Trim();
        text = text.Substring(0, at) + LogicReservedWords.Get + text.Substring(close + 1);
        int body = text.EndsWith('{') ? lineIndex : lines.FindIndex(lineIndex + 1, line => line.Trim().Length > 0 && line != "ignore");
        // A setter is added only for a non-const reference return with a body.
        if (!returnType.EndsWith('&') || StringOps.StartsWithWord(returnType, "const") || body < 0 || lines[body].Trim() != "{" && body != lineIndex) return;
        int end = body + 1, depth = 1;
        List<int> statements = [];
        for (; end < lines.Count && depth > 0; end++)
        {
            string line = lines[end].Trim();
            // Braces are counted per line and include any inside literals.
            depth += line.Count(c => c == '{') - line.Count(c => c == '}');
            if (depth > 0 && line.Length > 0 && line != "ignore" && !line.StartsWith("//")) statements.Add(end);
        }
        string statement = statements.Count == 1 ? lines[statements[0]].Trim() : "";
        // The body must be a single "return ...;" statement.
        if (!StringOps.StartsWithWord(statement, "return") || !statement.EndsWith(';')) return;
        int parametersOpen = text.IndexOf('(');
        int parametersClose = MatchingParen(text, parametersOpen);
        string parameters = parametersClose > parametersOpen ? text.Substring(parametersOpen + 1, parametersClose - parametersOpen - 1).Trim() : "";
        string indent = StringHelper.LeadingWhitespace(lines[lineIndex]);
        // The setter is inserted after the getter's closing brace, e.g. "return z[i];" gives "void
        // Set(int i, int Value)" with the body "z[i] = Value;".
        lines.InsertRange(end, [indent + "void " + LogicReservedWords.Set + "(" + parameters + (parameters.Length > 0 ? ", " : "") + returnType.TrimEnd('&').Trim() + " " + LogicReservedWords.Value + ")",
            indent + "{", StringHelper.LeadingWhitespace(lines[statements[0]]) + statement.Substring("return".Length).Trim().TrimEnd(';') + " = " + LogicReservedWords.Value + ";", indent + "}"]);
    }

    // "v[i]" of a variable whose class has an indexer: "v.get(i)", or "v.set(i, x)" where it is assigned
    private void ConvertIndexerUses(ref string line)
    {
        for (int open = TextUtil.IndexOfCode(line, "[", 0, true); open > 0; open = TextUtil.IndexOfCode(line, "[", open + 1, true))
        {
            string name = IdentifierParser.GetIdentifierBefore(line, open - 1);
            string type = name.Length == 0 ? "" : locals.TryGetValue(name, out string localType) ? localType : UserMemberRegistry.Instance.FindVariableType(name);
            // Pointer variables keep their indexing.
            if (type.Contains('*') || type.Length == 0) continue;
            UserTypeInfo typeInfo = UserMemberRegistry.Instance.FindType(type.Replace("const ", "").Trim().TrimEnd('&', ' '), 0);
            if (typeInfo == null || !typeInfo.HasIndexers) continue;
            // Only the class's first indexer decides the number of index arguments.
            PossibleContext.TryProcessAsPointerIndexer(ref line, open, typeInfo.Indexers[0].ParameterCount, LogicReservedWords.Get, LogicReservedWords.Set);
        }
    }

    // a prototype whose definition stands outside the class ("int Shape::Area() const {") is replaced by that definition
    // (a class that this file only reads keeps its prototypes: its definitions are kept for the file that converts it)
    private bool TryMoveDefinitionIntoClass(string text, List<string> lines, int lineIndex)
    {
        int open = text.IndexOf('(');
        // A class read only in this file keeps its prototypes for the file that converts it.
        if (CurrentClass == null || open <= 0 || !text.EndsWith(';') || readOnly) return false;
        string qualified = CurrentClass + "::" + Common.GetMethodName(text); // 'operator+' and '~Name' too
        if (CPlusToPythonLogic.OrphanedMethodImplementations.PastFirstOpenBrace(qualified == CurrentClass + "::" + CurrentClass ? CPlusToPythonLogic.MethodHeaderType.ConstructorMethodHeader : CPlusToPythonLogic.MethodHeaderType.StandardMethodHeader, text)) return false;
        for (int i = lineIndex + 1; i < lines.Count; i++)
        {
            int at = TextUtil.IndexOfWord(lines[i], qualified, 0, true);
            // An occurrence after ':' is part of a longer qualification. The occurrence must be
            // followed by '(' and a body.
            if (at < 0 || at > 0 && lines[i][at - 1] == ':' || TextUtil.NextNonSpaceChar(lines[i], at + qualified.Length) != '(' || !lines[i].TrimEnd().EndsWith('{') && NextCodeLine(lines, i) != "{") continue;
            // If storing fails, the prototype stays as it is.
            if (!StoreDefinition(lines, i, CurrentClass, qualified)) return false;
            break;
        }
        // the definition from this file, or from a file converted before it
        string marker = "# " + CPlusToPythonLogic.OrphanedMethodImplementations.MethodImplementationNotFound + CurrentClass + "-" + qualified.Substring(CurrentClass.Length + 2);
        int offset = lineIndex;
        if (!CPlusToPythonLogic.OrphanedMethodImplementations.InsertMethodImplementation(ref marker, lines, ref offset, out _)) return false;
        // C++ does not repeat "static" on an out-of-class definition, so it is put back on the
        // inserted header.
        if (text.StartsWith("static ")) lines[lineIndex + 1] = StringHelper.LeadingWhitespace(lines[lineIndex + 1]) + "static " + lines[lineIndex + 1].TrimStart();
        return true;
    }

    // "float Circle::area() {" of a class declared further on, or only read in this file: kept, with its body, for the class
    private bool TryStoreDefinitionOfLaterClass(string text, List<string> lines, int lineIndex)
    {
        int open = text.IndexOf('(');
        if (open <= 0 || !text.EndsWith('{') && NextCodeLine(lines, lineIndex) != "{") return false;
        // "float Circle::area() {" gives ["Circle", "area"]; for "A::B::f" the class is "B".
        string[] names = text.Substring(0, open).TrimEnd().Split(' ')[^1].Split("::");
        if (names.Length < 2) return false;
        string className = names[^2];
        bool declaredLater = lines.Skip(lineIndex + 1).Any(l => l.TrimStart().StartsWith("class " + className) && TextUtil.IndexOfWord(l, className, 0, true) > -1);
        return (readOnlyClasses.Contains(className) || declaredLater) && StoreDefinition(lines, lineIndex, className, className + "::" + names[^1]);
    }

    private static bool StoreDefinition(List<string> lines, int lineIndex, string className, string qualified)
    {
        // "Circle::area" becomes "Circle.area" in the stored header.
        string definition = lines[lineIndex].Trim().Replace(qualified, qualified.Replace("::", "."));
        string pending = CPlusToPythonLogic.OrphanedMethodImplementations.OrphanedMethodImplementation + qualified.Substring(className.Length + 2);
        if (!CPlusToPythonLogic.OrphanedMethodImplementations.StoreOrphanedMethodImplementation(ref definition, ref pending, lines, lineIndex)) return false;
        lines[lineIndex] = "ignore";
        return true;
    }

    // "int Counter::count = 0;" at file level -> "Counter.count = 0" after the code
    private bool TryStaticMemberDefinition(string text)
    {
        int scope = text.IndexOf("::");
        int equals = text.IndexOf('=');
        // This needs '=' after "::" and no '(' before it, so calls and function definitions are
        // rejected.
        if (scope < 0 || equals < scope || !text.EndsWith(';') || text.Substring(0, scope).Contains('(')) return false;
        string left = text.Substring(0, equals).Trim();
        string qualifiedName = left.Substring(left.LastIndexOf(' ') + 1);
        if (!qualifiedName.Contains("::") || qualifiedName.Contains('(')) return false;
        // The line is deferred because the class must be defined before the assignment runs.
        Deferred.Lines.Add(qualifiedName.Replace("::", ".") + " = " + text.Substring(equals + 1).TrimEnd(';').Trim());
        return true;
    }

    private void OpenScope(Scope scope, string text)
    {
        // A header whose '{' is on the next line waits in pendingScope until that brace arrives.
        if (text.EndsWith('{')) scopes.Push(scope);
        else pendingScope = scope;
    }

    private static int MatchingParen(string text, int open)
    {
        int depth = 0;
        for (int i = open; i < text.Length; i++)
        {
            // Parentheses inside literals are counted too; an unbalanced list gives -1.
            if (text[i] == '(') depth++;
            else if (text[i] == ')' && --depth == 0) return i;
        }
        return -1;
    }

    private static string NextCodeLine(List<string> lines, int lineIndex)
    {
        for (int i = lineIndex + 1; i < lines.Count; i++)
            if (!string.IsNullOrWhiteSpace(lines[i]) && lines[i] != "ignore") return lines[i].Trim();
        // "" is returned when no code line follows.
        return "";
    }
}
