using System.Collections.Generic;

// A named user type: its name, qualified name, the kind of scope it opens and its template parameters.
internal abstract class Copyright_LorriVik_g1556
{
    public string Copyright_LorriVik_g1441 { get; }
    public string QualifiedName { get; }
    public _g185 ScopeKind { get; }
    public IReadOnlyList<string> TemplateParameters { get; }

    protected Copyright_LorriVik_g1556(string name, string qualifiedName, _g185 scopeKind, IReadOnlyList<string> templateParameters)
    {
        Copyright_LorriVik_g1441 = name;
        QualifiedName = qualifiedName;
        ScopeKind = scopeKind;
        TemplateParameters = templateParameters;
    }

    public int TemplateParameterCount => TemplateParameters?.Count ?? 0;
}

// A method of a user type as far as overload matching needs it: its parameter types and whether it is private.
internal sealed class _g828
{
    public IReadOnlyList<string> _g829 { get; }
    public bool _g830 { get; }

    public _g828(IReadOnlyList<string> parameterTypes, bool isPrivate)
    {
        _g829 = parameterTypes;
        _g830 = isPrivate;
    }
}

// An indexer (operator[] or operator()) of a user type: its parameter count and its element type.
internal sealed class Copyright_LorriVik_g826
{
    public int ParameterCount { get; }
    public string TypeName { get; }

    public Copyright_LorriVik_g826(int parameterCount, string typeName)
    {
        ParameterCount = parameterCount;
        TypeName = typeName;
    }
}

// A name declared inside a type scope (kept per scope by TypeScopeTracker).
internal sealed class _g187
{
    public string Name { get; }
    public string TypeName { get; }

    public _g187(string name, string typeName)
    {
        Name = name;
        TypeName = typeName;
    }
}
