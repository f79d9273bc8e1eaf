// Basic types: the value type of a type name or of a literal, and the rules between them.
internal static class BasicTypeRules
{
    /// <summary>
    /// Keys are names as GetBasicType normalizes them, without const or volatile and with single
    /// blanks. Several sized names share one value type: long and int64_t map to Int, and size_t to
    /// UnsignedLong. Lookup is case-sensitive.
    /// </summary>
    private static readonly Dictionary<string, BasicValueType> typesByName = new()
    {
        ["bool"] = BasicValueType.Boolean,
        ["char"] = BasicValueType.Char, ["signed char"] = BasicValueType.Char, ["unsigned char"] = BasicValueType.Char, ["wchar_t"] = BasicValueType.Char,
        ["char8_t"] = BasicValueType.Char, ["char16_t"] = BasicValueType.Char, ["char32_t"] = BasicValueType.Char, ["int8_t"] = BasicValueType.Char, ["uint8_t"] = BasicValueType.Char,
        ["short"] = BasicValueType.Short, ["short int"] = BasicValueType.Short, ["unsigned short"] = BasicValueType.Short, ["int16_t"] = BasicValueType.Short, ["uint16_t"] = BasicValueType.Short,
        ["int"] = BasicValueType.Int, ["signed"] = BasicValueType.Int, ["unsigned"] = BasicValueType.Int, ["unsigned int"] = BasicValueType.Int, ["long"] = BasicValueType.Int,
        ["long int"] = BasicValueType.Int, ["long long"] = BasicValueType.Int, ["int32_t"] = BasicValueType.Int, ["uint32_t"] = BasicValueType.Int, ["int64_t"] = BasicValueType.Int, ["__int64"] = BasicValueType.Int,
        ["unsigned long"] = BasicValueType.UnsignedLong, ["unsigned long long"] = BasicValueType.UnsignedLong, ["uint64_t"] = BasicValueType.UnsignedLong, ["size_t"] = BasicValueType.UnsignedLong,
        ["float"] = BasicValueType.Float,
        ["double"] = BasicValueType.Double, ["long double"] = BasicValueType.Double,
        ["std::string"] = BasicValueType.String, ["string"] = BasicValueType.String, ["std::wstring"] = BasicValueType.String, ["wstring"] = BasicValueType.String, ["str"] = BasicValueType.String, ["String"] = BasicValueType.String,
    };

    // the value type of a type name ('const unsigned long' is UnsignedLong)
    public static BasicValueType GetBasicType(string typeName)
    {
        // Words are split on blanks, const and volatile are dropped, and the rest is rejoined with
        // single blanks: 'const  unsigned   long' becomes 'unsigned long'. Null counts as empty,
        // and a name with a pointer mark such as 'int*' matches no key.
        string name = string.Join(" ", (typeName ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries).Where(word => word != "const" && word != "volatile"));
        return typesByName.TryGetValue(name, out BasicValueType type) ? type : BasicValueType.None;
    }

    // a fundamental (built-in) type
    public static bool IsFundamentalType(string typeName)
    {
        BasicValueType type = GetBasicType(typeName);
        // String is a basic value type but not a fundamental one.
        return type != BasicValueType.None && type != BasicValueType.String;
    }

    // an integral type
    public static bool IsIntegralType(BasicValueType type) => type == BasicValueType.Char || type == BasicValueType.Short || type == BasicValueType.Int || type == BasicValueType.UnsignedLong;

    // a value of type 'from' fits in type 'to' without a cast
    public static bool FitsWithoutCast(BasicValueType from, BasicValueType to)
    {
        // Only integral types are ranked, so Char to Int is allowed (rank 0 to 2), UnsignedLong to
        // Int is not, and Int to Float is false; any type fits itself.
        BasicValueType[] widening = [BasicValueType.Char, BasicValueType.Short, BasicValueType.Int, BasicValueType.UnsignedLong];
        int fromRank = Array.IndexOf(widening, from), toRank = Array.IndexOf(widening, to);
        return from == to || fromRank > -1 && toRank > -1 && fromRank <= toRank;
    }

    // the value type of a literal
    public static BasicValueType GetLiteralValueType(string value)
    {
        value = (value ?? "").Trim();
        if (value == "true" || value == "false")
            return BasicValueType.Boolean;
        // && binds tighter than ||, so a plain literal needs a quote and more than one character,
        // while L" and u8" prefixes need no length check.
        if (value.Length > 1 && value[0] == '"' || value.StartsWith("L\"") || value.StartsWith("u8\""))
            return BasicValueType.String;
        // A char literal needs at least three characters, as in 'a'.
        if (value.Length > 2 && (value[0] == '\'' || value.StartsWith("L'")))
            return BasicValueType.Char;
        // A leading sign is dropped before the number test, so '-5' is Int.
        string number = value.TrimStart('-', '+');
        if (!NumericLiterals.IsNumericLiteral(number))
            return BasicValueType.None;
        bool hex = number.StartsWith("0x", StringComparison.OrdinalIgnoreCase);
        // The suffix is the trailing run of u, l and f letters. In hex, f is a digit and ends the
        // run: '0x1F' has no suffix, '0x10ul' has 'ul'.
        string suffix = new string(number.Reverse().TakeWhile(c => "uUlLfF".IndexOf(c) > -1 && !(hex && "fF".IndexOf(c) > -1)).Reverse().ToArray()).ToLowerInvariant();
        if (!hex && suffix.Contains('f'))
            return BasicValueType.Float;
        // Hex is excluded here because e and E are hex digits: '1e5' is Double, '0x1e' is not.
        if (!hex && (number.Contains('.') || number.IndexOfAny(['e', 'E']) > -1))
            return BasicValueType.Double;
        // Only u and l together give UnsignedLong: '3ul' is UnsignedLong, while '3u' and '3l' are
        // Int.
        return suffix.Contains('u') && suffix.Contains('l') ? BasicValueType.UnsignedLong : BasicValueType.Int;
    }

    // the C++ type name of a literal argument ("" when it is not a literal)
    public static string GetLiteralTypeName(string value, bool qualified)
    {
        switch (GetLiteralValueType(value))
        {
            case BasicValueType.Boolean: return "bool";
            case BasicValueType.Char: return "char";
            case BasicValueType.Int: return "int";
            case BasicValueType.UnsignedLong: return "unsigned long";
            case BasicValueType.Float: return "float";
            case BasicValueType.Double: return "double";
            // String literals give 'std::string' when qualified is set and 'String' otherwise;
            // non-literals give an empty string.
            case BasicValueType.String: return qualified ? "std::string" : "String";
            default: return "";
        }
    }

    // the short name can stand for the qualified type name: a user type, not a basic type of the same name
    public static bool IsShortNameOfUserType(string shortTypeName, string typeName) =>
        typeName.EndsWith("." + shortTypeName, StringComparison.Ordinal) && GetBasicType(shortTypeName) == BasicValueType.None;

    // a declaration 'Type name[dims]' or an allocation 'new Type[dims]': the type, the name and the brackets
    public static bool ParseArrayDeclaration(string text, out string typeName, out string name, out string brackets, bool nameRequired, bool pointerAllowed)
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
            int close = BracketMatching.ClosingAngleBracketIndex(rest, 0);
            if (close == -1)
                return false;
            // Template arguments stay part of the type: 'std::vector<int> v[3]' gives type
            // 'std::vector<int>', name 'v', brackets '[3]'.
            typeName += rest.Substring(0, close + 1);
            rest = rest.Substring(close + 1).TrimStart();
        }
        if (rest.StartsWith('*') || rest.StartsWith('&'))
        {
            if (!pointerAllowed)
                return false;
            // Pointer and reference marks are skipped and are not kept in the type name.
            rest = rest.TrimStart('*', '&', ' ');
        }
        name = IdentifierScanner.ReadSimpleIdentifier(rest, 0);
        rest = rest.Substring(name.Length).TrimStart();
        if (nameRequired && name.Length == 0)
            return false;
        if (rest.StartsWith('['))
        {
            // The last ']' is used, so several dimensions such as '[2][3]' all land in brackets.
            int end = rest.LastIndexOf(']');
            if (end == -1)
                return false;
            brackets = rest.Substring(0, end + 1);
            rest = rest.Substring(end + 1).TrimStart();
        }
        // Nothing may follow, and a name or brackets must be present, so 'new int[n]' can pass
        // with an empty name when nameRequired is false.
        return rest.Length == 0 && (name.Length > 0 || brackets.Length > 0);
    }
}
