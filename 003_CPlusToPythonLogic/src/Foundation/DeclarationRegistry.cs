// The registry of the code being converted: its variables, members, constants and user types.
internal sealed partial class DeclarationRegistry
{
    /// <summary>
    /// Reset replaces this instance, so a caller that keeps a reference instead of reading
    /// CurrentInstance again still sees the registry of the previous conversion.
    /// </summary>
    public static DeclarationRegistry CurrentInstance { get; private set; } = new();

    // a new conversion registers its own code
    internal static void Reset() => CurrentInstance = new();

    private sealed class Variable
    {
        public string Name, TypeName = "", TypeSuffix = "", ArrayBrackets = "", ClassName = "";
        public int Depth, ArraySize;
        public bool IsPointer, IsReference, IsString, IsConstant, IsStatic;
    }

    /// <summary>
    /// Locals are looked up before members, so a local with the same name as a member decides the
    /// answer of the constant and array checks.
    /// </summary>
    private readonly Dictionary<string, Variable> locals = new(), members = new();
    private readonly HashSet<string> enumNames = new();

    // a registered constant
    public bool IsRegisteredConstant(string name) =>
        (locals.TryGetValue(name, out Variable variable) || members.TryGetValue(name, out variable)) && variable.IsConstant;

    // an expression that names a registered array
    public bool IsRegisteredArray(string expression)
    {
        // Only leading '&' and blanks are removed, so '&buffer' counts as naming buffer but
        // 'buffer + 1' does not.
        string name = expression.Trim().TrimStart('&').Trim();
        return (locals.TryGetValue(name, out Variable variable) || members.TryGetValue(name, out variable)) && variable.ArrayBrackets.Length > 0;
    }

    // a registered member of a class
    public bool IsRegisteredMember(string name) => members.ContainsKey(name);

    // a registered local variable
    public bool IsRegisteredLocal(string name) => locals.ContainsKey(name);

    // a registered enum type
    public bool IsRegisteredEnum(string typeName) => enumNames.Contains(typeName) || enumNames.Contains(IdentifierScanner.ReadSimpleIdentifierBefore(typeName, -1));
}
