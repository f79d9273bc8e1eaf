using System.Collections.Generic;
using System.Text;

// The members that UserMemberRegistry keeps (methods, constructors, fields, global variables) and the rewriting
// of their references into Python: instance members through 'self', static and global ones through their owner.

internal enum MemberNameConflict
{
    None,
    MemberNamedSameAsNestedType
}

internal enum NameCasing
{
    None,
    Unchanged
}

internal sealed class MethodParameter
{
    public string Name { get; }
    public string TypeName { get; }
    public string DefaultValue { get; }
    public bool IsArray { get; }

    // the parameter as a Python method header writes it: its name, and its default value
    public string PythonText => Name + (DefaultValue.Length > 0 ? "=" + DefaultValue : "");

    public MethodParameter(string name, string typeName, string defaultValue, bool isArray = false)
    {
        Name = name;
        TypeName = typeName;
        DefaultValue = defaultValue;
        IsArray = isArray;
    }

    // the parameters of a C++ parameter list ("int a, const char* b = nullptr"), named by Common.GetParameterNames
    // ("args" for '...' and a function pointer, which it gives no name)
    public static List<MethodParameter> Parse(string parameterList)
    {
        var parameters = new List<MethodParameter>();
        // The list is split at top-level commas, so the commas inside template arguments stay in
        // their parameter.
        List<string> items = Conversion.GetSameLevelItemsList(parameterList, ",", true);
        // The names are read from the whole list and indexed like items, which is why 'void' and
        // empty items are skipped without shifting i.
        IReadOnlyList<string> names = Common.GetParameterNames("(" + parameterList + ")");
        for (int i = 0; i < items.Count; i++)
        {
            string parameter = items[i];
            if (parameter.Length == 0 || parameter == "void")
                continue;
            int equals = parameter.IndexOf('=');
            // The declarator is the text before '=' and before the first '['. For example, 'int
            // a[3] = {}' gives 'int a'.
            string declarator = (equals > -1 ? parameter.Substring(0, equals) : parameter).Split('[')[0].TrimEnd();
            string name = i < names.Count && names[i].Length > 0 ? names[i] : "args";
            // The type is the declarator minus its trailing name, so 'const char* b' gives 'const
            // char*'. When the declarator does not end with the name, the whole declarator is the
            // type.
            parameters.Add(new MethodParameter(name, declarator.EndsWith(name) ? declarator.Substring(0, declarator.Length - name.Length).Trim() : declarator,
                equals > -1 ? parameter.Substring(equals + 1).Trim() : "", parameter.Contains('[')));
        }
        return parameters;
    }
}

internal sealed class BaseTypeReference
{
    public string FullName { get; }

    public BaseTypeReference(string fullName)
    {
        FullName = fullName;
    }
}

internal sealed class ResolvedType
{
    public string FullName { get; }

    public ResolvedType(string fullName)
    {
        FullName = fullName;
    }
}

// the namespace and class of the code being converted, as the scope tracker follows them
internal sealed class CurrentScope
{
    public static CurrentScope Instance { get; } = new CurrentScope();

    private static CPlusToPythonLogic.TypeScopeTracker Tracker => CPlusToPythonLogic.TypeScopeTracker.CurrentInstance;

    /// <summary>
    /// The dotted container name is written with '::' separators.
    /// </summary>
    public string Namespace => Tracker.ContainerFullName.Replace(".", "::");
    public string ClassName => Tracker.TypeFullName;
    /// <summary>
    /// Empty outside a type.
    /// </summary>
    public string ClassFullName => Tracker.QualifiedTypeName.Length > 0 && Tracker.TypeDepth > 0 ? Tracker.QualifiedTypeName : "";

    public string GetDottedNamespace() => Tracker.ContainerFullName;

    // the access in force where the member being registered is declared ("public", "protected", "private")
    public string Access { get; set; } = "public";
}

// Python keeps the C++ names (as the samples show), private members take a leading '_' and the accessors of a
// __declspec property take its get_/set_ names; custom names come from Options.Renamer
internal static class PythonNaming
{
    public static NameCasing EnumMemberCasing { get; set; } = NameCasing.Unchanged;

    /// <summary>
    /// Reads Access at the time of the call, so a name must be converted while Access still holds
    /// the access of that member's declaration.
    /// </summary>
    private static string Private(string name) => CurrentScope.Instance.Access == "private" ? "_" + name : name;

    /// <summary>
    /// A __declspec accessor name takes precedence over the private '_' prefix.
    /// </summary>
    public static string ConvertMethodName(string name, bool isStatic) => SourcePreparation.DeclspecAccessorName(name) ?? Private(name);

    /// <summary>
    /// A static field keeps its name even when it is private.
    /// </summary>
    public static string ConvertFieldName(string name, bool isConstant, bool isStatic) => isStatic ? name : Private(name);

    /// <summary>
    /// Global variables and enum members keep their C++ names.
    /// </summary>
    public static string ConvertGlobalVariableName(string name, bool isConstant) => name;

    public static void ConvertEnumMemberName(string name, out string convertedName) => convertedName = name;
}

internal static class IdentifierReader
{
    // the last dotted segment ("geo.shapes" gives "shapes"); 'end' -1: the whole name
    public static string LastSegment(string fullName, int end)
    {
        // An end of -1 or past the length takes the whole name. With no dot, LastIndexOf gives -1,
        // so the whole name is returned.
        string name = end > -1 && end < fullName.Length ? fullName.Substring(0, end) : fullName;
        return name.Substring(name.LastIndexOf('.') + 1);
    }

    /// <summary>
    /// Empty unless the character at start is a letter or '_'.
    /// </summary>
    public static string ReadIdentifierAt(string line, int start) => CPlusTypeConversion.CPlusGetChar(line, start) is char c && CPlusCharacterSupport.IsLetterOrUnderscore(c) ? IdentifierHelper.GetSymbolFollowingIndex(line, start) : "";

    // a (qualified, templated) type name after white space: "geo::Box<int>"
    public static string ReadTypeNameAt(string line, int start)
    {
        // Only spaces are skipped, not tabs.
        while (start < line.Length && line[start] == ' ')
            start++;
        int end = start;
        while (end < line.Length)
        {
            // Dots, '::' and a matched '<...>' continue the name. An unmatched '<' or any other
            // character ends it.
            if (CPlusTypeConversion.IsIdentifierChar(line[end]) || line[end] == '.')
                end++;
            else if (line[end] == ':' && end + 1 < line.Length && line[end + 1] == ':')
                end += 2;
            else if (line[end] == '<' && CSharpTypeConversion.CPlusIndexOfMatchingRightAngleBracket(line, end) is int close and > -1)
                end = close + 1;
            else
                break;
        }
        return line.Substring(start, end - start);
    }
}

internal static class CodeSearch
{
    public static bool MatchesAt(string text, int index, string value, bool skipWhitespace, bool wholeWord) => CPlusTypeConversion.CPlusStartsWithAny(text, index, value, skipWhitespace, wholeWord);

    public static int IndexOfToken(string text, string token, int start, bool skipLiterals) => CPlusTypeConversion.Find(text, token, start, skipLiterals, true);

    public static int IndexOfCharOutsideLiterals(string text, char c, int start) => CPlusTypeConversion.CSharpIndexOf(text, c, start);
}

internal static class ConversionWarnings
{
    public static void Add(object warning) => ConversionProgress.AddConverterComment(warning);
}

// Python has no overloads: the main pass writes the task comment at each of a class's constructors where there are
// several (ClassDeclaration.ConstructorCount), so registering them reports nothing
internal static class OverloadTracker
{
    public static void RegisterMethod(UserMethod method, Dictionary<string, List<UserMethod>> methodsByClass, string prefix)
    {
    }

    public static void RegisterConstructor(UserConstructor constructor, Dictionary<string, List<UserConstructor>> constructorsByClass)
    {
    }
}

internal static class MemberListPruner
{
    // forgets the global variables declared at or after the line (the part of the file converted again)
    public static void PruneFromLine(int lineIndex, List<UserField> variables) => variables.RemoveAll(variable => variable.Line >= lineIndex);
}

internal static class GlobalVariableList
{
    public static void RemoveByName(string name, List<UserField> variables) => variables.RemoveAll(variable => variable.Name == name);
}

internal static class TypeNameMatcher
{
    // does "geo.Box" name the type written as "Box", "geo::Box" or "Box<int>"?
    public static bool MatchesTypeName(string fullName, string typeName)
    {
        // The written name is stripped of its template arguments and then must equal the full name
        // or be its last dotted part. "geo.Box" matches "Box" but not "oBox".
        string written = ExpressionParser.StripTemplateArguments(typeName).Replace("::", ".");
        return fullName == written || fullName.EndsWith("." + written);
    }
}

internal static class ScopeResolver
{
    // a nested type is reachable by its simple name only from inside its outer class
    public static bool IsAccessible(string typeName, string fullName)
    {
        int dot = fullName.LastIndexOf('.');
        // Names that are already qualified, and types that are not nested, are always reachable.
        if (dot == -1 || typeName.Contains("::") || typeName.Contains('.'))
            return true;
        string outer = fullName.Substring(0, dot);
        // When the part before the last dot is not a registered type (a namespace, say), the name
        // is reachable.
        return !UserMemberRegistry.Instance.TypeExists(outer) || CurrentScope.Instance.ClassFullName.StartsWith(outer);
    }
}

internal static class ExpressionTypeResolver
{
    // the user type an expression stands for: a type name itself, 'this', or a parameter, local, field ('this->f' too) or
    // global variable of a user type
    public static ResolvedType Resolve(string expression, out bool isTypeName)
    {
        // '::' and '->' both become '.', so every form of access looks the same.
        string name = expression.Trim().Replace("::", ".").Replace("->", ".");
        isTypeName = UserMemberRegistry.Instance.TypeExists(name);
        if (isTypeName)
            return new ResolvedType(name);
        // 'this' or 'self' outside a class gives null.
        if (name is "this" or "self")
            return CurrentScope.Instance.ClassFullName.Length > 0 ? new ResolvedType(CurrentScope.Instance.ClassFullName) : null;
        // 'this.f' and 'self.f' are looked up by the field name alone. PointerStatements is asked
        // only about plain names.
        string field = name.StartsWith("this.") || name.StartsWith("self.") ? name.Substring(5) : "";
        string typeName = field.Length > 0 ? "" : PointerStatements.ObjectType(name);
        if (typeName.Length == 0)
            typeName = UserMemberRegistry.Instance.FindVariableType(field.Length > 0 ? field : name);
        // const, pointer and reference marks and template arguments are removed, so 'const
        // geo::Box<int>*' gives 'geo.Box'.
        string bare = ExpressionParser.StripTemplateArguments(typeName.Replace("const ", "").Trim().TrimEnd('*', '&', ' ')).Replace("::", ".");
        return bare.Length > 0 && UserMemberRegistry.Instance.TypeExists(bare) ? new ResolvedType(bare) : null;
    }
}

// rewrites references of one member name in a line
internal static class MemberReference
{
    // replaces each unqualified reference (not reached through an object, not declared there) of 'name';
    // 'call' tells whether the references are calls; "this->name" and "this.name" count as unqualified, and are
    // the only ones replaced where a local variable hides the member ('context' knows the method's locals)
    public static bool Replace(ref string line, string name, string replacement, bool call, ConversionContext context = null)
    {
        // Whether a local hides the member is decided once for the whole line.
        bool hidden = context != null && context.HidesMember(line, name);
        bool changed = false;
        int index = -1;
        while ((index = CPlusTypeConversion.Find(line, name, index + 1, true, true)) > -1)
        {
            // On cancel the line may be left partly rewritten.
            if (AppCore.CancelRequested)
                break;
            string before = line.Substring(0, index).TrimEnd();
            int start = index;
            // The 'this->' or 'this.' goes into the replaced span, so 'this->x' becomes 'self.x'
            // and not 'this->self.x'.
            if (before.EndsWith("this->") || before.EndsWith("this."))
                start = before.LastIndexOf("this", System.StringComparison.Ordinal);
            else if (hidden || before.EndsWith('.') || before.EndsWith("->") || before.EndsWith("::") || before.EndsWith('~'))
                continue;
            // The call flag must agree with a following '(', so a field and a method of the same
            // name are told apart.
            if ((WordSearch.NextNonBlankChar(line, index + name.Length) == '(') != call)
                continue;
            // A declaration at this spot, such as a local 'int count = 0', is not a reference to
            // the member.
            if (start == index && ExpressionParser.DeclaresNameAt(line, index))
                continue;
            line = StringEdit.Replace(line, start, index + name.Length - start, replacement);
            // The search resumes after the replacement, so a replacement that contains the name
            // ('self.x') is not found again.
            index = start + replacement.Length - 1;
            changed = true;
        }
        return changed;
    }

    // renames 'name' where it is reached through an object of the class being converted ("other.m_x" gives "other._m_x"), or
    // through the class itself when it is static ("Point::make()"): the registry's conversion of qualified members leaves that
    // class's members to the class's own conversion
    public static void RenameOnObjectsOfClass(ref string line, string name, string finalName, bool call, bool isStatic)
    {
        // Nothing is done when the final name is the same as the name.
        for (int index = TextUtil.IndexOfWord(line, name, 0, true); index > -1 && finalName != name; index = TextUtil.IndexOfWord(line, name, index + 1, true))
        {
            bool isTypeName = true;
            // The qualifier is the index of the '.' or '::' right before the name, and -1 when
            // there is none.
            int qualifier = index > 0 && line[index - 1] == '.' ? index - 1 : index > 1 && line.Substring(index - 2, 2) == "::" ? index - 2 : -1;
            ResolvedType type = qualifier > 0 ? ExpressionTypeResolver.Resolve(ExpressionParser.GetExpressionBefore(line, qualifier, ExpressionOptions.None), out isTypeName) : null;
            // Renames only through an object of the class being converted, or, for a static
            // member, through the class itself.
            if ((!isTypeName || isStatic) && type?.FullName == CurrentScope.Instance.ClassFullName)
                Rename(ref line, ref index, name, finalName, call);
        }
    }

    // renames the member that starts at 'start' ("obj.name"); 'start' moves past it
    public static bool Rename(ref string line, ref int start, string name, string newName, bool call)
    {
        // Fails unless the whole word starts at start and its being a call agrees with call.
        if (!CPlusTypeConversion.CPlusStartsWithAny(line, start, name, false, true) || (WordSearch.NextNonBlankChar(line, start + name.Length) == '(') != call)
            return false;
        line = StringEdit.Replace(line, start, name.Length, newName);
        start += newName.Length;
        return true;
    }

    public static string NameOrFinal(string name, string finalName) => finalName.Length > 0 ? finalName : name;

    // the first commit's converter of the calls of a method or constructor of these parameters (CallArgumentConverter):
    // it matches a call by its argument count and converts each argument for its parameter's type (ParameterTypeInfo, ArgumentValueConverter), so
    // that the address of a variable passed to a pointer parameter is the variable itself
    public static CPlusToPythonLogic.CallArgumentConverter CallConverter(string name, string ownerName, IReadOnlyList<MethodParameter> parameters)
    {
        var types = new List<CPlusToPythonLogic.ParameterTypeInfo>();
        int required = 0, most = 0;
        foreach (MethodParameter parameter in parameters ?? [])
        {
            string type = parameter.TypeName.Replace("const ", "").Trim();
            // The trailing marks with their spaces removed, so 'char * &' gives '*&'.
            string marks = type.Substring(type.TrimEnd('*', '&', ' ').Length).Replace(" ", "");
            CPlusToPythonLogic.ExpressionHelper.SplitTypeName(type.TrimEnd('*', '&', ' '), out string typeName, out string templateArguments, out _);
            // Only pointer marks are passed, so a reference alone gives "".
            types.Add(new CPlusToPythonLogic.ParameterTypeInfo(typeName, templateArguments, marks.Contains('*') ? marks : "", false, false, marks.Contains('*'), false, "", parameter.DefaultValue));
            // required is the position of the last parameter without a default, not counting
            // '...'. For example, (int a, int b = 1) gives required 1 and most 2.
            required = parameter.DefaultValue.Length == 0 && typeName != "..." ? types.Count : required;
            // Once a '...' appears, most stays -1 for the rest of the list, meaning no upper
            // bound.
            most = typeName == "..." || most < 0 ? -1 : types.Count;
        }
        return new CPlusToPythonLogic.CallArgumentConverter(name, ownerName, false, required, most, types);
    }

    // the calls of 'name' that Replace would replace have their arguments converted for the parameters
    public static void ConvertArguments(ref string line, string name, CPlusToPythonLogic.CallArgumentConverter call, StringBuilder output, List<string> extraLines, ref int lineIndex)
    {
        for (int index = TextUtil.IndexOfWord(line, name, 0, true); index > -1; index = TextUtil.IndexOfWord(line, name, index + 1, true))
        {
            string before = line.Substring(0, index).TrimEnd();
            // Converts the same occurrences that Replace rewrites: unqualified names or names
            // after 'this'.
            if (before.EndsWith("this->") || before.EndsWith("this.") || !(before.EndsWith('.') || before.EndsWith("->") || before.EndsWith("::")))
                call.ConvertCallArguments(ref line, name, index, output, extraLines, ref lineIndex, false, new FunctionBodyState());
        }
    }
}

internal sealed class UserMethod
{
    public MemberDescriptor Declaration { get; }
    public string OwnerName { get; }
    public string OwnerFullName { get; }
    public bool IsGlobal { get; }
    public IReadOnlyList<MethodParameter> Parameters { get; }
    public string AccessModifier { get; }
    public MemberNameConflict Conflict { get; }
    public string FinalName { get; }
    private readonly CPlusToPythonLogic.CallArgumentConverter call;

    public UserMethod(string name, string ownerName, string ownerFullName, bool isStatic, bool isVirtual, bool isGlobal, int startLine, int endLine,
        IReadOnlyList<MethodParameter> parameters, bool isConst, string returnType, string accessModifier, string comment, bool isInline, bool keepOriginalName,
        bool isOverride, bool isTemplate, TypeKind ownerKind, MemberNameConflict conflict, string finalName, bool hasBody, bool isDeleted)
    {
        Declaration = new MemberDescriptor(name, isStatic, DeclarationSource.UserCode, accessModifier != "private");
        OwnerName = ownerName;
        OwnerFullName = ownerFullName;
        IsGlobal = isGlobal;
        Parameters = parameters;
        AccessModifier = accessModifier;
        Conflict = conflict;
        // An empty finalName falls back to the C++ name.
        FinalName = MemberReference.NameOrFinal(name, finalName);
        call = MemberReference.CallConverter(name, ownerName, parameters);
    }

    /// <summary>
    /// A global in "Globals" is called by its name alone, and any other global through its owner. A
    /// static method, or any method called from a static method, goes through its owner; everything
    /// else goes through 'self'.
    /// </summary>
    private string Target(string ownerName, bool inStaticMethod) =>
        IsGlobal ? (ownerName == "Globals" ? FinalName : ownerName + "." + FinalName) : Declaration.IsStatic || inStaticMethod ? ownerName + "." + FinalName : "self." + FinalName;

    // unqualified calls inside the owner: "area()" becomes "self.area()", a static method's "Owner.area()"
    public void ConvertMethodCalls(ref string line, string ownerName, StringBuilder output, List<string> extraLines, ref int lineIndex, bool inStaticMethod, bool inConstructor, ConversionContext context)
    {
        // Arguments are converted before Replace, while the call still has its C++ name, and only
        // where no local hides the method.
        if (context == null || !context.HidesMember(line, Declaration.Name))
            MemberReference.ConvertArguments(ref line, Declaration.Name, call, output, extraLines, ref lineIndex);
        MemberReference.Replace(ref line, Declaration.Name, Target(ownerName, inStaticMethod), true, context);
        MemberReference.RenameOnObjectsOfClass(ref line, Declaration.Name, FinalName, true, Declaration.IsStatic);
    }

    // static methods of the outer class called from a nested class
    public void ConvertOuterClassMethodCalls(ref string line, string outerClassName, string qualifier, StringBuilder output, List<string> extraLines, ref int lineIndex, bool inStaticMethod, bool inConstructor, ConversionContext context)
    {
        if (Declaration.IsStatic)
            MemberReference.Replace(ref line, Declaration.Name, IdentifierReader.LastSegment(outerClassName, -1) + "." + FinalName, true, context);
    }

    // "obj.area()" with a renamed method
    public bool ConvertQualifiedCall(ref string line, ref int memberStart, string ownerName, StringBuilder output, List<string> extraLines, ref int lineIndex, bool inStaticMethod, bool inConstructor, ConversionContext context) =>
        MemberReference.Rename(ref line, ref memberStart, Declaration.Name, FinalName, true);
}

internal sealed class UserConstructor
{
    public MemberDescriptor Declaration { get; }
    public string ClassFullName { get; }
    public bool IsPrivate { get; }
    public IReadOnlyList<MethodParameter> Parameters { get; }
    private readonly CPlusToPythonLogic.CallArgumentConverter call;

    public UserConstructor(string className, string classFullName, bool isPrivate, int startLine, int endLine, IReadOnlyList<MethodParameter> parameters)
    {
        Declaration = new MemberDescriptor(className, false, DeclarationSource.UserCode, !isPrivate);
        ClassFullName = classFullName;
        IsPrivate = isPrivate;
        Parameters = parameters;
        call = MemberReference.CallConverter(className, classFullName, parameters);
    }

    // a delegating "this(...)" call of these parameters becomes "self.__init__(...)"
    public bool ConvertThisCall(ref string line, int thisIndex, StringBuilder output, List<string> extraLines, ref int lineIndex, bool inStaticMethod, ConversionContext context)
    {
        // 'this' becomes 'self.__init__' only when the arguments match these parameters.
        if (!call.ConvertThisCallArguments(ref line, thisIndex, output, extraLines, ref lineIndex, inStaticMethod, new FunctionBodyState()))
            return false;
        line = StringEdit.Replace(line, thisIndex, "this".Length, "self.__init__");
        return true;
    }

    // a base class constructor call "base(...)" of these parameters becomes "super().__init__(...)"
    public bool ConvertBaseCall(ref string line, int baseIndex, string baseFullName, StringBuilder output, List<string> extraLines, ref int lineIndex, bool inStaticMethod, ConversionContext context)
    {
        // 'base' is replaced in a copy, so the line changes only when the arguments match.
        string super = StringEdit.Replace(line, baseIndex, "base".Length, "super");
        if (!call.ConvertBaseCallArguments(ref super, baseIndex, baseFullName, output, extraLines, ref lineIndex, inStaticMethod, new FunctionBodyState()))
            return false;
        // 'super' followed by '().__init__' gives 'super().__init__(...)'.
        line = super.Insert(baseIndex + "super".Length, "().__init__");
        return true;
    }

    // "new Box(1, 2)" of these parameters becomes "Box(1, 2)" ('typeNameStart' is just after "new")
    public bool ConvertNewExpression(ref string line, string typeName, int typeNameStart, StringBuilder output, List<string> extraLines, ref int lineIndex, bool inStaticMethod, ConversionContext context)
    {
        int start = typeNameStart;
        // The spaces after 'new' are skipped to reach the type name.
        while (start < line.Length && line[start] == ' ')
            start++;
        if (!call.ConvertCallArguments(ref line, typeName, start, output, extraLines, ref lineIndex, inStaticMethod, new FunctionBodyState()))
            return false;
        // Removes 'new' and the spaces after it, so 'new Box(1)' becomes 'Box(1)'.
        int newIndex = typeNameStart - Keywords.NewKeyword.Length;
        line = line.Remove(newIndex, start - newIndex);
        return true;
    }
}

internal sealed class UserField
{
    public string Name { get; }
    public bool IsMember { get; }
    public string OwnerName { get; }
    public string OwnerFullName { get; }
    public bool IsStatic { get; }
    public string TypeName { get; }
    public bool IsGlobal { get; }
    public TypeKind TypeKind { get; }
    public bool IsPointer { get; }
    public int Line { get; }
    public bool IsConstant { get; }
    public MemberNameConflict Conflict { get; }
    public string FinalName { get; }

    public UserField(string name, bool isMember, string ownerName, string ownerFullName, bool isStatic, bool isReadOnly, string typeName, bool isGlobal, bool isArray,
        bool isPointer, TypeKind typeKind, int line, bool hasInitializer, string initializer, string comment, int arraySize, bool isConstant, MemberNameConflict conflict,
        string finalName)
    {
        Name = name;
        IsMember = isMember;
        OwnerName = ownerName;
        OwnerFullName = ownerFullName;
        IsStatic = isStatic;
        TypeName = typeName;
        IsGlobal = isGlobal;
        TypeKind = typeKind;
        IsPointer = isPointer;
        Line = line;
        IsConstant = isConstant;
        Conflict = conflict;
        FinalName = MemberReference.NameOrFinal(name, finalName);
    }

    // unqualified references inside the owner: instance fields through 'self', static fields, enum members and
    // namespace variables through their owner
    public void ConvertFieldReferences(ref string line, string ownerName, List<string> extraLines, ref int lineIndex, StringBuilder output, bool inStaticMethod, bool inConstructor, ConversionContext context)
    {
        // An empty ownerName falls back to the field's own owner.
        string owner = ownerName.Length > 0 ? ownerName : OwnerName;
        if (IsStatic && !IsGlobal)
        {
            // a static field is reached through its class, where no local variable hides it
            if (context == null || !context.HidesMember(line, Name))
                new StaticMemberInfo(Name, false, IsPointer, false, 0, 0, true, IsConstant, DeclarationSource.UserCode, true).QualifyReferences(ref line, "", owner, false);
            // After qualifying, 'Owner.name' takes the renamed field's final name.
            if (FinalName != Name)
                line = TextUtil.ReplaceAll(line, owner + "." + Name, owner + "." + FinalName, true, true);
            return;
        }
        // Inside a static method an instance field gets its final name alone, without 'self.'.
        MemberReference.Replace(ref line, Name, IsGlobal ? owner + "." + FinalName : inStaticMethod ? FinalName : "self." + FinalName, false, context);
        MemberReference.RenameOnObjectsOfClass(ref line, Name, FinalName, false, false);
    }

    public void ConvertOuterClassFieldReferences(ref string line, string outerClassName, string qualifier, List<string> extraLines, ref int lineIndex, StringBuilder output, bool inStaticMethod, bool inConstructor, ConversionContext context)
    {
        // Only static fields and globals are reachable from a nested class by name.
        if (IsStatic || IsGlobal)
            MemberReference.Replace(ref line, Name, IdentifierReader.LastSegment(outerClassName, -1) + "." + FinalName, false, context);
    }

    // a global variable takes its new name, where it is declared (outside any function) and where it is used
    public void ConvertGlobalVariableReferences(ref string line, List<string> extraLines, ref int lineIndex, StringBuilder output, bool inStaticMethod, bool inConstructor, ConversionContext context)
    {
        if (FinalName == Name)
            return;
        // The declaration is looked for only at file level, and only at the first whole-word
        // occurrence.
        int declared = context != null && context.AtFileLevel ? TextUtil.IndexOfWord(line, Name, 0, true) : -1;
        if (declared > -1 && ExpressionParser.DeclaresNameAt(line, declared))
            line = StringEdit.Replace(line, declared, Name.Length, FinalName);
        MemberReference.Replace(ref line, Name, FinalName, false, context);
    }

    public bool ConvertQualifiedReference(ref string line, ref int memberStart, string ownerName, List<string> extraLines, ref int lineIndex, StringBuilder output, bool inStaticMethod, bool inConstructor, ConversionContext context) =>
        MemberReference.Rename(ref line, ref memberStart, Name, FinalName, false);
}

// the user types, methods, constructors, fields and global variables found in the code
internal abstract class CodeModelRegistry
{
    private readonly Dictionary<string, UserTypeInfo> types = new();

    protected Dictionary<string, List<UserMethod>> MethodsByClass { get; } = new();
    protected Dictionary<string, List<UserConstructor>> ConstructorsByClass { get; } = new();
    protected Dictionary<string, List<UserField>> FieldsByClass { get; } = new();
    protected List<UserField> GlobalVariables { get; } = new();

    public void AddType(string name, string fullName, int templateParameterCount, TypeKind kind, List<BaseTypeReference> baseTypes)
    {
        var templateParameters = new List<string>();
        for (int i = 0; i < templateParameterCount; i++)
            templateParameters.Add("T" + (i + 1));
        // Keyed by full name, so a later type with the same full name replaces the earlier one.
        // The dots in base names turn back into '::'.
        types[fullName] = new RegisteredTypeInfo(name, fullName, kind == TypeKind.EnumType ? TypeScopeKind.Enum : TypeScopeKind.Class, templateParameters, kind,
            baseTypes?.ConvertAll(baseType => new TypeNameText(baseType.FullName.Replace(".", "::"))));
    }

    /// <summary>
    /// Keyed by full name; a later declaration replaces an earlier one.
    /// </summary>
    private readonly Dictionary<string, ClassDeclaration> declarations = new();

    // a new file: nothing of the last one is known
    public void Clear()
    {
        types.Clear();
        declarations.Clear();
        MethodsByClass.Clear();
        ConstructorsByClass.Clear();
        FieldsByClass.Clear();
        GlobalVariables.Clear();
    }

    public void AddDeclaration(ClassDeclaration declaration) => declarations[declaration.FullName] = declaration;

    public ClassDeclaration FindDeclaration(string fullName) => declarations.GetValueOrDefault(fullName);

    /// <summary>
    /// Gives the first method of that name, whatever its parameter count.
    /// </summary>
    public UserMethod FindMethod(string ownerFullName, string name) => MethodsByClass.GetValueOrDefault(ownerFullName)?.Find(method => method.Declaration.Name == name);

    public UserField FindField(string ownerFullName, string name) => FieldsByClass.GetValueOrDefault(ownerFullName)?.Find(field => field.Name == name);

    public bool TypeExists(string fullName) => types.ContainsKey(fullName);

    /// <summary>
    /// The template parameter count must match as well as the name.
    /// </summary>
    public bool TypeExists(string fullName, int templateParameterCount) => types.TryGetValue(fullName, out UserTypeInfo type) && type.TemplateParameterCount == templateParameterCount;

    public UserTypeInfo FindTypeByFullName(string fullName, int templateParameterCount) => TypeExists(fullName, templateParameterCount) ? types[fullName] : null;

    // a type by its written name, from the current class outwards
    public UserTypeInfo FindType(string typeName, int lineIndex)
    {
        // Tried from the innermost class outwards. Inside 'geo.Shape', 'Box' is tried as
        // 'geo.Shape.Box', then 'geo.Box', then 'Box'.
        string name = ExpressionParser.StripTemplateArguments(typeName).Replace("::", ".");
        string scope = CurrentScope.Instance.ClassFullName;
        while (true)
        {
            if (types.TryGetValue(scope.Length > 0 ? scope + "." + name : name, out UserTypeInfo type))
                return type;
            if (scope.Length == 0)
                return null;
            scope = scope.Contains('.') ? scope.Substring(0, scope.LastIndexOf('.')) : "";
        }
    }

    public bool GlobalVariableExists(string name) => GlobalVariables.Exists(variable => variable.Name == name);

    // the declared type of a global variable or field of that name (a field's Python name too: "self._next")
    public string FindVariableType(string name)
    {
        // Global variables are searched first, then the fields of every class, stopping at the
        // first class that holds a match.
        UserField found = GlobalVariables.Find(variable => variable.Name == name);
        if (found == null)
            foreach (List<UserField> fields in FieldsByClass.Values)
                if ((found = fields.Find(field => field.Name == name || field.FinalName == name)) != null)
                    break;
        return found?.TypeName ?? "";
    }

    // "ns::Outer::member" gives "ns", "Outer" and "member" (a known type decides where the namespace ends)
    public void ParseQualifiedName(string qualifiedName, out string namespaceName, out string className, out string memberName)
    {
        // Both '.' and '::' are accepted as separators.
        string[] parts = qualifiedName.Replace(".", "::").Split("::");
        memberName = parts[parts.Length - 1];
        namespaceName = "";
        className = "";
        for (int i = 0; i < parts.Length - 1; i++)
        {
            string candidate = string.Join(".", parts, 0, i + 1);
            // Once a prefix names a known type, every later part before the member belongs to the
            // class. With 'ns.Outer' registered, 'ns::Outer::Inner::m' gives 'ns', 'Outer.Inner'
            // and 'm'. A single part gives only the member name.
            if (types.ContainsKey(candidate) || className.Length > 0)
                className += (className.Length > 0 ? "." : "") + parts[i];
            else
                namespaceName += (namespaceName.Length > 0 ? "::" : "") + parts[i];
        }
    }
}
