// The declared type of a parameter as written: its name and template arguments; marked when a call's
// template arguments have taken the place of a template parameter.
internal sealed class DeclaredParameterType
{
    public string TypeName { get; }
    public string TemplateArguments { get; }
    public bool IsSubstituted { get; private set; }

    public DeclaredParameterType(string typeName, string templateArguments)
    {
        TypeName = typeName;
        TemplateArguments = templateArguments;
    }

    /// <summary>
    /// MemberwiseClone copies both strings and the flag, so the copy can be marked without touching
    /// the original.
    /// </summary>
    public DeclaredParameterType DeepCopy => (DeclaredParameterType)MemberwiseClone();

    /// <summary>
    /// The flag only ever goes from false to true.
    /// </summary>
    public void MarkSubstituted() => IsSubstituted = true;
}
