// Names of the types that type inference tells apart, and helpers on type and identifier text.
internal sealed class TypeName
{
    /// <summary>
    /// These six instances are the only ones that exist, because the constructor is private.
    /// </summary>
    public static readonly TypeName Unknown = new TypeName("object");
    public static readonly TypeName String = new TypeName("str");
    public static readonly TypeName Integer = new TypeName("int");
    public static readonly TypeName Float = new TypeName("float");
    public static readonly TypeName Boolean = new TypeName("bool");
    public static readonly TypeName Character = new TypeName("char");

    public string PythonName { get; }

    private TypeName(string pythonName)
    {
        PythonName = pythonName;
    }

    // "a.b.c" gives "a.b" ("a::b::c" gives "a::b")
    public static string GetQualifier(string expression) => NameParser.GetQualifier(expression);

    // "this->items" gives "self.items"; pointer and scope access become '.'
    public static string ConvertIdentifier(string identifier)
    {
        string name = identifier.Trim().Replace("->", ".").Replace("::", ".");
        // Only 'this' itself or 'this.' followed by more is changed. 'thisValue' stays as it is,
        // and 'this.x' keeps its '.x'.
        return name == "this" || name.StartsWith("this.") ? "self" + name.Substring(4) : name;
    }

    // "std::vector<int>[4]" gives "std::vector", "<int>" and "[4]"
    public static void Split(string type, out string typeName, out string typeArguments, out string arraySuffix) =>
        CPlusToPythonLogic.ExpressionHelper.SplitTypeName(type, out typeName, out typeArguments, out arraySuffix);
}

internal static class TypeInference
{
    // the type of a literal or of a converted call whose result type is plain; Unknown otherwise
    public static TypeName GetTypeNameOfExpression(string expression)
    {
        string text = expression.Trim();
        if (text.Length == 0)
            return TypeName.Unknown;
        // A converted 'str(...)' call counts as a string.
        if (text[0] == '"' && text.EndsWith('"') || text.StartsWith("str(") && text.EndsWith(')'))
            return TypeName.String;
        // At most 4 characters allows 'a' and an escape such as '\n'.
        if (text[0] == '\'' && text.EndsWith('\'') && text.Length <= 4)
            return TypeName.Character;
        // Both the C++ and the Python spellings are accepted.
        if (text == "True" || text == "False" || text == "true" || text == "false")
            return TypeName.Boolean;
        if (text.StartsWith("int(") && text.EndsWith(')') || text.StartsWith("len(") && text.EndsWith(')'))
            return TypeName.Integer;
        if (text.StartsWith("float(") && text.EndsWith(')'))
            return TypeName.Float;
        // Signs and suffixes are dropped, so '-3.5f' gives '3.5' (Float) and '10UL' gives '10'
        // (Integer).
        string number = text.TrimStart('-', '+').TrimEnd('f', 'F', 'l', 'L', 'u', 'U');
        if (number.Length > 0 && char.IsDigit(number[0]))
            return number.Contains('.') || number.Contains('e') && !number.StartsWith("0x") ? TypeName.Float : TypeName.Integer;
        return TypeName.Unknown;
    }
}
