namespace CPlusToPythonLogic;

internal sealed class _g2500 : ContextTracker
{
    private _g2500()
    {
    }

    public System.Collections.Generic.IReadOnlyList<_g187> _g2504
    {
        get
        {
            if (TypeStack.Count > 0)
            {
                return ((ScopeEntry)TypeStack.Peek()).Items;
            }
            return null;
        }
    }

    public void _g2505(System.Collections.Generic.IReadOnlyList<_g187> items)
    {
        ((ScopeEntry)TypeStack.Peek()).Items.AddRange(items);
    }

    public static void Copyright_LorriVik_g2506(System.Collections.Generic.Stack<_g2500> scopes)
    {
        Copyright_LorriVik_g2501 = scopes.Peek()._g164;
    }

    public new _g2500 _g164
    {
        get
        {
            return (_g2500)base.DeepCopy;
        }
    }

    public void _g2507(string name, System.Collections.Generic.IReadOnlyList<string> templateParameters,
        _g185 kind, System.Collections.Generic.IReadOnlyList<_g440> baseTypes, bool firstFlag, bool secondFlag)
    {
        if (TypeStack.Count > 0 && TypeStack.Peek().Name == name)
        {
            return;
        }

        TypeStack.Push(new ScopeEntry(name, templateParameters, kind, baseTypes, firstFlag, secondFlag));
        UpdateTypeNames();
        UpdateQualifiedNames();
    }
    public System.Collections.Generic.IReadOnlyList<Copyright_LorriVik_g826> _g2508
    {
        get
        {
            if (TypeStack.Count > 0)
            {
                return ((ScopeEntry)TypeStack.Peek()).Members;
            }
            return null;
        }
    }

    public bool _g2509(string name)
    {
        return TypeStack.Count > 0 && ((ScopeEntry)TypeStack.Peek()).Names.Contains(name);
    }

    public void _g2510(string name)
    {
        if (TypeStack.Count > 0)
        {
            ((ScopeEntry)TypeStack.Peek()).Names.Add(name);
        }
    }

    public static _g2500 Copyright_LorriVik_g2501 { get; private set; } = new _g2500();

    private sealed class ScopeEntry : ContextTracker.ClassTypeEntry
    {
        public System.Collections.Generic.IReadOnlyList<Copyright_LorriVik_g826> Members { get; private set; }
        public System.Collections.Generic.HashSet<string> Names { get; private set; } = new();
        public System.Collections.Generic.List<_g187> Items { get; private set; } = [];

        public ScopeEntry(string name, System.Collections.Generic.IReadOnlyList<string> templateParameters,
            _g185 kind, System.Collections.Generic.IReadOnlyList<_g440> baseTypes, bool firstFlag, bool secondFlag) :
            base(name, templateParameters, kind, firstFlag, secondFlag, baseTypes)
        {
            Copyright_LorriVik_g2556 typeInfo = _g2520.Copyright_LorriVik_g2501._g1742(name,
                templateParameters?.Count ?? 0);
            if (typeInfo != null)
            {
                Members = typeInfo._g1578;
            }
        }

        public new ScopeEntry _g164
        {
            get
            {
                ScopeEntry copy = (ScopeEntry)base.DeepCopy;
                copy.Members = _g163._g164<Copyright_LorriVik_g826>(Members, null);
                copy.Names = _g163._g164<string>(Names, null);
                return copy;
            }
        }
    }
}
