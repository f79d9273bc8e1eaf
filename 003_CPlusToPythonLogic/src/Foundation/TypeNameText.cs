// A type name as a base type list or a using directive writes it: 'ns::Base<int>'.
internal sealed class TypeNameText
{
    // as written; without template arguments; the last name alone; the number of template arguments
    public string FullText { get; }
    public string NameWithoutArguments { get; }
    public string LastName { get; }
    public int TemplateArgumentCount { get; }

    public TypeNameText(string text)
    {
        FullText = text.Trim();
        // The first '<' splits name and arguments, so '::' inside the arguments is ignored:
        // 'ns::Base<a::B>' gives last name 'Base' and one argument.
        int open = FullText.IndexOf('<');
        NameWithoutArguments = (open > -1 ? FullText.Substring(0, open) : FullText).TrimEnd();
        int separator = NameWithoutArguments.LastIndexOf("::", StringComparison.Ordinal);
        LastName = separator > -1 ? NameWithoutArguments.Substring(separator + 2) : NameWithoutArguments;
        TemplateArgumentCount = open > -1 ? TemplateArgumentText.CountTemplateArguments(FullText.Substring(open)) : 0;
    }

    public override string ToString() => FullText;
}
