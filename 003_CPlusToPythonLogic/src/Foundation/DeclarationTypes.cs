// Declarations and types: the declared type of a statement, character types, default values, the type of an initializer,
// dereference stars and the type of an indexer.
internal static class DeclarationTypes
{
    // the character type that becomes a string
    public const string StringCharTypeName = "char";

    private static readonly string[] CharTypes = ["char", "wchar_t", "char8_t", "char16_t", "char32_t", "TCHAR"];
    /// <summary>
    /// These words are skipped wherever they stand, including the elaborated keywords, so 'const
    /// struct Point' reduces to 'Point'.
    /// </summary>
    private static readonly string[] Modifiers = ["const", "volatile", "mutable", "struct", "class", "typename", "enum", "static", "inline", "constexpr", "extern", "register"];

    /// <summary>
    /// Words are split on spaces only, so a tab between two words leaves them as one word.
    /// </summary>
    private static string WithoutModifiers(string typeName) =>
        string.Join(" ", typeName.Split(' ', StringSplitOptions.RemoveEmptyEntries).Where(word => !Modifiers.Contains(word)));

    // a character type whose pointers become strings
    public static bool IsStringCharPointerType(string typeName) => CharTypes.Contains(WithoutModifiers(typeName)) && !Common.KeepsCharPointer(TypeMapper.GetTypeName(WithoutModifiers(typeName)));

    // a character type whose arrays become strings
    public static bool IsStringCharArrayType(string typeName) => CharTypes.Contains(WithoutModifiers(typeName)) && !Common.KeepsCharArray(TypeMapper.GetTypeName(WithoutModifiers(typeName)));

    // a character type: 'new char[n]' is a string buffer, not a list of values
    public static bool IsCharType(string typeName) => CharTypes.Contains(WithoutModifiers(typeName));

    // the type that a declaration begins with ('unsigned long', 'std::vector<int>'); resolved: a basic type or auto
    public static string GetDeclaredType(string line, out bool typeIsResolved)
    {
        typeIsResolved = false;
        string rest = line.Trim();
        var words = new List<string>();
        while (rest.Length > 0)
        {
            string word = IdentifierScanner.ReadQualifiedIdentifier(rest, 0);
            if (word.Length == 0)
                break;
            string after = rest.Substring(word.Length).TrimStart();
            if (Modifiers.Contains(word))
            {
                rest = after;
                continue;
            }
            // Template arguments join their word, so 'std::vector<int>' counts as one word; an
            // unmatched '<' means the line is not taken as a declaration.
            if (after.StartsWith('<'))
            {
                int close = BracketMatching.ClosingAngleBracketIndex(after, 0);
                if (close == -1)
                    return "";
                word += after.Substring(0, close + 1);
                after = after.Substring(close + 1).TrimStart();
            }
            words.Add(word);
            rest = after;
            // more words only while they make up a basic type ('unsigned long long')
            if (BasicTypeRules.GetBasicType(string.Join(" ", words)) == BasicValueType.None || !BasicTypeRules.IsFundamentalType(string.Join(" ", words.Append(IdentifierScanner.ReadQualifiedIdentifier(rest, 0)))))
                break;
        }
        // Rejected: no word at all; one non-basic word with nothing after it ('foo'); or a rest
        // that cannot start a declarator. Only an identifier, '*', '&', '^' or '::' may follow, so
        // 'x = 1' gives "".
        if (words.Count == 0 || rest.Length == 0 && words.Count == 1 && BasicTypeRules.GetBasicType(words[0]) == BasicValueType.None ||
            rest.Length > 0 && !(IdentifierScanner.IsIdentifierStartChar(rest[0]) || rest[0] == '*' || rest[0] == '&' || rest[0] == '^' || rest.StartsWith("::")))
            return "";
        string typeName = string.Join(" ", words);
        // User and template types stay unresolved; only auto or a basic type counts as resolved.
        typeIsResolved = typeName == CppKeywordNames.AutoWord || BasicTypeRules.GetBasicType(typeName) != BasicValueType.None;
        return typeName;
    }

    // a declared type without its modifiers and elaborated type keywords
    public static string RemoveTypeModifiers(string declaredType) => WithoutModifiers(declaredType);

    // the value a variable of a basic type starts with
    public static bool TryGetBasicDefaultValue(string typeName, string typeSuffix, bool isArray, bool isReference, bool isPointer, bool isParameter, out string defaultValue)
    {
        defaultValue = "";
        // A suffix other than a template argument list (such as '*') rules out a basic default, as
        // do arrays, pointers and references.
        if (isArray || isPointer || isReference || typeSuffix.Trim().Length > 0 && !typeSuffix.Trim().StartsWith('<'))
            return false;
        switch (BasicTypeRules.GetBasicType(typeName))
        {
            case BasicValueType.Boolean: defaultValue = "False"; break;
            // The Python text of a NUL character literal.
            case BasicValueType.Char: defaultValue = "'\\0'"; break;
            // Basic kinds not listed here reach the default case and give no default value.
            case BasicValueType.Short: case BasicValueType.Int: case BasicValueType.UnsignedLong: defaultValue = "0"; break;
            case BasicValueType.Float: case BasicValueType.Double: defaultValue = "0.0"; break;
            case BasicValueType.String: defaultValue = "\"\""; break;
            default: return false;
        }
        return true;
    }

    // the type of an initializer: 'new T(...)', 'new T[n]', a literal, or a function-style cast 'T(...)'
    public static void GetInitializerType(string initializer, out string typeName, out string typeSuffix, out string arrayBrackets)
    {
        typeName = typeSuffix = arrayBrackets = "";
        string text = initializer.Trim();
        // 'new std::vector<int>(3)' gives 'std::vector', suffix '<int>*'. 'new int[n]' gives 'int'
        // and brackets '[]' with no '*'. An unmatched '<' drops the rest, so the suffix is just
        // '*'.
        if (CodeTextScanning.HasTokenAt(text, 0, CppKeywordNames.NewWord, false, true))
        {
            string rest = text.Substring(CppKeywordNames.NewWord.Length).TrimStart();
            typeName = IdentifierScanner.ReadQualifiedIdentifier(rest, 0);
            rest = rest.Substring(typeName.Length).TrimStart();
            if (rest.StartsWith('<'))
            {
                int close = BracketMatching.ClosingAngleBracketIndex(rest, 0);
                typeSuffix = close > -1 ? rest.Substring(0, close + 1) : "";
                rest = close > -1 ? rest.Substring(close + 1).TrimStart() : "";
            }
            if (rest.StartsWith('['))
                arrayBrackets = "[]";
            else
                typeSuffix += "*";
            return;
        }
        // A literal is tried before a function-style cast, so '5' takes its literal type.
        string literalType = BasicTypeRules.GetLiteralTypeName(text, true);
        if (literalType.Length > 0)
        {
            typeName = literalType;
            return;
        }
        if (NumericLiterals.IsFunctionStyleCast(text, out string castType, out _))
            typeName = castType;
    }

    // the '*' at position is a dereference, not a multiplication
    public static bool IsDereferenceStar(string line, int position)
    {
        if (position < 0 || position >= line.Length || line[position] != '*')
            return false;
        int before = position - 1;
        while (before >= 0 && line[before] == ' ')
            before--;
        // A star with only blanks before it starts the expression, so it can only be a
        // dereference.
        if (before < 0)
            return true;
        char c = line[before];
        // After a word the star multiplies ('a * b'), except after return, case or throw, where an
        // operand starts: 'return *p'.
        if (IdentifierScanner.IsIdentifierPartChar(c))
        {
            string word = IdentifierScanner.ReadSimpleIdentifierBefore(line, before);
            return word == "return" || word == "case" || word == "throw";
        }
        // After ')' or ']' it multiplies, and after '++' or '--' too ('i++ * 2'). After any other
        // operator or an opening bracket it dereferences: 'x = *p'.
        return c != ')' && c != ']' && !(c == '+' && before > 0 && line[before - 1] == '+') && !(c == '-' && before > 0 && line[before - 1] == '-');
    }

    // the type an indexer 'operator[]' returns, from the declaration at position
    public static string GetIndexerReturnType(string code, int position)
    {
        // The search runs backwards from position, clamped to the last character. Without
        // 'operator', the head is the text up to position.
        int operatorIndex = code.LastIndexOf("operator", Math.Min(position, code.Length - 1), StringComparison.Ordinal);
        string head = operatorIndex > -1 ? code.Substring(0, operatorIndex) : code.Substring(0, Math.Min(position, code.Length));
        // 'virtual int& operator[](int i)' gives head 'virtual int& ', then 'int&', then 'int'
        // once the '&' is trimmed.
        string typeName = string.Join(" ", head.Split(' ', StringSplitOptions.RemoveEmptyEntries).Where(word => word != "virtual" && word != "inline" && word != "static" && word != "friend"));
        return typeName.TrimEnd('&', ' ').Trim();
    }
}
