// A user type of the code being converted (class, struct, enum): its methods, indexers and base types from
// UserTypeInfo, with the using directives of its scope, its alias target and the lines of its constructor body.
internal sealed class RegisteredTypeInfo : UserTypeInfo
{
    private readonly List<TypeNameText> usings = new();
    /// <summary>
    /// Lines are kept in the order they are added.
    /// </summary>
    private readonly List<string> constructorLines = new();
    /// <summary>
    /// One entry per call, in call order; a name recorded twice appears twice.
    /// </summary>
    private readonly List<(string Name, bool IsInstance, DeclarationSource Origin, bool IsPublic)> staticMembers = new();

    public RegisteredTypeInfo(string name, string qualifiedName, TypeScopeKind scope, IReadOnlyList<string> templateParameters,
        TypeKind kind, List<TypeNameText> baseTypes) : base(name, qualifiedName, scope, templateParameters, kind, baseTypes)
    {
    }

    // the using directives in the scope of the type
    public IReadOnlyList<TypeNameText> ScopeUsingDirectives => usings;

    // the type has an indexer (operator[]), so 'name[i]' does not make name an array
    public bool HasIndexer => HasIndexers;

    public IReadOnlyList<IndexerInfo> _g1578 => Indexers;

    // the type an alias (typedef, using) stands for
    // (the type's own name when it is not an alias)
    public string AliasTarget { get => aliasOf.Length > 0 ? aliasOf : DeclaredTypeName; init => aliasOf = value; }
    private readonly string aliasOf = "";

    // a line for the constructor body (member initializations)
    public void AddConstructorLine(string line) => constructorLines.Add(line);

    // a static member that the class keeps
    public void RecordStaticMember(string name, bool isInstance, DeclarationSource origin, bool isPublic) => staticMembers.Add((name, isInstance, origin, isPublic));
}
