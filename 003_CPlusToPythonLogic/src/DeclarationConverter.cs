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
        ("std::string", "str"), ("std::list", "list"), ("std::deque", "list"),
        ("std::set", "set"), ("std::unordered_set", "set"), ("std::pair", "tuple"), ("std::tuple", "tuple"),
        ("wstring", "str"), ("string", "str"), ("wchar_t", "str"), ("double", "float"), ("size_t", "int"),
        ("unsigned", "int"), ("short", "int"), ("long", "int"), ("char", "str"),
    };

    // without 'std::' (using namespace std) the containers are only taken when their template arguments follow
    // (ContainerTypes takes vector, map and unordered_map)
    private static readonly (string CppType, string PythonType)[] Containers =
    {
        ("unordered_set", "set"), ("deque", "list"),
    };

    internal static void ConvertTypes(ref string line)
    {
        // a declaration is converted first: its conversion needs the C++ type
        DeclarationConverter.ConvertLine(ref line);
        ConvertTypeNames(ref line);
    }

    internal static void ConvertTypeNames(ref string line)
    {
        // the first commit's Python containers: std::vector<int> -> list<int>, std::map<K, V>::iterator -> dict_iterator<K, V>
        ContainerTypes.ConvertContainerTypes(ref line, true);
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
                // Only taken when '<' follows directly and the name is not a member ('.deque<'):
                // "deque<int> d" becomes "list<int> d", and the arguments are dropped below.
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
                // The prefix counts only when it does not end an identifier. "L\"ab\"" becomes
                // "\"ab\"", but in "URL\"" the 'L' is kept. Removing one character fewer than the
                // prefix length keeps the quote.
                if (pos == 0 || !TextUtil.IsIdentifierChar(line[pos - 1]))
                    line = line.Remove(pos, prefix.Length - 1);
            }
        }
        // template arguments of the Python containers and of the file's class and function templates are dropped: list<int> -> list,
        // Box<int>(3) -> Box(3), maxOf<int>(1, 2) -> maxOf(1, 2)
        for (int open = TextUtil.IndexOfCode(line, "<", 0, true); open > 0; open = TextUtil.IndexOfCode(line, "<", open + 1, true))
        {
            string name = IdentifierParser.GetIdentifierBefore(line, open - 1);
            // A space before '<' marks a comparison ('a < b'), not template arguments.
            int close = name.Length > 0 && line[open - 1] != ' ' ? PythonTypeNames.ClosingAngle(line, open) : -1;
            if (close > -1 && (ContainerTypes.IsTargetType(name) || name is "set" or "tuple" || TypeCache.IsType(name) || Templates.FunctionNames.Contains(name) && TextUtil.NextNonSpaceChar(line, close + 1) == '('))
                line = line.Remove(open, close - open + 1);
        }
    }
}

internal static class PythonTypeNames
{
    /// <summary>
    /// "auto" has no Python type, so its default value is None.
    /// </summary>
    internal static readonly Dictionary<string, string> DefaultValues = new Dictionary<string, string>
    {
        { "int", "0" }, { "float", "0.0" }, { "str", "\"\"" }, { "bool", "False" }, { "list", "[]" }, { "dict", "{}" }, { "set", "set()" }, { "auto", "None" }
    };

    internal static int ClosingAngle(string text, int open)
    {
        // Each '>' closes one level, so "list<list<int>>" closes at the last '>'. An unbalanced
        // text gives -1.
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

    // 'Type name = value' becomes 'name = value', through the first commit's declaration conversion (VariableDeclarationConversion): the type's default
    // value, char arrays as strings, arrays as lists ('new int[n]' as ArrayConversion writes it), the type hint
    internal static void ConvertLine(ref string line)
    {
        string indent = StringHelper.LeadingWhitespace(line);
        string text = line.Trim().TrimEnd(';').TrimEnd();
        bool isStatic = false;
        // Setting m to -1 restarts the scan after each removal, so modifiers in any order ("const
        // static", "static const") are all stripped.
        for (int m = 0; m < Modifiers.Length; m++)
        {
            string modifier = Modifiers[m];
            while (text.StartsWith(modifier, System.StringComparison.Ordinal))
            {
                // Only static is remembered, so it can be put back when a line with several
                // declarators is split below.
                isStatic |= modifier == "static ";
                text = text.Substring(modifier.Length).TrimStart();
                m = -1;
            }
        }
        string type = IdentifierParser.ReadIdentifier(text, 0);
        // A qualified type is read whole: "std::vector<int> v" gives the type "std::vector".
        while (type.Length < text.Length && text.Substring(type.Length).StartsWith("::", System.StringComparison.Ordinal))
            type += "::" + IdentifierParser.ReadIdentifier(text, type.Length + 2);
        // the C++ names of basic types may be several words ('unsigned long long')
        foreach (var (cppType, _) in TypeConverter.PythonTypes)
        {
            // A longer multi-word basic type replaces the single word read, but only when a
            // non-identifier character follows it. In "unsigned int x", "unsigned" becomes
            // "unsigned int".
            if (cppType.Length > type.Length && text.StartsWith(cppType, System.StringComparison.Ordinal) && text.Length > cppType.Length && !TextUtil.IsIdentifierChar(text[cppType.Length]))
            {
                type = cppType;
                break;
            }
        }
        bool known = PythonTypeNames.DefaultValues.ContainsKey(type) || BasicTypeRules.GetBasicType(type) != BasicValueType.None || StlTypeNames.PythonTypeOf(type).Length > 0 || TypeCache.IsType(type);
        // A type that is not known is taken only in the form 'Type name'.
        if (type.Length == 0 || !known && !IsTypeAndName(text, type))
            return;
        string rest = text.Substring(type.Length), templateArguments = "";
        if (rest.StartsWith('<'))
        {
            // An unclosed '<' means the line is not a declaration. The arguments are cut off
            // before splitting, so commas inside them do not separate declarators.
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
            // The type text includes the template arguments: "std::map<int, int> a, b" gives
            // "std::map<int, int> a" and "std::map<int, int> b", each converted by recursion.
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
        string declarator = rest.TrimStart('*', '&', ' ');
        string name = IdentifierParser.ReadIdentifier(declarator, 0);
        string after = declarator.Substring(name.Length).Trim();
        // The name must be followed by nothing, '[', '(', '{' or a single '=', so "a == b" is
        // rejected. Keywords are not names.
        if (name.Length == 0 || StatementWords.Contains(name) || !(after.Length == 0 || after[0] is '[' or '(' or '{' || after[0] == '=' && !after.StartsWith("==")))
            return;
        // The parentheses must close at the end. Empty ones, or an argument that parses as a
        // declaration, mean a function, so "Foo f(1)" stays a construction.
        if (after.StartsWith('(') && (!after.EndsWith(')') || after.Substring(1, after.Length - 2).Trim().Length == 0
            || TextUtil.SplitTopLevel(after.Substring(1, after.Length - 2), ',', true).Exists(argument => ExpressionParser.IsDeclaration(argument, out _, out _))))
            return; // 'Type name()' and 'Type name(int a)' declare functions
        if (SymbolTable.Current.GetTypeKind(type) == TypeKind.TemplateTypeParameter && TypeParameterValue(type, after, out string made))
        {
            line = indent + type + " " + name + made;
            after = made.TrimStart();
        }
        string declaration = line.Trim().TrimEnd(';').TrimEnd();
        if (after.StartsWith('{') && after.EndsWith('}'))
        {
            // 'Foo f{1}' constructs as 'Foo f(1)' does and 'int n{}' takes the type's default value as 'int n' does; a container's
            // braces are its elements
            string inner = after.Substring(1, after.Length - 2).Trim();
            // "std::vector<int> v{1, 2}" keeps " = {1, 2}", "Foo f{1}" becomes "Foo f(1)" and "int
            // n{}" becomes "int n".
            string initializer = StlTypeNames.PythonTypeOf(type).Length > 0 ? " = " + after : inner.Length > 0 ? "(" + inner + ")" : "";
            declaration = declaration.Substring(0, declaration.Length - after.Length).TrimEnd() + initializer;
        }
        else if (after.Length == 0 && rest.TrimStart().StartsWith('*'))
            declaration += " = None"; // a pointer declared without a value points to no object
        declaration = indent + declaration + ";";
        List<string> declarationLines = new List<string> { declaration };
        int position = 0;
        string typeHint = "";
        bool skipped = true;
        // Member conversion runs only at class level. If it skips the declaration, or it never ran
        // and 'skipped' is still true, the variable conversion runs.
        if (PostProcessor.IsClassLevel(indent.Length))
            VariableDeclarationConversion.ConvertMemberDeclaration(ref declaration, declarationLines, 0, ref position, PostProcessor.CurrentClass, "", out _, "public", false, new FunctionBodyState(), out _, out _, out skipped, out typeHint);
        if (skipped)
            VariableDeclarationConversion.ConvertVariableDeclaration(ref declaration, declarationLines, 0, ref position, true, new FunctionBodyState(), out _, out typeHint);
        int equals = declaration.IndexOf(" = ", System.StringComparison.Ordinal);
        // When the result is not an assignment to this name, the line keeps its earlier form.
        if (equals == -1 || declaration.Substring(0, equals).Trim() != name)
            return;
        string value = ArrayValue(declaration.Substring(equals + 3).Trim().TrimEnd(';').TrimEnd());
        // "new Foo(1)" becomes "Foo(1)".
        if (value.StartsWith("new "))
            value = value.Substring(4).TrimStart();
        if (ContainerTypes.IsIteratorType(type))
            value = IteratorValue(type, value);
        // The template arguments go with the type so that ConvertTypeNames reduces
        // "std::vector<int>" to "list".
        string pythonType = type + templateArguments;
        TypeConverter.ConvertTypeNames(ref pythonType);
        if (value.StartsWith('{'))
            StandardLibraryConverter.ConvertContainerInitializer(ref value, pythonType, StlTypeNames.PythonTypeOf(pythonType));
        // The last declaration of a name sets its recorded type.
        DeclaredTypes[name] = pythonType;
        line = indent + name + typeHint + " = " + value;
    }

    // a value of a type parameter's type made from one value is that value ('T r(v)', 'T r = T(v)' give ' = v'); made from
    // none, it is declared without one and takes the type parameter's default value, None (Common.TryGetDefaultValue)
    private static bool TypeParameterValue(string type, string after, out string made)
    {
        made = after.StartsWith('=') ? after.Substring(1).Trim() : after;
        if (made.StartsWith(type + "(") || made.StartsWith(type + "{"))
            made = made.Substring(type.Length);
        // The value must be one bracketed argument that closes at the very end. "T r(a, b)"
        // returns false.
        if (!made.StartsWith('(') && !made.StartsWith('{') || BracketMatching.ClosingBracketIndex(made, 0) != made.Length - 1 || TextUtil.SplitTopLevel(made.Substring(1, made.Length - 2), ',', true).Count > 1)
            return false;
        made = made.Substring(1, made.Length - 2).Trim();
        made = made.Length > 0 ? " = " + made : "";
        return true;
    }

    // an iterator has no Python form outside a loop (the first commit's note); one at the start of a container iterates it:
    // iter(v), iter(m.items()) for a map
    private static string IteratorValue(string type, string value)
    {
        // The note is added for every iterator declaration, including ones rewritten below.
        ConversionProgress.AddConverterComment(MessageID.IteratorContext);
        foreach (string begin in new[] { ".begin()", ".cbegin()" })
        {
            if (value.EndsWith(begin) && value.Length > begin.Length)
            {
                string container = value.Substring(0, value.Length - begin.Length);
                // A vector iterator iterates the container itself, any other kind its items():
                // "m.begin()" becomes "iter(m.items())". The length check rejects a bare
                // ".begin()".
                return "iter(" + container + (ContainerTypes.GetKindFromIterator(type) == StlContainerType.STLVector ? "" : ".items()") + ")";
            }
        }
        return value;
    }

    // 'new int[2][3]': ArrayConversion writes the list of the last dimension, the dimensions before it repeat that list
    private static string ArrayValue(string value)
    {
        if (value.StartsWith("new String(new char[", System.StringComparison.Ordinal))
            return "\"\""; // a char buffer is a string, empty until it is written
        int open = value.IndexOf('[');
        // Only "new X[...]" forms ending in ']' are changed. "new Foo(x)" is returned as it is.
        if (!value.StartsWith("new ") || open == -1 || !value.EndsWith(']'))
            return value;
        List<string> sizes = new List<string>();
        // Collects each size in order: "new int[2][3]" gives "2" and "3".
        for (int close; open < value.Length && value[open] == '[' && (close = value.IndexOf(']', open)) > -1; open = close + 1)
            sizes.Add(value.Substring(open + 1, close - open - 1).Trim());
        // Only the last dimension is converted, as a dummy assignment "x = ..."; the "x = " prefix
        // (four characters) is removed after. If "new " is still there, the conversion failed and
        // the value stays as it was.
        string list = "x = " + value.Substring(0, value.IndexOf('[')) + "[" + sizes[^1] + "]";
        ArrayConversion.ConvertPointerArrays(ref list);
        if (list.Contains("new "))
            return value;
        list = list.Substring(4);
        for (int dimension = sizes.Count - 2; dimension >= 0; dimension--)
            list = "[" + list + " for _ in range(" + sizes[dimension] + ")]";
        return list;
    }

    private static readonly HashSet<string> StatementWords = new HashSet<string> { "return", "delete", "throw", "else", "case", "goto", "co_return", "co_yield", "co_await", "using", "typedef", "namespace", "class", "struct", "enum", "union", "template", "friend", "operator", "def", "import", "from", "raise", "pass", "print", "not", "and", "or", "in", "is", "lambda", "yield", "del", "assert", "global", "nonlocal", "with" };

    // an unknown type followed by a name ('Foo f', 'Foo* p = ...'): a declaration of a class the file does not define
    private static bool IsTypeAndName(string text, string type)
    {
        // Rejects keywords, member access, a '(' before the first space (a call) and operator
        // declarations.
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
        // The type must be followed by whitespace, '*' or '&', so "Foo=1" is not a declaration.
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
        // When the position is not at a line start, a line break goes first so the declarations
        // begin their own line.
        if (position > 0 && target[position - 1] != '\n')
            text = "\r\n" + text;
        target.Insert(position, text);
        // An insert position at or after the insertion point moves by the inserted length.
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
            // Stops at the first line that is not an import, a from-import or a comment. A blank
            // line also stops it. Returns that line's start, or the text length when every line
            // qualifies.
            if (!(line.StartsWith("import ") || line.StartsWith("from ") || line.StartsWith('#')))
                break;
            position = end == -1 ? text.Length : end + 1;
        }
        return position;
    }
}

internal static class CastConverter
{
    // the first commit's cast conversion writes the casts as '(T)x'; casts to a Python value type then become conversions
    // (int(x)), other casts are dropped
    internal static void RemoveCasts(ref string line)
    {
        // the pointer casts (with the static casts) then clear what the other keyword casts leave ('(const str)')
        CastConversion.ConvertKeywordCasts(ref line, "reinterpret_cast");
        CastConversion.ConvertKeywordCasts(ref line, "const_cast");
        CastConversion.ConvertStaticCasts(ref line);
        CastConversion.ConvertFunctionStyleCasts(ref line);
        CastConversion.ConvertQualifiedNames(ref line);
        int paren = -1;
        while ((paren = TextUtil.IndexOfCode(line, "(", paren + 1, true)) > -1)
        {
            int close = line.IndexOf(')', paren);
            if (close == -1)
                break;
            string type = line.Substring(paren + 1, close - paren - 1).Trim();
            int start = close + 1;
            while (start < line.Length && line[start] == ' ')
                start++;
            // after a name the parentheses are a call's, after a keyword ('return (int)d', 'and (bool)y') a cast's; a keyword after
            // them ('(a) and b') is not their operand
            if (type.Length == 0 || paren > 0 && TextUtil.IsIdentifierChar(TextUtil.PreviousNonSpaceChar(line, paren - 1))
                && !PythonNameRules.NeedsPythonRename(IdentifierParser.GetIdentifierBefore(line, paren - 1), false, out _) || start >= line.Length
                || PythonNameRules.NeedsPythonRename(IdentifierParser.ReadIdentifier(line, start), false, out _))
                continue;
            // a type in parentheses before a name is a cast; before a parenthesis, a type the file or Python knows
            bool isType = PythonTypeNames.DefaultValues.ContainsKey(type) || TypeCache.IsType(type);
            // Before a name, any identifier-like text not starting with a digit counts as a cast
            // type, even an unknown one. Before '(', only a known type with balanced parentheses
            // counts.
            if (!(TextUtil.IsIdentifierChar(line[start]) && (isType || !char.IsDigit(type[0]) && System.Linq.Enumerable.All(type, c => TextUtil.IsIdentifierChar(c) || c is '.' or ':'))
                || line[start] == '(' && isType && BracketMatching.ClosingBracketIndex(line, start) > -1))
                continue;
            string operand = line[start] == '(' ? line.Substring(start, BracketMatching.ClosingBracketIndex(line, start) + 1 - start) : IdentifierParser.ReadIdentifier(line, start);
            // after a name, the cast takes its calls, indexes and members too ('(int)v.size()', '(float)a[i]', '(int)f(x)')
            for (int end = start + operand.Length; !operand.StartsWith('(') && end < line.Length; end = start + operand.Length)
            {
                // Extends the operand over trailing calls, indexes and members: "(int)v.size()"
                // takes "v.size()".
                int last = line[end] is '(' or '[' ? BracketMatching.ClosingBracketIndex(line, end) : line[end] == '.' ? end + IdentifierParser.ReadIdentifier(line, end + 1).Length : -1;
                if (last <= end)
                    break;
                operand = line.Substring(start, last + 1 - start);
            }
            string target = CastTarget(type);
            // "(int)v.size()" becomes "int(v.size())", "(float)(a+b)" becomes "float(a+b)" and
            // "(Foo)p" becomes "p".
            line = line.Substring(0, paren) + (target.Length > 0 ? target + (operand.StartsWith('(') ? operand : "(" + operand + ")") : operand) + line.Substring(start + operand.Length);
        }
    }

    private static string CastTarget(string type)
    {
        // Only these four become conversions. All other casts are dropped.
        return type == "int" || type == "float" || type == "str" || type == "bool" ? type : "";
    }
}
