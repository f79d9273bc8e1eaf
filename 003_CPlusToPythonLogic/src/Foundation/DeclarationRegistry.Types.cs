// The registry: the variables and members registered by the declaration converter, and the user types they belong to.
internal sealed partial class DeclarationRegistry
{
    // declared types by name, with their number of template parameters (-1: not known)
    private readonly Dictionary<string, List<(int TemplateCount, RegisteredTypeInfo Type)>> types = new();
    private readonly Dictionary<string, ClassMemberKind> memberKinds = new();

    // the class whose member declarations are being converted
    public RegisteredTypeInfo CurrentMemberClass { get; private set; }

    private static RegisteredTypeInfo Find(List<(int TemplateCount, RegisteredTypeInfo Type)> found, int templateParameterCount) =>
        found?.FirstOrDefault(entry => templateParameterCount == -1 || entry.TemplateCount == -1 || entry.TemplateCount == templateParameterCount).Type;

    // the type of that name (and number of template parameters, -1 for any) declared in the code
    public RegisteredTypeInfo FindDeclaredType(string name, int templateParameterCount = -1) =>
        Find(types.GetValueOrDefault(name), templateParameterCount);

    // the type of that name, also found by its last name when qualified
    public RegisteredTypeInfo FindDeclaredTypeOrShortName(string name, int templateParameterCount = -1) =>
        FindDeclaredType(name, templateParameterCount) ?? Find(types.GetValueOrDefault(IdentifierScanner.ReadSimpleIdentifierBefore(name.Replace(".", "::"), -1)), templateParameterCount);

    public bool TryGetDeclaredType(string name, out RegisteredTypeInfo typeInfo) => (typeInfo = FindDeclaredTypeOrShortName(name)) != null;

    public bool TryGetDeclaredType(string name, int templateParameterCount, out RegisteredTypeInfo typeInfo) => (typeInfo = FindDeclaredTypeOrShortName(name, templateParameterCount)) != null;

    // a type name, qualified with '::' or '.', that the code declares
    public bool IsQualifiedDeclaredType(string name) => (name.Contains("::") || name.Contains('.')) && FindDeclaredTypeOrShortName(name) != null;

    // every base type is a type that can become an interface
    public bool CanAllBeInterfaces(List<TypeNameText> baseTypes) => baseTypes.All(baseType => FindDeclaredTypeOrShortName(baseType.LastName, baseType.TemplateArgumentCount)?.CanBeInterface == true);

    // the category of a type: that of a declared type, the default one otherwise
    public TypeKind GetDeclaredTypeKind(string typeName) => FindDeclaredTypeOrShortName(typeName)?.Kind ?? default;

    // a local variable declared at the block depth
    public void RegisterLocalVariable(string name, string typeName, int depth, bool isPointer, bool isReference, TypeKind category, bool isString,
        string typeSuffix, string arrayBrackets, bool isConstant)
    {
        locals[name] = new Variable { Name = name, TypeName = typeName, Depth = depth, IsPointer = isPointer, IsReference = isReference, IsString = isString,
            TypeSuffix = typeSuffix, ArrayBrackets = arrayBrackets, IsConstant = isConstant };
        if (category == TypeKind.EnumType)
            enumNames.Add(typeName);
    }

    // a member variable of className; the class becomes a known type and the current class
    public void RegisterMemberVariable(string name, bool isPublic, bool isProtected, string className, string typeName, bool isStatic, bool isPointer, bool isReference,
        TypeKind category, bool isString, string typeSuffix, string arrayBrackets, int arraySize, bool isConstant)
    {
        members[name] = new Variable { Name = name, TypeName = typeName, ClassName = className, IsStatic = isStatic, IsPointer = isPointer, IsReference = isReference,
            IsString = isString, TypeSuffix = typeSuffix, ArrayBrackets = arrayBrackets, ArraySize = arraySize, IsConstant = isConstant };
        if (category == TypeKind.EnumType)
            enumNames.Add(typeName);
        RegisteredTypeInfo owner = FindDeclaredType(className);
        if (owner == null)
        {
            owner = new RegisteredTypeInfo(className, className, TypeScopeKind.Class, null, TypeKind.ClassicUserDefinedType, null);
            if (!types.TryGetValue(className, out var list))
                types[className] = list = new();
            list.Add((-1, owner));
        }
        CurrentMemberClass = owner;
    }

    // the kind of a registered member
    public bool TryGetMemberKind(string name, out string className, out ClassMemberKind kind)
    {
        className = members.TryGetValue(name, out Variable member) ? member.ClassName : "";
        return memberKinds.TryGetValue(name, out kind) || member != null;
    }

    public void SetMemberKind(string name, ClassMemberKind kind) => memberKinds[name] = kind;
}
