// Basic types: the value type of a type name or of a literal, and the rules between them.
internal static class _g2059
{
    private static readonly Dictionary<string, _g184> typesByName = new()
    {
        ["bool"] = _g184.Boolean,
        ["char"] = _g184.Char, ["signed char"] = _g184.Char, ["unsigned char"] = _g184.Char, ["wchar_t"] = _g184.Char,
        ["char8_t"] = _g184.Char, ["char16_t"] = _g184.Char, ["char32_t"] = _g184.Char, ["int8_t"] = _g184.Char, ["uint8_t"] = _g184.Char,
        ["short"] = _g184.Short, ["short int"] = _g184.Short, ["unsigned short"] = _g184.Short, ["int16_t"] = _g184.Short, ["uint16_t"] = _g184.Short,
        ["int"] = _g184.Int, ["signed"] = _g184.Int, ["unsigned"] = _g184.Int, ["unsigned int"] = _g184.Int, ["long"] = _g184.Int,
        ["long int"] = _g184.Int, ["long long"] = _g184.Int, ["int32_t"] = _g184.Int, ["uint32_t"] = _g184.Int, ["int64_t"] = _g184.Int, ["__int64"] = _g184.Int,
        ["unsigned long"] = _g184.UnsignedLong, ["unsigned long long"] = _g184.UnsignedLong, ["uint64_t"] = _g184.UnsignedLong, ["size_t"] = _g184.UnsignedLong,
        ["float"] = _g184.Float,
        ["double"] = _g184.Double, ["long double"] = _g184.Double,
        ["std::string"] = _g184.String, ["string"] = _g184.String, ["std::wstring"] = _g184.String, ["wstring"] = _g184.String, ["str"] = _g184.String, ["String"] = _g184.String,
    };

    // the value type of a type name ('const unsigned long' is UnsignedLong)
    public static _g184 _g2122(string typeName)
    {
        string name = string.Join(" ", (typeName ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries).Where(word => word != "const" && word != "volatile"));
        return typesByName.TryGetValue(name, out _g184 type) ? type : _g184.None;
    }

    // a fundamental (built-in) type
    public static bool _g2120(string typeName)
    {
        _g184 type = _g2122(typeName);
        return type != _g184.None && type != _g184.String;
    }

    // an integral type
    public static bool _g2113(_g184 type) => type == _g184.Char || type == _g184.Short || type == _g184.Int || type == _g184.UnsignedLong;

    // a value of type 'from' fits in type 'to' without a cast
    public static bool _g2153(_g184 from, _g184 to)
    {
        _g184[] widening = [_g184.Char, _g184.Short, _g184.Int, _g184.UnsignedLong];
        int fromRank = Array.IndexOf(widening, from), toRank = Array.IndexOf(widening, to);
        return from == to || fromRank > -1 && toRank > -1 && fromRank <= toRank;
    }

    // the value type of a literal
    public static _g184 _g2130(string value)
    {
        value = (value ?? "").Trim();
        if (value == "true" || value == "false")
            return _g184.Boolean;
        if (value.Length > 1 && value[0] == '"' || value.StartsWith("L\"") || value.StartsWith("u8\""))
            return _g184.String;
        if (value.Length > 2 && (value[0] == '\'' || value.StartsWith("L'")))
            return _g184.Char;
        string number = value.TrimStart('-', '+');
        if (!NumericLiterals.IsNumericLiteral(number))
            return _g184.None;
        bool hex = number.StartsWith("0x", StringComparison.OrdinalIgnoreCase);
        string suffix = new string(number.Reverse().TakeWhile(c => "uUlLfF".IndexOf(c) > -1 && !(hex && "fF".IndexOf(c) > -1)).Reverse().ToArray()).ToLowerInvariant();
        if (!hex && suffix.Contains('f'))
            return _g184.Float;
        if (!hex && (number.Contains('.') || number.IndexOfAny(['e', 'E']) > -1))
            return _g184.Double;
        return suffix.Contains('u') && suffix.Contains('l') ? _g184.UnsignedLong : _g184.Int;
    }

    // the C++ type name of a literal argument ("" when it is not a literal)
    public static string Copyright_CalnoTia_Solutions_g1756(string value, bool qualified)
    {
        switch (_g2130(value))
        {
            case _g184.Boolean: return "bool";
            case _g184.Char: return "char";
            case _g184.Int: return "int";
            case _g184.UnsignedLong: return "unsigned long";
            case _g184.Float: return "float";
            case _g184.Double: return "double";
            case _g184.String: return qualified ? "std::string" : "String";
            default: return "";
        }
    }

    // the short name can stand for the qualified type name: a user type, not a basic type of the same name
    public static bool _g2162(string shortTypeName, string typeName) =>
        typeName.EndsWith("." + shortTypeName, StringComparison.Ordinal) && _g2122(shortTypeName) == _g184.None;

    // a declaration 'Type name[dims]' or an allocation 'new Type[dims]': the type, the name and the brackets
    public static bool _g1758(string text, out string typeName, out string name, out string brackets, bool nameRequired, bool pointerAllowed)
    {
        typeName = name = brackets = "";
        string rest = text.Trim();
        if (rest.StartsWith("new "))
            rest = rest.Substring(4).TrimStart();
        typeName = IdentifierScanner.ReadQualifiedIdentifier(rest, 0);
        if (typeName.Length == 0 || !IdentifierScanner.IsQualifiedIdentifier(typeName))
            return false;
        rest = rest.Substring(typeName.Length).TrimStart();
        if (rest.StartsWith('<'))
        {
            int close = _g132._g155(rest, 0);
            if (close == -1)
                return false;
            typeName += rest.Substring(0, close + 1);
            rest = rest.Substring(close + 1).TrimStart();
        }
        if (rest.StartsWith('*') || rest.StartsWith('&'))
        {
            if (!pointerAllowed)
                return false;
            rest = rest.TrimStart('*', '&', ' ');
        }
        name = IdentifierScanner.ReadSimpleIdentifier(rest, 0);
        rest = rest.Substring(name.Length).TrimStart();
        if (nameRequired && name.Length == 0)
            return false;
        if (rest.StartsWith('['))
        {
            int end = rest.LastIndexOf(']');
            if (end == -1)
                return false;
            brackets = rest.Substring(0, end + 1);
            rest = rest.Substring(end + 1).TrimStart();
        }
        return rest.Length == 0 && (name.Length > 0 || brackets.Length > 0);
    }
}
