using System.Collections.Generic;
using System.Text;

// Declarations of the final pass: C++ type names to Python ones, variable declarations to assignments, casts.
internal static class TypeConverter
{
    // longest names first so that 'unsigned long long' is not taken as 'long'
    internal static readonly (string CppType, string PythonType)[] PythonTypes =
    {
        ("unsigned long long", "int"), ("unsigned short", "int"), ("unsigned long", "int"), ("unsigned char", "int"),
        ("unsigned int", "int"), ("long long", "int"), ("long double", "float"), ("std::wstring", "str"),
        ("std::string", "str"), ("std::vector", "list"), ("std::list", "list"), ("std::deque", "list"),
        ("std::map", "dict"), ("std::unordered_map", "dict"), ("std::set", "set"), ("std::unordered_set", "set"),
        ("wstring", "str"), ("string", "str"), ("wchar_t", "str"), ("double", "float"), ("size_t", "int"),
        ("unsigned", "int"), ("short", "int"), ("long", "int"), ("char", "str"),
    };

    // without 'std::' (using namespace std) the containers are only taken when their template arguments follow
    private static readonly (string CppType, string PythonType)[] Containers =
    {
        ("unordered_map", "dict"), ("unordered_set", "set"), ("vector", "list"), ("deque", "list"), ("map", "dict"),
    };

    internal static void ConvertTypes(ref string line)
    {
        foreach (var (cppType, pythonType) in PythonTypes)
        {
            if (TextUtil.IndexOfWord(line, cppType, 0, true) > -1)
                line = TextUtil.ReplaceAll(line, cppType, pythonType, true, true);
        }
        foreach (var (cppType, pythonType) in Containers)
        {
            int pos = -1;
            while ((pos = TextUtil.IndexOfWord(line, cppType, pos + 1, true)) > -1)
            {
                if (pos + cppType.Length < line.Length && line[pos + cppType.Length] == '<' && (pos == 0 || line[pos - 1] != '.'))
                    line = line.Remove(pos, cppType.Length).Insert(pos, pythonType);
            }
        }
        // wide and UTF-8 string literals are Python strings
        foreach (string prefix in new[] { "u8\"", "L\"" })
        {
            int pos = -1;
            while ((pos = TextUtil.IndexOfCode(line, prefix, pos + 1, true)) > -1)
            {
                if (pos == 0 || !TextUtil.IsIdentifierChar(line[pos - 1]))
                    line = line.Remove(pos, prefix.Length - 1);
            }
        }
        // template arguments of the Python containers are dropped: list<int> -> list
        foreach (string container in new[] { "list", "dict", "set" })
        {
            int pos = -1;
            while ((pos = TextUtil.IndexOfWord(line, container, pos + 1, true)) > -1)
            {
                int open = pos + container.Length;
                if (open < line.Length && line[open] == '<')
                {
                    int close = PythonTypeNames.ClosingAngle(line, open);
                    if (close > -1)
                        line = line.Remove(open, close - open + 1);
                }
            }
        }
    }
}

internal static class PythonTypeNames
{
    internal static readonly Dictionary<string, string> DefaultValues = new Dictionary<string, string>
    {
        { "int", "0" }, { "float", "0.0" }, { "str", "\"\"" }, { "bool", "False" }, { "list", "[]" }, { "dict", "{}" }, { "set", "set()" }, { "auto", "None" }
    };

    internal static int ClosingAngle(string text, int open)
    {
        int depth = 0;
        for (int i = open; i < text.Length; i++)
        {
            if (text[i] == '<')
                depth++;
            else if (text[i] == '>' && --depth == 0)
                return i;
        }
        return -1;
    }
}

internal static class DeclarationConverter
{
    internal static readonly Dictionary<string, string> DeclaredTypes = new Dictionary<string, string>(); // name -> type, for member conversions

    private static readonly string[] Modifiers = { "const ", "static ", "constexpr ", "volatile ", "register ", "mutable ", "inline " };

    // 'Type name = value' becomes 'name = value'; 'Type name;' gets the type's default value; 'Type name(args)' a constructor call
    internal static void ConvertLine(ref string line)
    {
        string indent = StringHelper.LeadingWhitespace(line);
        string text = line.Trim().TrimEnd(';').TrimEnd();
        bool isStatic = false;
        foreach (string modifier in Modifiers)
        {
            while (text.StartsWith(modifier, System.StringComparison.Ordinal))
            {
                isStatic |= modifier == "static ";
                text = text.Substring(modifier.Length).TrimStart();
            }
        }
        string type = IdentifierParser.ReadIdentifier(text, 0);
        while (type.Length < text.Length && text.Substring(type.Length).StartsWith("::", System.StringComparison.Ordinal))
            type += "::" + IdentifierParser.ReadIdentifier(text, type.Length + 2);
        bool known = PythonTypeNames.DefaultValues.ContainsKey(type) || TypeCache.IsType(type);
        if (type.Length == 0 || !known && !IsTypeAndName(text, type))
            return;
        string rest = text.Substring(type.Length), templateArguments = "";
        if (rest.StartsWith('<'))
        {
            int close = PythonTypeNames.ClosingAngle(rest, 0);
            if (close == -1)
                return;
            templateArguments = rest.Substring(0, close + 1);
            rest = rest.Substring(close + 1);
        }
        // 'int a = 1, *b;' declares each name in turn
        List<string> declarators = TextUtil.SplitTopLevel(rest, ',', true);
        if (declarators.Count > 1)
        {
            string typeText = text.Substring(0, text.Length - rest.Length);
            for (int i = 0; i < declarators.Count; i++)
            {
                string single = indent + (isStatic ? "static " : "") + typeText + " " + declarators[i].Trim();
                ConvertLine(ref single);
                declarators[i] = single;
            }
            line = string.Join("\r\n", declarators);
            return;
        }
        bool isPointer = rest.TrimStart().StartsWith('*');
        rest = rest.TrimStart('*', '&', ' ');
        string name = IdentifierParser.ReadIdentifier(rest, 0);
        if (name.Length == 0)
            return;
        string after = rest.Substring(name.Length).Trim();
        string value;
        if (after.StartsWith('['))
        {
            // arrays: 'int a[3]' -> a = [0] * 3, 'int a[] = {1, 2}' -> a = [1, 2] (the final pass turns the braces into brackets)
            int equals = TextUtil.IndexOfCode(after, "=", 0, true);
            string dimensions = equals > -1 ? after.Substring(0, equals).Trim() : after;
            if (equals > -1)
                value = after.Substring(equals + 1).Trim();
            else
            {
                string[] sizes = dimensions.Trim('[', ']').Split("][");
                string element = PythonTypeNames.DefaultValues.TryGetValue(type, out string elementValue) ? elementValue : "None";
                value = System.Array.Exists(sizes, size => size.Trim().Length == 0) ? "[]" : "[" + element + "] * " + sizes[^1].Trim();
                for (int dimension = sizes.Length - 2; dimension >= 0 && value != "[]"; dimension--)
                    value = "[" + value + " for _ in range(" + sizes[dimension].Trim() + ")]";
            }
        }
        else if (after.Length == 0 && isPointer)
            value = "None";
        else if (after.Length == 0)
            value = PythonTypeNames.DefaultValues.TryGetValue(type, out string defaultValue) ? defaultValue : type.Replace("::", ".") + "()";
        else if (after.StartsWith('=') && !after.StartsWith("=="))
            value = after.Substring(1).Trim();
        else if ((after.StartsWith('(') && after.EndsWith(')') || after.StartsWith('{') && after.EndsWith('}')) && (TypeCache.IsType(type) || !known))
            value = type.Replace("::", ".") + "(" + after.Substring(1, after.Length - 2) + ")";
        else
            return;
        if (value.StartsWith("new "))
            value = value.Substring(4).TrimStart();
        if (value.StartsWith('{'))
            StandardLibraryConverter.ConvertContainerInitializer(ref value, type + templateArguments, StlTypeNames.PythonTypeOf(type));
        DeclaredTypes[name] = type + templateArguments;
        // the 'Include type hints' option: 'name: hint = value'
        string typeHint = Options._g912.Copyright_CalnoTia_Solutions_g921 ? _g2287._g2289(type + templateArguments, isPointer ? "*" : "", after.StartsWith('[') ? "[]" : "", null, false) : "";
        if (typeHint.Length > 0)
            typeHint = ": " + (isStatic && PostProcessor.IsClassLevel(indent.Length) ? "ClassVar[" + typeHint + "]" : typeHint);
        line = indent + name + typeHint + " = " + value;
    }

    private static readonly HashSet<string> StatementWords = new HashSet<string> { "return", "delete", "throw", "else", "case", "goto", "co_return", "co_yield", "co_await", "using", "typedef", "namespace", "class", "struct", "enum", "union", "template", "friend", "operator", "def", "import", "from", "raise", "pass", "print", "not", "and", "or", "in", "is", "lambda", "yield", "del", "assert", "global", "with" };

    // an unknown type followed by a name ('Foo f', 'Foo* p = ...'): a declaration of a class the file does not define
    private static bool IsTypeAndName(string text, string type)
    {
        if (StatementWords.Contains(type) || type.Contains('.') || text.Contains('(') && text.IndexOf('(') < text.IndexOf(' ') || text.Contains(" operator"))
            return false;
        string rest = text.Substring(type.Length);
        if (rest.StartsWith('<'))
        {
            int close = PythonTypeNames.ClosingAngle(rest, 0);
            if (close == -1)
                return false;
            rest = rest.Substring(close + 1);
        }
        if (rest.Length == 0 || !(char.IsWhiteSpace(rest[0]) || rest[0] == '*' || rest[0] == '&'))
            return false;
        rest = rest.TrimStart('*', '&', ' ');
        string name = IdentifierParser.ReadIdentifier(rest, 0);
        string after = rest.Substring(name.Length).TrimStart();
        return name.Length > 0 && !StatementWords.Contains(name) && (after.Length == 0 || after[0] == '=' && !after.StartsWith("==") || after[0] == '[' || after[0] == '(' || after[0] == '{');
    }

    internal static void InsertDeclarations(List<string> declarations, StringBuilder target, int position, ref int insertPosition)
    {
        string text = string.Join("\r\n", declarations) + "\r\n";
        if (position > 0 && target[position - 1] != '\n')
            text = "\r\n" + text;
        target.Insert(position, text);
        if (insertPosition >= position)
            insertPosition += text.Length;
        declarations.Clear();
    }
}

internal static class IndentationHelper
{
    // after the leading import and comment lines of the output
    internal static int GetInsertPosition(StringBuilder target)
    {
        string text = target.ToString();
        int position = 0;
        while (position < text.Length)
        {
            int end = text.IndexOf('\n', position);
            string line = (end == -1 ? text.Substring(position) : text.Substring(position, end - position)).Trim();
            if (!(line.StartsWith("import ") || line.StartsWith("from ") || line.StartsWith('#')))
                break;
            position = end == -1 ? text.Length : end + 1;
        }
        return position;
    }
}

internal static class CastConverter
{
    private static readonly string[] CastKeywords = { "static_cast", "dynamic_cast", "reinterpret_cast", "const_cast" };

    // casts to a Python value type become conversions (int(x)); other casts are dropped
    internal static void RemoveCasts(ref string line)
    {
        foreach (string keyword in CastKeywords)
        {
            int pos;
            while ((pos = TextUtil.IndexOfWord(line, keyword, 0, true)) > -1)
            {
                int open = pos + keyword.Length;
                int close = open < line.Length && line[open] == '<' ? PythonTypeNames.ClosingAngle(line, open) : -1;
                if (close == -1 || close + 1 >= line.Length || line[close + 1] != '(')
                    break;
                string type = line.Substring(open + 1, close - open - 1).Trim();
                line = line.Remove(pos, close + 1 - pos).Insert(pos, CastTarget(type));
            }
        }
        int paren = -1;
        while ((paren = TextUtil.IndexOfCode(line, "(", paren + 1, true)) > -1)
        {
            int close = line.IndexOf(')', paren);
            if (close == -1)
                break;
            string type = line.Substring(paren + 1, close - paren - 1).Trim();
            string bare = type.TrimEnd('*', '&', ' ');
            bool isType = bare.Length > 0 && (PythonTypeNames.DefaultValues.ContainsKey(bare) || TypeCache.IsType(bare)) && !(paren > 0 && TextUtil.IsIdentifierChar(TextUtil.PreviousNonSpaceChar(line, paren - 1)));
            if (!isType || close + 1 >= line.Length || !(TextUtil.IsIdentifierChar(line[close + 1]) || line[close + 1] == '('))
                continue;
            string operand = line[close + 1] == '(' ? line.Substring(close + 1, ClosingParen(line, close + 1) - close) : IdentifierParser.ReadIdentifier(line, close + 1);
            string target = CastTarget(type);
            line = line.Substring(0, paren) + (target.Length > 0 ? target + (operand.StartsWith('(') ? operand : "(" + operand + ")") : operand) + line.Substring(close + 1 + operand.Length);
        }
    }

    private static string CastTarget(string type)
    {
        return type == "int" || type == "float" || type == "str" || type == "bool" ? type : "";
    }

    private static int ClosingParen(string text, int open)
    {
        int depth = 0;
        for (int i = open; i < text.Length; i++)
        {
            if (text[i] == '(')
                depth++;
            else if (text[i] == ')' && --depth == 0)
                return i;
        }
        return text.Length - 1;
    }
}
