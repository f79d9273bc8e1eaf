// Declarations: their parts, and whether a type or an expression is a string.
internal static class Variable
{
    // 'type name = init', 'type name(init)' or a lone type; false when the text does not start with a name
    public static bool ParseDeclarationParts(string text, out string dataType, out string name, out string initExpression, bool allowNoType, bool allowPointer)
    {
        dataType = name = initExpression = "";
        string rest = text.Trim();
        // The initializer is everything after the first '=' outside string and character literals;
        // the declarator is read only from the text before it.
        int equals = StringParser.IndexOfKeepOutsideStrings(rest, "=");
        if (equals > -1)
        {
            initExpression = rest.Substring(equals + 1).Trim();
            rest = rest.Substring(0, equals).TrimEnd();
        }
        string first = IdentifierScanner.ReadQualifiedIdentifier(rest, 0);
        if (first.Length == 0)
            return false;
        dataType = first;
        rest = rest.Substring(first.Length).TrimStart();
        // Template arguments stay part of the type: 'vector<int> v' gives dataType "vector<int>"
        // and leaves "v".
        if (rest.StartsWith('<'))
        {
            int close = BracketMatching.ClosingAngleBracketIndex(rest, 0);
            if (close == -1)
                return false;
            dataType += rest.Substring(0, close + 1);
            rest = rest.Substring(close + 1).TrimStart();
        }
        // Leading '*' and '&' marks join the type, so 'char** p' gives "char**" and name "p";
        // without allowPointer such a declaration is refused.
        if (rest.StartsWith('*') || rest.StartsWith('&'))
        {
            if (!allowPointer)
                return false;
            dataType += rest.Substring(0, rest.Length - rest.TrimStart('*', '&').Length);
            rest = rest.TrimStart('*', '&', ' ');
        }
        name = IdentifierScanner.ReadSimpleIdentifier(rest, 0);
        rest = rest.Substring(name.Length).Trim();
        // Constructor-style 'int n(5)' gives initExpression "5", but only when no '=' initializer
        // was found.
        if (rest.StartsWith('(') && rest.EndsWith(')') && initExpression.Length == 0)
        {
            initExpression = rest.Substring(1, rest.Length - 2).Trim();
            rest = "";
        }
        // Any text left after the name means the line is not a plain declaration.
        if (rest.Length > 0)
            return false;
        // An assignment without a type, 'count = 0', first reads "count" as the type with no name;
        // the swap makes it name "count" with an empty type.
        if (name.Length == 0 && allowNoType && initExpression.Length > 0)
            (name, dataType) = (dataType, "");
        return true;
    }

    public static TypeString GetTypeString(string dataType)
    {
        string type = dataType.Replace("const ", "").Trim();
        return BasicTypeRules.GetBasicType(type) == BasicValueType.String || type == "char*" || type == "wchar_t*" ? TypeString.String : TypeString.Other;
    }

    // a string literal
    public static bool IsDeclaredAsString(string expression)
    {
        string text = expression.Trim();
        // Length above one keeps a lone '"' out; wide (L) and UTF-8 (u8) prefixes also count.
        return text.Length > 1 && text.EndsWith('"') && (text[0] == '"' || text.StartsWith("L\"") || text.StartsWith("u8\""));
    }
}
