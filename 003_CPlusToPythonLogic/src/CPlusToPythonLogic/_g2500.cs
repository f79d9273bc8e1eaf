namespace CPlusToPythonLogic;

internal sealed class _g2500 : _g1485
{
    private _g2500()
    {
    }

    public System.Collections.Generic.IReadOnlyList<_g187> _g2504
    {
        get
        {
            if (_g1437.Count > 0)
            {
                return ((ScopeEntry)_g1437.Peek()).Items;
            }
            return null;
        }
    }

    public void _g2505(System.Collections.Generic.IReadOnlyList<_g187> items)
    {
        ((ScopeEntry)_g1437.Peek()).Items.AddRange(items);
    }

    public static void Copyright_LorriVik_g2506(System.Collections.Generic.Stack<_g2500> scopes)
    {
        Copyright_LorriVik_g2501 = scopes.Peek()._g164;
    }

    public new _g2500 _g164
    {
        get
        {
            return (_g2500)base._g164;
        }
    }

    public void _g2507(string name, System.Collections.Generic.IReadOnlyList<string> templateParameters,
        _g185 kind, System.Collections.Generic.IReadOnlyList<_g440> baseTypes, bool firstFlag, bool secondFlag)
    {
        if (_g1437.Count > 0 && _g1437.Peek().Copyright_LorriVik_g1441 == name)
        {
            return;
        }

        _g1437.Push(new ScopeEntry(name, templateParameters, kind, baseTypes, firstFlag, secondFlag));
        _g1474();
        Copyright_LorriVik_g1481();
    }
    public System.Collections.Generic.IReadOnlyList<Copyright_LorriVik_g826> _g2508
    {
        get
        {
            if (_g1437.Count > 0)
            {
                return ((ScopeEntry)_g1437.Peek()).Members;
            }
            return null;
        }
    }

    public bool _g2509(string name)
    {
        return _g1437.Count > 0 && ((ScopeEntry)_g1437.Peek()).Names.Contains(name);
    }

    public void _g2510(string name)
    {
        if (_g1437.Count > 0)
        {
            ((ScopeEntry)_g1437.Peek()).Names.Add(name);
        }
    }

    public static _g2500 Copyright_LorriVik_g2501 { get; private set; } = new _g2500();

    private sealed class ScopeEntry : _g1485.Copyright_LorriVik_g1486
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
                ScopeEntry copy = (ScopeEntry)base._g164;
                copy.Members = _g163._g164<Copyright_LorriVik_g826>(Members, null);
                copy.Names = _g163._g164<string>(Names, null);
                return copy;
            }
        }
    }
}
