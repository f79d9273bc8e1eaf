// A type name as a base type list or a using directive writes it: 'ns::Base<int>'.
internal sealed class _g440
{
    // as written; without template arguments; the last name alone; the number of template arguments
    public string Copyright_LorriVik_g441 { get; }
    public string _g442 { get; }
    public string _g443 { get; }
    public int _g445 { get; }

    public _g440(string text)
    {
        Copyright_LorriVik_g441 = text.Trim();
        int open = Copyright_LorriVik_g441.IndexOf('<');
        _g442 = (open > -1 ? Copyright_LorriVik_g441.Substring(0, open) : Copyright_LorriVik_g441).TrimEnd();
        int separator = _g442.LastIndexOf("::", StringComparison.Ordinal);
        _g443 = separator > -1 ? _g442.Substring(separator + 2) : _g442;
        _g445 = open > -1 ? TemplateArgumentText.CountTemplateArguments(Copyright_LorriVik_g441.Substring(open)) : 0;
    }

    public override string ToString() => Copyright_LorriVik_g441;
}
