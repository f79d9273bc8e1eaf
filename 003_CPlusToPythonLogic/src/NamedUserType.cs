using System.Collections.Generic;

// A named user type: its name, qualified name, the kind of scope it opens and its template parameters.
internal abstract class NamedUserType
{
    public string DeclaredTypeName { get; }
    public string QualifiedName { get; }
    public TypeScopeKind ScopeKind { get; }
    public IReadOnlyList<string> TemplateParameters { get; }

    protected NamedUserType(string name, string qualifiedName, TypeScopeKind scopeKind, IReadOnlyList<string> templateParameters)
    {
        DeclaredTypeName = name;
        QualifiedName = qualifiedName;
        ScopeKind = scopeKind;
        TemplateParameters = templateParameters;
    }

    public int TemplateParameterCount => TemplateParameters?.Count ?? 0;
}

// A method of a user type as far as overload matching needs it: its parameter types and whether it is private.
internal sealed class MethodOverloadInfo
{
    public IReadOnlyList<string> OverloadParameterTypes { get; }
    public bool IsPrivateOverload { get; }

    public MethodOverloadInfo(IReadOnlyList<string> parameterTypes, bool isPrivate)
    {
        OverloadParameterTypes = parameterTypes;
        IsPrivateOverload = isPrivate;
    }
}

// An indexer (operator[] or operator()) of a user type: its parameter count and its element type.
internal sealed class IndexerInfo
{
    public int ParameterCount { get; }
    public string TypeName { get; }

    public IndexerInfo(int parameterCount, string typeName)
    {
        ParameterCount = parameterCount;
        TypeName = typeName;
    }
}

// A name declared inside a type scope (kept per scope by TypeScopeTracker).
internal sealed class ScopeMemberName
{
    public string Name { get; }
    public string TypeName { get; }

    public ScopeMemberName(string name, string typeName)
    {
        Name = name;
        TypeName = typeName;
    }
}
