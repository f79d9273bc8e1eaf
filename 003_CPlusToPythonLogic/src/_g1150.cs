// The declared type of a parameter as written: its name and template arguments; marked when a call's
// template arguments have taken the place of a template parameter.
internal sealed class _g1150
{
    public string TypeName { get; }
    public string TemplateArguments { get; }
    public bool IsSubstituted { get; private set; }

    public _g1150(string typeName, string templateArguments)
    {
        TypeName = typeName;
        TemplateArguments = templateArguments;
    }

    public _g1150 DeepCopy => (_g1150)MemberwiseClone();

    public void _g1155() => IsSubstituted = true;
}
