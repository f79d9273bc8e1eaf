// Declaration modifiers and declarators: attributes, const/constexpr/mutable/volatile, template suffixes,
// string declarators and brace initializers of arrays.
internal static partial class DeclarationParts
{
    private static string RemoveWord(string line, string word, out bool found)
    {
        int index = CodeTextScanning.IndexOfWordInCode(line, word, 0, true);
        found = index > -1;
        if (!found)
            return line;
        int end = index + word.Length;
        while (end < line.Length && line[end] == ' ')
            end++;
        return line.Remove(index, end - index);
    }

    // removes attribute specifiers: [[nodiscard]], alignas(...), __declspec(...), __attribute__((...))
    public static void RemoveAttributeSpecifiers(ref string line)
    {
        int open;
        while ((open = line.IndexOf("[[", StringComparison.Ordinal)) > -1)
        {
            int close = line.IndexOf("]]", open, StringComparison.Ordinal);
            if (close == -1)
                break;
            line = line.Remove(open, close + 2 - open).Insert(open, open > 0 && line[open - 1] != ' ' ? " " : "");
            int at = open > 0 && line[open - 1] == ' ' ? open - 1 : open;
            if (at + 1 < line.Length && line[at] == ' ' && line[at + 1] == ' ')
                line = line.Remove(at + 1, 1);
        }
        foreach (string attribute in new[] { "alignas", "__declspec", "__attribute__" })
        {
            int index;
            while ((index = CodeTextScanning.IndexOfWordInCode(line, attribute, 0, true)) > -1)
            {
                int parenOpen = line.IndexOf('(', index);
                int parenClose = parenOpen > -1 ? BracketMatching.ClosingBracketIndex(line, parenOpen) : -1;
                if (parenClose == -1 || line.Substring(index + attribute.Length, parenOpen - index - attribute.Length).Trim().Length > 0)
                    break;
                int end = parenClose + 1;
                while (end < line.Length && line[end] == ' ')
                    end++;
                line = line.Remove(index, end - index);
            }
        }
    }

    // removes constexpr, consteval and constinit (written as const when makeConst is set)
    public static void RemoveConstexpr(ref string line, bool makeConst)
    {
        foreach (string word in new[] { "constexpr", "consteval", "constinit" })
        {
            int index = CodeTextScanning.IndexOfWordInCode(line, word, 0, true);
            if (index > -1)
                line = RemoveWord(line, word, out _).Insert(index, makeConst ? "const " : "");
        }
    }

    // removes mutable, thread_local and register (mutable and thread_local stay when asked to)
    public static void RemoveStorageModifiers(ref string line, bool keepMutable, bool keepThreadLocal)
    {
        if (!keepMutable)
            line = RemoveWord(line, "mutable", out _);
        if (!keepThreadLocal)
            line = RemoveWord(line, "thread_local", out _);
        line = RemoveWord(line, "register", out _);
    }

    // removes the leading mutable, const/constexpr and volatile modifiers of a declaration
    public static void StripLeadingModifiers(ref string line, out bool isMutable, out bool isConstant, out bool isVolatile)
    {
        isMutable = isConstant = isVolatile = false;
        string indent = CodeTextScanning.IndentationWithCommentSlashes(line);
        string rest = line.TrimStart();
        while (true)
        {
            string word = IdentifierScanner.ReadSimpleIdentifier(rest, 0);
            if (word == "mutable")
                isMutable = true;
            else if (word == "const" || word == "constexpr" || word == "constinit")
                isConstant = true;
            else if (word == "volatile")
                isVolatile = true;
            else
                break;
            rest = rest.Substring(word.Length).TrimStart();
        }
        line = indent + rest;
    }

    // a string declarator: the character array size and the pointer star go ('name[20] = "x"' becomes 'name = "x"')
    public static void SimplifyStringDeclarator(ref string declarator)
    {
        string text = declarator.TrimStart().TrimStart('*', ' ');
        int open = text.IndexOf('[');
        int equals = text.IndexOf('=');
        if (open > -1 && (equals == -1 || open < equals))
        {
            int close = text.LastIndexOf(']', equals == -1 ? text.Length - 1 : equals);
            if (close > open)
                text = text.Remove(open, close + 1 - open);
        }
        declarator = " " + text;
    }

    // the template arguments that follow the type name in the line ('std::vector <int>' gives '<int>')
    public static void ExtractTemplateSuffix(ref string line, string typeName, out string typeSuffix)
    {
        typeSuffix = "";
        int index = line.IndexOf(typeName, StringComparison.Ordinal);
        if (index == -1)
            return;
        int after = index + typeName.Length;
        int open = after;
        while (open < line.Length && line[open] == ' ')
            open++;
        if (open >= line.Length || line[open] != '<')
            return;
        int close = BracketMatching.ClosingAngleBracketIndex(line, open);
        if (close == -1)
            return;
        typeSuffix = line.Substring(open, close + 1 - open);
        line = line.Remove(after, open - after);
    }

    // the brace initializer of an array declarator becomes a list: 'a = {{1, 2}, {3, 4}}' gives 'a = [[1, 2], [3, 4]]'
    public static void ConvertArrayInitializer(ref string declarator, string dimensions, string typeName, string typeSuffix, bool isPointer)
    {
        int equals = declarator.IndexOf('=');
        int open = equals > -1 ? declarator.IndexOf('{', equals) : -1;
        int close = open > -1 ? BracketMatching.ClosingBracketIndex(declarator, open) : -1;
        if (close == -1)
            return;
        declarator = declarator.Substring(0, open) + BracesToList(declarator.Substring(open, close + 1 - open)) + declarator.Substring(close + 1);
    }

    private static string BracesToList(string initializer)
    {
        string inner = initializer.Substring(1, initializer.Length - 2).Trim();
        List<string> items = inner.Length == 0 ? [] : CodeTextScanning.SplitAtTopLevel(inner, ',', true);
        return "[" + string.Join(", ", items.Where(item => item.Length > 0).Select(item => item.StartsWith('{') && item.EndsWith('}') ? BracesToList(item) : item)) + "]";
    }
}
