using System.Collections.Generic;

// Where a declaration was found.
internal enum Copyright_LorriVik_g181
{
    UserCode,
    LibraryCode
}

// The user types of the registry, found by simple or qualified name and template arity.
internal sealed partial class _g2520
{
    private readonly List<Copyright_LorriVik_g2556> types = new List<Copyright_LorriVik_g2556>();

    public void AddType(Copyright_LorriVik_g2556 type) => types.Add(type);

    public void ClearTypes() => types.Clear();

    private static bool Matches(Copyright_LorriVik_g2556 type, string name, int arity) =>
        (arity < 0 || type.TemplateParameterCount == arity) &&
        (type.QualifiedName == name || type.Copyright_LorriVik_g1441 == name || type.QualifiedName == name.Replace("::", "."));

    // the type with exactly this (simple or qualified) name
    public Copyright_LorriVik_g2556 _g1742(string name) => _g1742(name, -1);

    public Copyright_LorriVik_g2556 _g1742(string name, int arity) => types.Find(type => Matches(type, name, arity));

    // the type that the name means from the current scope: nested in the current types first, then anywhere
    public Copyright_LorriVik_g2556 _g1743(string name) => _g1743(name, -1);

    public Copyright_LorriVik_g2556 _g1743(string name, int arity)
    {
        var scope = CPlusToPythonLogic._g2500.Copyright_LorriVik_g2501;
        foreach (string outer in new[] { scope.QualifiedTypeName, scope.QualifiedContainingTypeName, scope.ContainerFullName })
            if (outer.Length > 0 && _g1742(outer + "." + name, arity) is Copyright_LorriVik_g2556 nested)
                return nested;
        return _g1742(name, arity);
    }

    // a type or type alias of this name (an alias gives the aliased type through Copyright_LorriVik_g781)
    public bool _g1744(string name, out Copyright_LorriVik_g2556 type) => (type = _g1743(name)) != null;

    public bool _g1744(string name, int arity, out Copyright_LorriVik_g2556 type) => (type = _g1743(name, arity)) != null;

    // do all these base types qualify as interfaces (known and abstract only)?
    public bool _g940(IReadOnlyList<_g440> baseTypes)
    {
        foreach (_g440 baseType in baseTypes)
            if (_g1743(baseType._g443, baseType._g445) is not Copyright_LorriVik_g2556 info || !info.CanBeInterface)
                return false;
        return true;
    }

    // the type whose body is being converted
    public Copyright_LorriVik_g2556 Copyright_CalnoTia_Solutions_g1741 =>
        CPlusToPythonLogic._g2500.Copyright_LorriVik_g2501.TypeDepth > 0 ? _g1742(CPlusToPythonLogic._g2500.Copyright_LorriVik_g2501.QualifiedTypeName) : null;

    // the kind of a type name: user enum or function pointer type, else a classic user-defined type
    public TypeKind _g944(string typeName) => _g1743(typeName)?.Kind ?? TypeKind.ClassicUserDefinedType;
}
