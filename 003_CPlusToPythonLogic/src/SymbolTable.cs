using System.Collections.Generic;

// The variables, methods and type names known to the conversion of one file.
public sealed class SymbolTable
{
    /// <summary>
    /// The table that lookups read. Setting a new one forgets every symbol.
    /// </summary>
    internal static SymbolTable Current { get; set; } = new SymbolTable();

    private readonly Dictionary<string, Symbol> variables = new Dictionary<string, Symbol>();
    private readonly Dictionary<string, TypeKind> types = new Dictionary<string, TypeKind>();
    private readonly HashSet<string> typeAliases = new HashSet<string>();
    private readonly List<(string Name, int ParameterCount, string ClassName)> methods = new List<(string, int, string)>();

    // the file's typedefs and type aliases, as the cleanup pass registers and replaces them (the main pass drops their lines)
    internal TypedefReplacer Typedefs { get; set; } = new TypedefReplacer();

    internal sealed class Symbol
    {
        internal string Name;
        internal string TypeName;
        internal int Line;
        internal bool IsArray;
        internal bool IsPointer;
        internal TypeKind Kind;
        internal bool IsConstant;
        internal string SecondSegment = "";
        internal string LeftSideQuote = "";
        internal bool IsVariable => true;
        internal bool IsFunctionPointer => Kind == TypeKind.FunctionPointerType || TypeName.Contains("(*");
        internal bool IsNullable => IsPointer || TypeMapper.IsNullable(TypeName);
    }

    internal void AddVariable(string name, string typeName, int line, bool isArray, bool isPointer, TypeKind kind, bool isConstant, string secondSegment, string leftSideQuote, bool replaceExisting)
    {
        // With replaceExisting false, the first declaration of a name wins. Otherwise the later
        // one replaces it.
        if (!replaceExisting && variables.ContainsKey(name))
            return;
        variables[name] = new Symbol { Name = name, TypeName = typeName, Line = line, IsArray = isArray, IsPointer = isPointer, Kind = kind, IsConstant = isConstant, SecondSegment = secondSegment, LeftSideQuote = leftSideQuote };
    }

    /// <summary>
    /// A later kind for the same type name replaces the earlier one.
    /// </summary>
    internal void AddType(string name, TypeKind kind) => types[name] = kind;

    internal void AddTypeAlias(string name) => typeAliases.Add(name);

    /// <summary>
    /// Kept in a list, so overloads with different parameter counts sit side by side and duplicates
    /// are kept.
    /// </summary>
    internal void AddMethod(string name, int parameterCount, string className) => methods.Add((name, parameterCount, className));

    // the variable named by the identifier at position (a qualified name is looked up by its last part)
    internal Symbol Lookup(string text, int position = 0)
    {
        string name = WordHelper.GetFirstQualifiedWord(text, position);
        // When there is no identifier at position, the whole trimmed text is the key.
        if (name.Length == 0)
            name = text.Trim();
        if (variables.TryGetValue(name, out Symbol symbol))
            return symbol;
        int dot = System.Math.Max(name.LastIndexOf('.'), name.LastIndexOf("::") + 1);
        return dot > 0 && variables.TryGetValue(name.Substring(dot + (name[dot] == ':' ? 1 : 1)).TrimStart(':', '.'), out symbol) ? symbol : null;
    }

    internal string GetVariableType(string name) => variables.TryGetValue(name, out Symbol symbol) ? symbol.TypeName : "";

    internal TypeKind GetTypeKind(string typeName)
    {
        // a type parameter of the template (class, method or function) being converted, as the scope tracker knows them
        CPlusToPythonLogic.TypeScopeTracker tracker = CPlusToPythonLogic.TypeScopeTracker.CurrentInstance;
        // A template parameter wins over a registered type of the same name.
        if (tracker.IsTypeParameter(typeName) || tracker.IsTypeParameterOfAnyType(typeName))
            return TypeKind.TemplateTypeParameter;
        if (types.TryGetValue(typeName, out TypeKind kind))
            return kind;
        // An unknown name gives TypeKind's default value.
        return TypeCache.IsType(typeName) ? TypeKind.ClassicUserDefinedType : default;
    }

    internal bool HasMethod(string name, int parameterCount, string className)
    {
        // An empty className matches a method of any class.
        return methods.Exists(method => method.Name == name && method.ParameterCount == parameterCount && (className.Length == 0 || method.ClassName == className));
    }

    internal bool IsUserDefinedType(string typeName) => types.ContainsKey(typeName) || TypeCache.IsType(typeName);

    /// <summary>
    /// Counts both the aliases added here and the typedefs known to TypedefResolver.
    /// </summary>
    internal bool IsTypeAlias(string typeName) => typeAliases.Contains(typeName) || TypedefResolver.IsTypedef(typeName);

    internal bool IsKnownType(string typeName) => IsUserDefinedType(typeName) || IsTypeAlias(typeName);
}

// Settings of the conversion under way.
internal sealed class ConversionSession
{
    internal static ConversionSession Current { get; set; } = new ConversionSession();

    // snippets converted without their declarations keep the type names as written
    internal bool SkipTypeResolution { get; set; }
}

internal static class FileContext
{
    // 'using namespace std;' was met in the file being converted
    internal static bool UsesStdNamespace { get; set; }
}

// The typedefs and type aliases met in the source: alias -> aliased type.
internal static class TypedefResolver
{
    /// <summary>
    /// A static field, so it is shared by every conversion until Clear is called.
    /// </summary>
    private static readonly Dictionary<string, string> aliases = new Dictionary<string, string>();

    /// <summary>
    /// A later definition of the same alias replaces the earlier one.
    /// </summary>
    internal static void Add(string alias, string type) => aliases[alias] = type;

    internal static void Clear() => aliases.Clear();

    internal static bool IsTypedef(string alias) => aliases.ContainsKey(alias);

    // the chain of types an alias stands for, nearest first (a class's own alias before a global one)
    internal static List<string> Resolve(string type, string className)
    {
        List<string> chain = new List<string>();
        // The class's 'Class::alias' key is tried before the plain alias.
        string current = className.Length > 0 && aliases.ContainsKey(className + "::" + type) ? className + "::" + type : type;
        // The loop stops at a repeated type or back at the start, so a cycle ends. For example, A
        // -> B -> A resolved from A gives [B]. A name that is not an alias gives an empty list.
        while (aliases.TryGetValue(current, out string next) && !chain.Contains(next) && next != type)
        {
            chain.Add(next);
            current = next;
        }
        return chain;
    }
}
