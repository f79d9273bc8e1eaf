/*
 * Classifies C++ types and maps them to Python type names, using fixed sets of string, char and
 * value types plus the known-type cache for user classes. TryInferType guesses the type of a
 * simple expression: from a literal's form, from a new-expression, or by looking the text up in
 * the current symbol table. When the type is templated, it splits off the template arguments.
 */
using System.Collections.Generic;

// Type facts of the statement helpers: categories of C++ types and the types of simple expressions.
internal static class TypeMapper
{
    private static readonly HashSet<string> stringTypes = new HashSet<string> { "std::string", "string", "std::wstring", "wstring", "str", "std::u16string", "std::u32string", "std::u8string" };
    private static readonly HashSet<string> charTypes = new HashSet<string> { "char", "wchar_t", "char8_t", "char16_t", "char32_t", "unsigned char", "signed char" };
    private static readonly HashSet<string> valueTypes = new HashSet<string> { "int", "long", "short", "unsigned", "signed", "bool", "float", "double", "size_t", "long long", "unsigned int", "unsigned long", "unsigned short", "long double", "int8_t", "int16_t", "int32_t", "int64_t", "uint8_t", "uint16_t", "uint32_t", "uint64_t", "auto", "void" };
    /// <summary>
    /// These are C functions whose results are char pointers, and the names are stored without the
    /// std:: qualifier.
    /// </summary>
    private static readonly HashSet<string> charPointerFunctions = new HashSet<string> { "strcpy", "strncpy", "strcat", "strncat", "strchr", "strrchr", "strstr", "strpbrk", "strtok", "strdup", "getenv", "gets", "fgets", "asctime", "ctime", "strerror" };

    internal static string GetTypeName(TypeCategory category)
    {
        // Both chars and strings map to "str", because Python has no separate char type. Every
        // other category gives an empty string.
        return category == TypeCategory.Char || category == TypeCategory.String ? "str" : category == TypeCategory.Object ? "object" : "";
    }

    // the Python type of a C++ type name
    internal static string GetTypeName(string cppType)
    {
        TypeCategory category = GetCategory(cppType);
        if (category != TypeCategory.Undetermined)
            return GetTypeName(category);
        // This branch runs only when the category is undetermined. For example, "const double"
        // gives "float". Any other listed value type, including auto and void, gives "int".
        // Pointers and templates come back unchanged.
        string type = cppType.Replace("const ", "").Trim();
        return type is "float" or "double" or "long double" ? "float" : type == "bool" ? "bool" : valueTypes.Contains(type) ? "int" : type;
    }

    internal static TypeCategory GetCategory(string typeName)
    {
        string type = typeName.Replace("const ", "").Trim();
        if (stringTypes.Contains(type))
            return TypeCategory.String;
        if (charTypes.Contains(type))
            return TypeCategory.Char;
        // Built-in scalars, pointers, references, templates and qualified names are never looked
        // up as user classes.
        if (valueTypes.Contains(type) || type.EndsWith('*') || type.EndsWith('&') || type.Contains('<') || type.Contains("::"))
            return TypeCategory.Undetermined;
        // A bare name becomes Object only when the type cache knows it.
        return TypeCache.IsType(type) ? TypeCategory.Object : TypeCategory.Undetermined;
    }

    // pointers, smart pointers and optionals may hold no object
    internal static bool IsNullable(string typeName)
    {
        // Rewriting "::" as "." lets one set of prefix tests match both "std::shared_ptr" and
        // "std.shared_ptr".
        string type = typeName.Replace("::", ".").Trim();
        return type.EndsWith('*') || type.StartsWith("std.shared_ptr") || type.StartsWith("std.unique_ptr") || type.StartsWith("std.weak_ptr") || type.StartsWith("std.optional") || type.StartsWith("shared_ptr<") || type.StartsWith("unique_ptr<");
    }

    internal static bool IsCharPointerFunction(string functionName) => charPointerFunctions.Contains(functionName.Replace("std::", ""));

    // the type of a literal, a known variable or a new-expression: the type, its template arguments and the quote of a literal
    internal static bool TryInferType(string expression, out string dataType, out string secondSegment, out string leftSideQuote, bool allowMemberAccess, bool allowCalls)
    {
        // All out values are empty on every false return.
        dataType = secondSegment = leftSideQuote = "";
        string text = expression.Trim();
        if (text.Length == 0)
            return false;
        // Narrow, wide and u8 string literals all infer std::string with a double quote. Other
        // prefixes, such as u" or U", are not recognised here.
        if (text[0] == '"' || text.StartsWith("L\"") || text.StartsWith("u8\""))
        {
            dataType = "std::string";
            leftSideQuote = "\"";
            return true;
        }
        if (text[0] == '\'')
        {
            dataType = "char";
            leftSideQuote = "'";
            return true;
        }
        if (text == "true" || text == "false")
        {
            dataType = "bool";
            return true;
        }
        // A leading minus counts only when a digit follows, so "-x" falls through to the variable
        // lookup.
        if (char.IsDigit(text[0]) || text[0] == '-' && text.Length > 1 && char.IsDigit(text[1]))
        {
            // For example, "1.5" and "2f" give double, "42" gives int, and "0x1f" gives int,
            // because the hex test stops its trailing f from marking a float.
            dataType = text.Contains('.') || text.EndsWith('f') && !text.StartsWith("0x") ? "double" : "int";
            return true;
        }
        string typeText;
        if (text.StartsWith("new "))
            typeText = text.Substring(4).Trim();
        else
        {
            // The callers choose whether member accesses and calls may go to the variable lookup.
            // Expressions they disallow fail without being looked up.
            if (!allowMemberAccess && (text.Contains('.') || text.Contains("->")) || !allowCalls && text.Contains('('))
                return false;
            // An unknown variable gives an empty type, and the method returns false.
            typeText = SymbolTable.Current.GetVariableType(text);
            if (typeText.Length == 0)
                return false;
        }
        int angle = typeText.IndexOf('<');
        int paren = typeText.IndexOf('(');
        // The angle bracket counts only when it comes before any parenthesis, so that
        // "Foo(std::vector<int>)" is split at the call.
        if (angle > -1 && (paren == -1 || angle < paren))
        {
            int close = PythonTypeNames.ClosingAngle(typeText, angle);
            dataType = typeText.Substring(0, angle).Trim();
            // For example, "std::vector<int>" gives dataType "std::vector" and secondSegment
            // "<int>". If no closing bracket is found, the rest of the text is kept.
            secondSegment = close > -1 ? typeText.Substring(angle, close - angle + 1) : typeText.Substring(angle);
        }
        else
            dataType = (paren > -1 ? typeText.Substring(0, paren) : typeText).Trim();
        return dataType.Length > 0;
    }
}
