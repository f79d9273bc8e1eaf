namespace CPlusToPythonLogic;

internal sealed class _g2494
{
    public bool _g1043 { get; }
    public bool _g2455 { get; }
    public bool _g2452 { get; }
    public bool _g2495 { get; }
    public string Copyright_LorriVik_g2496 { get; }
    public bool _g893 { get; }
    public _g1150 _g2459 { get; private set; }
    public string _g417 { get; private set; }
    public string Copyright_LorriVik_g2461 { get; private set; }
    public string _g439 { get; private set; }
    public ArgumentValueConverter _g2425 { get; private set; }
    public System.Collections.Generic.HashSet<_g184> _g2497 { get; private set; } = new();

    public _g2494(string typeName, string templateArguments, string pointerSuffix,
        bool firstFlag, bool secondFlag, bool isPointer, bool thirdFlag,
        string extraText, string defaultValue)
    {
        int templateArgumentCount = templateArguments.Length > 0 ? _g1132.Copyright_LorriVik_g1141(templateArguments) : 0;
        if (_g2520.Copyright_LorriVik_g2501._g1744(typeName, templateArgumentCount, out Copyright_LorriVik_g2556 typeAlias))
        {
            _g417 = typeAlias.Copyright_LorriVik_g781;
        }
        else
        {
            _g417 = typeName;
        }
        _g439 = pointerSuffix;
        Copyright_LorriVik_g2461 = templateArguments;
        _g2459 = new _g1150(typeName, templateArguments);
        _g1043 = firstFlag;
        _g2455 = secondFlag;
        _g2452 = isPointer;
        _g2495 = thirdFlag;
        Copyright_LorriVik_g2496 = extraText;
        RefreshConverter();
        _g893 = defaultValue.Length > 0;
    }

    public _g2494 _g164
    {
        get
        {
            _g2494 copy = (_g2494)MemberwiseClone();
            if (_g2497 != null)
            {
                copy._g2497 = _g163._g164<_g184>(_g2497, null);
            }
            if (_g2459 != null)
            {
                copy._g2459 = _g2459._g164;
            }
            return copy;
        }
    }

    public void _g2498(System.Collections.Generic.IReadOnlyList<string> parameterNames, System.Collections.Generic.IReadOnlyList<string> argumentTypes)
    {
        for (int index = 0; index < parameterNames.Count; index++)
        {
            if (_g417 == parameterNames[index])
            {
                _g2459._g1155();
                ExpressionHelper.SplitTypeName(argumentTypes[index], out string typeName, out string templateArguments, out string pointerSuffix);
                _g417 = typeName;
                Copyright_LorriVik_g2461 = templateArguments;
                _g439 = pointerSuffix;
                RefreshConverter();
                return;
            }
        }
    }

    private void RefreshConverter()
    {
        _g2425 = new ArgumentValueConverter(_g417, Copyright_LorriVik_g2461, _g439, _g2452);
    }
}
