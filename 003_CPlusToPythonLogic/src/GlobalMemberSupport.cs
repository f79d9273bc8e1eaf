using System.Collections.Generic;
using System.Text;

// The pieces GlobalMember works with: its signature and type, the scopes it is referenced from, and the
// matching and rewriting of its references.

internal enum ReferenceScope
{
    Global,
    ClassLevel
}

internal enum DeclarationOrigin
{
    Declaration,
    Definition
}

internal sealed class MemberSignature
{
    public string Name { get; }
    public bool IsVariable { get; }
    public bool IsExcluded { get; set; }
    public bool IsTemplate { get; }
    public int FirstLine { get; }
    public int LastLine { get; }
    public bool IsStaticClassMember { get; set; }
    public bool IsConst { get; }
    public bool IsArray { get; }
    public int TemplateParameterCount { get; set; }

    public MemberSignature(string name, bool hasReturnType, bool isExcluded, bool isTemplate, int firstLine, int lastLine, bool isStaticClassMember, bool isConst, bool isArray)
    {
        Name = name;
        // A member without a return type counts as a variable.
        IsVariable = !hasReturnType;
        IsExcluded = isExcluded;
        IsTemplate = isTemplate;
        FirstLine = firstLine;
        LastLine = lastLine;
        IsStaticClassMember = isStaticClassMember;
        IsConst = isConst;
        IsArray = isArray;
        // A template starts with one parameter; the settable count lets a caller put the real
        // number in later.
        TemplateParameterCount = isTemplate ? 1 : 0;
    }
}

internal sealed class TypeSpecifier
{
    public bool IsArray { get; }

    public TypeSpecifier(string typeName, string elementTypeName)
    {
        // Either name ending in ']' makes it an array: 'int[4]' or an element type 'int[]'.
        IsArray = typeName.TrimEnd().EndsWith(']') || elementTypeName.TrimEnd().EndsWith(']');
    }
}

internal sealed class ConversionSettings
{
    public bool QualifyStaticMembers { get; set; } = true;
    public bool UseGlobalsClass { get; set; }
}

// the block depth of the statement being converted, with the class and namespace depth of the scope tracker
internal sealed class ScopeTracker
{
    /// <summary>
    /// One shared tracker. BlockDepth is set by callers, while class and namespace depth are read
    /// live from TypeScopeTracker.
    /// </summary>
    public static ScopeTracker Current { get; } = new ScopeTracker();

    public int BlockDepth { get; set; }
    public int ClassDepth => CPlusToPythonLogic.TypeScopeTracker.CurrentInstance.TypeDepth;
    public int NamespaceDepth => CPlusToPythonLogic.TypeScopeTracker.CurrentInstance.ContainerDepth;
}

internal static class OutputState
{
    // is the output written so far inside a class body (the last unindented line opens a class)?
    public static bool IsInClassBody(StringBuilder output)
    {
        // Blank lines and indented lines are skipped back to the last line that starts with a
        // non-blank. After 'class A:' and indented members it is true; after a 'def' line it is
        // false; for empty output it is false.
        string[] lines = output.ToString().Replace("\r\n", "\n").Split('\n');
        for (int i = lines.Length - 1; i >= 0; i--)
            if (lines[i].Length > 0 && !char.IsWhiteSpace(lines[i][0]))
                return lines[i].StartsWith("class ");
        return false;
    }
}

internal sealed class TypeCatalog
{
    public static TypeCatalog Current { get; } = new TypeCatalog();

    public TypeCategory GetCategory(string typeName)
    {
        // 'const ' is removed wherever it appears and trailing '&' is trimmed, so 'const
        // std::string&' gives 'std::string'; a '*' stays.
        string name = typeName.Replace("const ", "").Trim().TrimEnd('&', ' ');
        if (name == "char")
            return TypeCategory.Char;
        if (name is "std::string" or "string" or "char*" or "char *" or "std::wstring")
            return TypeCategory.String;
        // Archetypes are checked before the registry, and a function-pointer archetype gets its
        // own category.
        if (CPlusToPythonLogic.ClassNameExtensions.GetArchetype(name, 0) is CPlusToPythonLogic.Archetype archetype)
            return archetype.Kind == CPlusToPythonLogic.Archetype.FunctionPointerType ? TypeCategory.FunctionPointerType : TypeCategory.Object;
        // Any registered type, or a type whose short name is registered, is an Object; anything
        // else is Undetermined.
        return DeclarationRegistry.CurrentInstance.FindDeclaredTypeOrShortName(name) != null ? TypeCategory.Object : TypeCategory.Undetermined;
    }
}

internal sealed class TypeDescriptor
{
    public string TypeName { get; }
    public bool IsPointer { get; }
    public bool IsReference { get; }
    public TypeCategory Category { get; }
    public bool IsConst { get; }
    public string ElementTypeName { get; }
    public string Modifiers { get; }
    public IReadOnlyList<string> TemplateParameters { get; set; }

    public TypeDescriptor(string typeName, bool isPointer, bool isReference, TypeCategory category, bool isConst, string elementTypeName, string modifiers)
    {
        TypeName = typeName;
        IsPointer = isPointer;
        IsReference = isReference;
        Category = category;
        IsConst = isConst;
        ElementTypeName = elementTypeName;
        Modifiers = modifiers;
    }

    // a pointer used through '*' or '->' becomes a plain reference in Python: "*p" gives "p", "p->x" gives "p.x"
    public static void ConvertUsage(TypeDescriptor type, ref string line, bool skipLiterals, List<string> addedLines, ref int lineIndex, ref int start, ref int end,
        bool typeConversionOnly, bool isDeclaration)
    {
        // Only pointer uses are rewritten; a declaration keeps its '*'.
        if (!type.IsPointer || isDeclaration)
            return;
        // end is the index just after the name, so '->' must directly follow it. The edit lies
        // after the name, so start and end stay valid.
        if (end + 1 < line.Length && line[end] == '-' && line[end + 1] == '>')
            line = line.Remove(end, 2).Insert(end, ".");
        int star = start - 1;
        while (star >= 0 && line[star] == ' ')
            star--;
        // A star before a string-category pointer is left in place.
        if (star >= 0 && line[star] == '*' && type.Category != TypeCategory.String)
        {
            int before = star - 1;
            while (before >= 0 && line[before] == ' ')
                before--;
            // The star is removed only when nothing, or a character other than an identifier
            // character, ')' or ']', stands before it. 'a * p' stays; '= *p' gives '= p'. start
            // and end move left by one to keep pointing at the name.
            if (before < 0 || !(CPlusTypeConversion.IsIdentifierChar(line[before]) || line[before] == ')' || line[before] == ']'))
            {
                line = line.Remove(star, 1);
                start--;
                end--;
            }
        }
    }
}

internal static class ReferenceMatcher
{
    // is the name at 'position' a reference to the member (not a member of another object, not a declaration of its
    // own, qualified by nothing or by its owner, a scope it is declared in or a namespace in use)? gives its
    // qualifier, where the reference starts and ends, and its template arguments
    public static bool IsMatch(string line, string name, int position, ReferenceScope scope, string ownerName, int blockDepth, List<string> usingNamespaces,
        out string qualifier, out int qualifierStart, out int referenceEnd, out string templateArguments, bool isGlobalLookup, string scopeName,
        MemberSignature signature, bool isDeclaration, DeclarationSource origin, IReadOnlyList<CPlusToPythonLogic.ParameterTypeInfo> parameters,
        bool isDefined, bool isForwardDeclared, bool isMember, bool isStatic)
    {
        qualifier = "";
        qualifierStart = position;
        referenceEnd = position + name.Length;
        templateArguments = "";
        // The name must stand as a whole word exactly at position.
        if (position < 0 || WordSearch.IndexOfWord(line, name, position, true) != position)
            return false;
        string before = line.Substring(0, position).TrimEnd();
        // 'obj.count' and 'ptr->count' name a member of another object.
        if (before.EndsWith('.') || before.EndsWith("->"))
            return false;
        // Without '::', an unqualified name declared at this position ('int count') shadows the
        // member and does not match, unless the caller is looking at a declaration.
        if (before.EndsWith("::"))
        {
            qualifier = ExpressionParser.GetPrecedingExpression(before, before.Length - 2, ExpressionOptions.None).Trim();
            qualifierStart = before.Length - 2 - qualifier.Length;
            string dotted = qualifier.Replace("::", ".");
            // An empty qualifier ('::count') is accepted. Otherwise the qualifier must be the
            // owner or scope in dotted form, the tail of the owner ('B' for owner 'A.B'), or a
            // namespace in use, compared in '::' form. A null namespace list counts as empty.
            if (qualifier.Length > 0 && dotted != ownerName && dotted != scopeName && !ownerName.EndsWith("." + dotted) && !(usingNamespaces?.Contains(qualifier) ?? false))
                return false;
        }
        else if (!isDeclaration && IsDeclaredAt(line, position))
            return false;
        int open = line.IndexOfCallOpenParen(position, name, out templateArguments);
        // A variable must not be called and a function must be; a mismatch is not a reference.
        if (signature.IsVariable == (open > -1))
            return false;
        // A call's reference runs through its closing ')'; explicit template arguments without a
        // call extend the end past 'f<int>'.
        if (open > -1)
            referenceEnd = ParenthesisMatcher.FindClosing(line, open) + 1;
        else if (templateArguments.Length > 0)
            referenceEnd += templateArguments.Length;
        return referenceEnd > position;
    }

    // a declaration of the same name at the position ("int count" shadows a global count)
    private static bool IsDeclaredAt(string line, int position) => ExpressionParser.DeclaresNameAt(line, position);
}

internal static class StaticMemberQualifier
{
    // "Owner::name" becomes "Owner.name"
    public static void Qualify(ref string line, ref string qualifier, string name, string ownerName, ref int referenceEnd, ref int position)
    {
        // Only applies when the qualifier is non-empty and '::' stands right before the name.
        if (qualifier.Length == 0 || position < 2 || line.Substring(position - 2, 2) != "::")
            return;
        string dotted = qualifier.Replace("::", ".");
        int start = position - 2 - qualifier.Length;
        line = StringEdit.Replace(line, start, qualifier.Length + 2, dotted + ".");
        // 'A::B::x' with qualifier 'A::B' replaces 6 characters with 'A.B.' (4), so the shift is 2
        // and position and referenceEnd move left by 2.
        int shift = (qualifier.Length + 2) - (dotted.Length + 1);
        position -= shift;
        referenceEnd -= shift;
        qualifier = dotted;
    }
}

internal static class TemplateArgumentHelper
{
    // explicit template arguments written after the name ("max<int>(a, b)")
    public static string GetTemplateArguments(string line, int nameStart, int referenceEnd, IReadOnlyList<CPlusToPythonLogic.ParameterTypeInfo> parameters)
    {
        int open = line.IndexOf('<', nameStart);
        int paren = line.IndexOf('(', nameStart);
        // The '<' must come before any '(' and before referenceEnd, so 'f(a < b)' gives "". An
        // unmatched '<' also gives "".
        if (open == -1 || (paren > -1 && paren < open) || open >= referenceEnd)
            return "";
        int close = CSharpTypeConversion.CPlusIndexOfMatchingRightAngleBracket(line, open);
        return close == -1 ? "" : line.Substring(open, close - open + 1);
    }

    // puts the template arguments in place of the template parameters in the type names
    public static bool TrySubstitute(string templateArguments, IReadOnlyList<string> templateParameters, string qualifier, ref string typeName, ref string elementTypeName,
        ref string modifiers, bool keepQualifier)
    {
        // Text shorter than '<>' carries no arguments.
        if (templateParameters == null || templateParameters.Count == 0 || templateArguments.Length < 2)
            return false;
        List<string> arguments = StringExtensionsFor(templateArguments);
        bool changed = false;
        // Parameters and arguments pair by position; extras on either side are ignored.
        for (int i = 0; i < templateParameters.Count && i < arguments.Count; i++)
        {
            // All three texts are snapshotted, so the method reports true only when a substitution
            // actually changed something.
            string before = typeName + "|" + elementTypeName + "|" + modifiers;
            typeName = CPlusTypeConversion.CPlus_ReplaceWord(typeName, templateParameters[i], arguments[i], true, true);
            elementTypeName = CPlusTypeConversion.CPlus_ReplaceWord(elementTypeName, templateParameters[i], arguments[i], true, true);
            modifiers = CPlusTypeConversion.CPlus_ReplaceWord(modifiers, templateParameters[i], arguments[i], true, true);
            changed |= before != typeName + "|" + elementTypeName + "|" + modifiers;
        }
        return changed;
    }

    /// <summary>
    /// The text must start with '&lt;' and end with one closing character: '&lt;int, char&gt;'
    /// gives 'int, char'.
    /// </summary>
    private static List<string> StringExtensionsFor(string templateArguments) =>
        CPlusToPythonLogic.StringExtensions.SplitSimpleTypes(templateArguments.Trim().TrimStart('<').Substring(0, templateArguments.Trim().Length - 2));
}

internal static class IdentifierReplacer
{
    // a qualified name ("ns::count") at 'start' is written the Python way ("ns.count")
    public static void Replace(ref string line, string name, string qualifier, string simpleName, int start)
    {
        // The line is left untouched unless a qualifier is given and the name stands exactly at
        // start. 'ns::count' with qualifier 'ns' gives 'ns.count', and 'a::b' as qualifier gives
        // 'a.b.count'.
        if (qualifier.Length == 0 || start < 0 || start + name.Length > line.Length || string.CompareOrdinal(line, start, name, 0, name.Length) != 0)
            return;
        line = StringEdit.Replace(line, start, name.Length, qualifier.Replace("::", ".") + "." + simpleName);
    }
}

internal static class CallParser
{
    public static int FindArgumentList(string line, int nameStart, string name, out string templateArguments) => line.IndexOfCallOpenParen(nameStart, name, out templateArguments);

    // "const std::vector<int>*" gives "std::vector<int>", element type "int" and modifiers "const *"
    public static void SplitType(string text, out string typeName, out string elementTypeName, out string modifiers)
    {
        // const and volatile are removed wherever they stand. The modifiers keep the order const,
        // volatile, then the trailing marks with blanks removed: 'int * &' gives marks '*&'.
        string type = text.Trim();
        var found = new List<string>();
        foreach (string word in new[] { "const", "volatile" })
            if (CPlusTypeConversion.CPlusIndexOfWord(type, word, 0, true) > -1)
            {
                found.Add(word);
                type = CPlusTypeConversion.CPlus_ReplaceWord(type, word, "", true, true).Trim();
            }
        string marks = type.Substring(type.TrimEnd('*', '&', ' ').Length).Replace(" ", "");
        if (marks.Length > 0)
            found.Add(marks);
        typeName = type.TrimEnd('*', '&', ' ');
        CPlusGenericSupport.CPlusSeparateBaseClassFromGenericParameters(typeName, out _, out string arguments);
        // Only the first template argument becomes the element type; it is "" when there are none.
        elementTypeName = arguments.Length > 0 ? CPlusToPythonLogic.StringExtensions.SplitSimpleTypes(arguments)[0] : "";
        modifiers = string.Join(" ", found);
    }
}

internal static class ArgumentConverter
{
    /// <summary>
    /// Each call builds a fresh FunctionBodyState, so no open if block carries over into the
    /// argument conversion.
    /// </summary>
    public static string Convert(ref string line, string arguments, IReadOnlyList<CPlusToPythonLogic.ParameterTypeInfo> parameters, string qualifier, string templateArguments,
        ConversionSettings settings, List<string> addedLines, ref int lineIndex, StringBuilder output, out bool lineChanged, string name) =>
        ArgumentListConversion.ConvertArgumentList(ref line, arguments, parameters, qualifier, templateArguments, new FunctionBodyState(), addedLines, ref lineIndex, output, out lineChanged, name);
}
