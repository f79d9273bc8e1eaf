/*
 * Holds the classes and variables collected from the C++ source in one shared instance,
 * CodeModel.Current, which stays filled until Clear is called. Definitions are added with AddClass
 * and AddVariable and then looked up by name. Identifier.IsObjectType relies on that lookup, so
 * classes must be added before identifiers are asked about them. FindMethod, FindField and
 * InheritsFrom resolve qualified names and base-class chains over the stored ClassDefinition
 * objects. ArgumentParser pairs the type arguments of a call with the types of local variables.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>The classes and variables declared in the code being converted, as far as pointer and copy conversions need them.</summary>
internal sealed class CodeModel
{
    public static CodeModel Current { get; } = new();

    /// <summary>
    /// Keyed by ClassDefinition.Name, so adding a class whose name is already present replaces the
    /// earlier one.
    /// </summary>
    private readonly Dictionary<string, ClassDefinition> classes = new();
    /// <summary>
    /// Maps a variable name to its declared type name. A later declaration with the same name
    /// overwrites the earlier one, so scopes are not told apart.
    /// </summary>
    private readonly Dictionary<string, string> variables = new();

    public void Clear()
    {
        classes.Clear();
        variables.Clear();
    }

    public void AddClass(ClassDefinition definition) => classes[definition.Name] = definition;

    public void AddVariable(string name, string typeName) => variables[name] = typeName;

    /// <summary>
    /// An unknown variable gives "", not null.
    /// </summary>
    public string FindVariableType(string name) => variables.TryGetValue(name, out string typeName) ? typeName : "";

    /// <summary>
    /// Only the query is normalized, so "ns::A" looks up "ns.A" and classes must be stored with '.'
    /// separators to be found by qualified name. The default typeArgumentCount of -1 accepts any
    /// number of template parameters, and a null name gives null.
    /// </summary>
    public ClassDefinition FindClass(string name, int typeArgumentCount = -1) =>
        name != null && classes.TryGetValue(name.Replace("::", "."), out ClassDefinition found) && (typeArgumentCount < 0 || found.TypeParameters.Count == typeArgumentCount) ? found : null;

    /// <summary>The method called by "Type.name(arguments)"; with matchArgumentCount the number of arguments must fit too.</summary>
    public MethodDefinition FindMethod(string call, bool matchArgumentCount)
    {
        int open = call.IndexOf('(');
        string name = open > -1 ? call.Substring(0, open) : call;
        int dot = name.LastIndexOf('.');
        // The part before the last dot names the class. The dot > 0 test rejects an unqualified
        // name such as "f(x)" as well as a name that starts with a dot.
        ClassDefinition owner = dot > 0 ? FindClass(name.Substring(0, dot)) : null;
        if (owner == null)
            return null;
        string inner = open > -1 ? BracketMatcher.GetBracketContents(call, open) : "";
        // Commas inside nested brackets do not count, so "A.f(x, g(y, z))" gives 2 arguments and
        // "A.f()" gives 0.
        int count = inner.Trim().Length == 0 ? 0 : TextUtils.SplitOutsideBrackets(inner, ',', false).Count;
        // The first method with the right name wins, so without matchArgumentCount overloads are
        // not told apart.
        return owner.Methods.FirstOrDefault(m => m.Name == name.Substring(dot + 1) && (!matchArgumentCount || m.ParameterCount == count));
    }

    public FieldDefinition FindField(string qualifiedName)
    {
        int dot = qualifiedName.LastIndexOf('.');
        ClassDefinition owner = dot > 0 ? FindClass(qualifiedName.Substring(0, dot)) : null;
        // "A.x" finds field x of class A, and a missing class or field gives null.
        return owner?.Fields.FirstOrDefault(f => f.Name == qualifiedName.Substring(dot + 1));
    }

    public bool InheritsFrom(ClassDefinition definition, string baseName, int typeArgumentCount)
    {
        // At most 64 levels of bases are followed, so a cycle in the base lists ends with false
        // instead of looping forever. The class passed in is never compared with baseName itself;
        // only its bases are.
        for (int depth = 0; definition != null && depth < 64; depth++)
        {
            string baseType = definition.BaseTypes.FirstOrDefault(b => b == baseName || b.StartsWith(baseName + "<"));
            if (baseType != null)
                return typeArgumentCount <= 0 || TypeHelper.CountTypeArguments(baseType.Substring(baseName.Length)) == typeArgumentCount;
            // Only the first base type that resolves to a known class is followed, with its
            // template arguments removed before lookup, so "Base<T>" is looked up as "Base". If no
            // base resolves, definition becomes null and the loop ends.
            definition = definition.BaseTypes.Select(b => FindClass(TemplateUtils.GetTemplateArguments(b).Length > 0 ? b.Substring(0, b.IndexOf('<')) : b)).FirstOrDefault(c => c != null);
        }
        return false;
    }
}

internal sealed class ClassDefinition
{
    public ClassDefinition(string name, params string[] baseTypes)
    {
        Name = name;
        // The params array is copied into a list that callers can add to.
        BaseTypes = baseTypes.ToList();
    }

    public string Name { get; }
    public List<string> BaseTypes { get; }
    public List<string> TypeParameters { get; } = new();
    public List<MethodDefinition> Methods { get; } = new();
    public List<FieldDefinition> Fields { get; } = new();
    public bool DefinesAssignmentOperator { get; set; }
    public bool DefinesCopyConstructor { get; set; }
}

internal sealed record MemberDeclaration(bool IsStatic);

internal sealed class MethodDefinition
{
    public MethodDefinition(string name, int parameterCount, bool isStatic)
    {
        Name = name;
        ParameterCount = parameterCount;
        Declaration = new MemberDeclaration(isStatic);
    }

    public string Name { get; }
    public int ParameterCount { get; }
    public MemberDeclaration Declaration { get; }
}

internal sealed record FieldDefinition(string Name, bool IsStatic);

/// <summary>How a declared type relates to its class: it uses the class's template parameters, or it is a type nested in it.</summary>
internal sealed record DeclaredType(bool IsTemplated, bool IsNestedType, IReadOnlyList<string> TemplateParameters);

/// <summary>A declared variable, field or parameter and its type (name, template arguments, array suffix).</summary>
internal sealed class Identifier
{
    public Identifier(string name, string declaredType, DeclaredType declared = null)
    {
        Name = name;
        // Inside this class the name TypeName refers to the property, so global:: is needed to
        // reach the Split method of the TypeName class.
        global::TypeName.Split(declaredType, out string typeName, out string typeArguments, out string arraySuffix);
        TypeName = typeName;
        TypeArguments = typeArguments;
        ArraySuffix = arraySuffix;
        // Without a DeclaredType, the identifier counts as neither templated nor nested and has no
        // template parameters.
        DeclaredType = declared ?? new DeclaredType(false, false, System.Array.Empty<string>());
    }

    public string Name { get; }
    public string TypeName { get; }
    public string TypeArguments { get; }
    public string ArraySuffix { get; }
    public DeclaredType DeclaredType { get; }

    /// <summary>The element: one array rank less, or the container's element type.</summary>
    public Identifier InnerIdentifier => new(Name, ArraySuffix.Length > 0 ? TypeName + TypeArguments + ArraySuffix.Substring(ArraySuffix.IndexOf(']') + 1) : TypeHelper.StripAngleBrackets(TypeArguments), DeclaredType);

    public bool IsContainer => ContainerTypes.IsTargetType(StlTypeNames.PythonTypeOf(TypeName));

    /// <summary>
    /// The result depends on CodeModel.Current: a class not yet added there makes this false, and
    /// so does any array suffix.
    /// </summary>
    public bool IsObjectType => ArraySuffix.Length == 0 && CodeModel.Current.FindClass(TypeName) != null;
}

internal enum VariableKind { BuiltInType, ClassicUserDefinedType }

internal sealed record LocalVariable(string Name, string TypeName);

internal sealed record Argument(string Text, string TypeName);

internal static class ArgumentParser
{
    /// <summary>The type arguments of a call target, each with its type (a local variable's declared type, or the text itself).</summary>
    public static IReadOnlyList<Argument> Parse(string target, string typeArguments, IReadOnlyList<LocalVariable> localVariables)
    {
        string inner = TypeHelper.StripAngleBrackets(typeArguments);
        if (inner.Length == 0)
            return new List<Argument>();
        // With local variable n of type int, "<T, n>" gives (T, T) and (n, int). A null
        // localVariables list leaves every type as the argument text itself.
        return TextUtils.SplitOutsideBrackets(inner, ',', true)
            .Select(a => new Argument(a, localVariables?.FirstOrDefault(v => v.Name == a)?.TypeName ?? a)).ToList();
    }
}
